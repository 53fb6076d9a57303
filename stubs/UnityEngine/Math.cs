// Stand-in for the Unity engine: the math value types, computed for real.
using System;
using System.Globalization;

namespace UnityEngine {
    /// <summary>
    /// Vectors, a quaternion, a 4x4 matrix, rounding helpers, a colour and a rectangle as plain
    /// value types. Their operations compute real results with float arithmetic and System.Math,
    /// and nothing here keeps state between calls. Each ToString uses the invariant culture, so the
    /// text does not depend on the machine's locale.
    /// </summary>
    public struct Vector2 {
        public float x;
        public float y;

        public Vector2( float x, float y ) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero {
            get { return new Vector2( 0f, 0f ); }
        }

        public static implicit operator Vector3( Vector2 v ) {
            return new Vector3( v.x, v.y, 0f );
        }

        public static implicit operator Vector2( Vector3 v ) {
            return new Vector2( v.x, v.y );
        }

        public override string ToString() {
            return string.Format( CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", this.x, this.y );
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3( float x, float y, float z ) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one {
            get { return new Vector3( 1f, 1f, 1f ); }
        }

        public static Vector3 operator +( Vector3 a, Vector3 b ) {
            return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
        }

        public static Vector3 operator -( Vector3 a, Vector3 b ) {
            return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
        }

        public override string ToString() {
            return string.Format( CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", this.x, this.y, this.z );
        }
    }

    public struct Quaternion {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion( float x, float y, float z, float w ) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity {
            get { return new Quaternion( 0f, 0f, 0f, 1f ); }
        }

        /// <summary>A rotation of angle degrees around axis (the axis need not be normalised).</summary>
        public static Quaternion AngleAxis( float angle, Vector3 axis ) {
            double length = Math.Sqrt( axis.x * axis.x + axis.y * axis.y + axis.z * axis.z );
            if ( length == 0 ) {
                return identity;
            }
            double half = angle * Math.PI / 360.0;
            double s = Math.Sin( half ) / length;
            return new Quaternion( (float)( axis.x * s ), (float)( axis.y * s ), (float)( axis.z * s ), (float)Math.Cos( half ) );
        }

        /// <summary>Rotates the point: v + 2w(q x v) + 2(q x (q x v)).</summary>
        public static Vector3 operator *( Quaternion q, Vector3 v ) {
            float cx = q.y * v.z - q.z * v.y;
            float cy = q.z * v.x - q.x * v.z;
            float cz = q.x * v.y - q.y * v.x;
            float ccx = q.y * cz - q.z * cy;
            float ccy = q.z * cx - q.x * cz;
            float ccz = q.x * cy - q.y * cx;
            return new Vector3( v.x + 2f * ( q.w * cx + ccx ), v.y + 2f * ( q.w * cy + ccy ), v.z + 2f * ( q.w * cz + ccz ) );
        }
    }

    public struct Matrix4x4 {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        /// <summary>Translation, rotation and scale: the columns of the rotation are scaled, the position is the last column.</summary>
        public static Matrix4x4 TRS( Vector3 pos, Quaternion q, Vector3 s ) {
            Matrix4x4 m = new Matrix4x4();
            m.m00 = ( 1f - 2f * ( q.y * q.y + q.z * q.z ) ) * s.x;
            m.m01 = ( 2f * ( q.x * q.y - q.z * q.w ) ) * s.y;
            m.m02 = ( 2f * ( q.x * q.z + q.y * q.w ) ) * s.z;
            m.m10 = ( 2f * ( q.x * q.y + q.z * q.w ) ) * s.x;
            m.m11 = ( 1f - 2f * ( q.x * q.x + q.z * q.z ) ) * s.y;
            m.m12 = ( 2f * ( q.y * q.z - q.x * q.w ) ) * s.z;
            m.m20 = ( 2f * ( q.x * q.z - q.y * q.w ) ) * s.x;
            m.m21 = ( 2f * ( q.y * q.z + q.x * q.w ) ) * s.y;
            m.m22 = ( 1f - 2f * ( q.x * q.x + q.y * q.y ) ) * s.z;
            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        /// <summary>
        /// This indexer is private in this stub, while Unity's Matrix4x4 offers it publicly, along
        /// with a single-index form. Here it serves only the multiplication below, which reads and
        /// writes through it. It maps row*4+column onto the fields, so row 2, column 1 reaches m21.
        /// A combined index outside 0 to 15 throws.
        /// </summary>
        private float this[int row, int column] {
            get {
                switch ( row * 4 + column ) {
                    case 0: return this.m00;
                    case 1: return this.m01;
                    case 2: return this.m02;
                    case 3: return this.m03;
                    case 4: return this.m10;
                    case 5: return this.m11;
                    case 6: return this.m12;
                    case 7: return this.m13;
                    case 8: return this.m20;
                    case 9: return this.m21;
                    case 10: return this.m22;
                    case 11: return this.m23;
                    case 12: return this.m30;
                    case 13: return this.m31;
                    case 14: return this.m32;
                    case 15: return this.m33;
                    default: throw new IndexOutOfRangeException( "Invalid matrix index!" );
                }
            }
            set {
                switch ( row * 4 + column ) {
                    case 0: this.m00 = value; break;
                    case 1: this.m01 = value; break;
                    case 2: this.m02 = value; break;
                    case 3: this.m03 = value; break;
                    case 4: this.m10 = value; break;
                    case 5: this.m11 = value; break;
                    case 6: this.m12 = value; break;
                    case 7: this.m13 = value; break;
                    case 8: this.m20 = value; break;
                    case 9: this.m21 = value; break;
                    case 10: this.m22 = value; break;
                    case 11: this.m23 = value; break;
                    case 12: this.m30 = value; break;
                    case 13: this.m31 = value; break;
                    case 14: this.m32 = value; break;
                    case 15: this.m33 = value; break;
                    default: throw new IndexOutOfRangeException( "Invalid matrix index!" );
                }
            }
        }

        public static Matrix4x4 operator *( Matrix4x4 a, Matrix4x4 b ) {
            Matrix4x4 r = new Matrix4x4();
            for ( int row = 0; row < 4; row++ ) {
                for ( int column = 0; column < 4; column++ ) {
                    float sum = 0f;
                    for ( int k = 0; k < 4; k++ ) {
                        sum += a[row, k] * b[k, column];
                    }
                    r[row, column] = sum;
                }
            }
            return r;
        }

        public override string ToString() {
            return string.Format( CultureInfo.InvariantCulture,
                "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
                this.m00, this.m01, this.m02, this.m03, this.m10, this.m11, this.m12, this.m13,
                this.m20, this.m21, this.m22, this.m23, this.m30, this.m31, this.m32, this.m33 );
        }
    }

    public struct Mathf {
        public static float Ceil( float f ) {
            return (float)Math.Ceiling( f );
        }

        public static int CeilToInt( float f ) {
            return (int)Math.Ceiling( f );
        }

        public static float Floor( float f ) {
            return (float)Math.Floor( f );
        }

        public static int FloorToInt( float f ) {
            return (int)Math.Floor( f );
        }

        /// <summary>Halves round to the even neighbour, as Math.Round does.</summary>
        public static float Round( float f ) {
            return (float)Math.Round( f );
        }

        public static int RoundToInt( float f ) {
            return (int)Math.Round( f );
        }

        public static float Max( float a, float b ) {
            return a > b ? a : b;
        }

        public static int Clamp( int value, int min, int max ) {
            if ( value < min ) {
                return min;
            }
            if ( value > max ) {
                return max;
            }
            return value;
        }
    }

    /// <summary>A colour with float channels from 0 to 1.</summary>
    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color( float r, float g, float b, float a ) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color( float r, float g, float b ) : this( r, g, b, 1f ) {
        }

        public static Color white {
            get { return new Color( 1f, 1f, 1f, 1f ); }
        }

        public static Color black {
            get { return new Color( 0f, 0f, 0f, 1f ); }
        }

        /// <summary>
        /// This compares each channel exactly, unlike Unity, whose colour equality goes through
        /// Vector4 and treats colours that differ only by a tiny amount as equal. Here any
        /// difference in any channel makes two colours unequal, and Equals follows the same rule.
        /// </summary>
        public static bool operator ==( Color lhs, Color rhs ) {
            return lhs.r == rhs.r && lhs.g == rhs.g && lhs.b == rhs.b && lhs.a == rhs.a;
        }

        public static bool operator !=( Color lhs, Color rhs ) {
            return !( lhs == rhs );
        }

        public override bool Equals( object other ) {
            return other is Color && this == (Color)other;
        }

        public override int GetHashCode() {
            return this.r.GetHashCode() ^ ( this.g.GetHashCode() << 2 ) ^ ( this.b.GetHashCode() >> 2 ) ^ ( this.a.GetHashCode() >> 1 );
        }

        public override string ToString() {
            return string.Format( CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", this.r, this.g, this.b, this.a );
        }
    }

    /// <summary>A rectangle from its top-left corner (x, y) with a width and height.</summary>
    public struct Rect {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        public Rect( float x, float y, float width, float height ) {
            this.m_x = x;
            this.m_y = y;
            this.m_width = width;
            this.m_height = height;
        }

        public float x {
            get { return this.m_x; }
            set { this.m_x = value; }
        }

        public float y {
            get { return this.m_y; }
            set { this.m_y = value; }
        }

        public float width {
            get { return this.m_width; }
            set { this.m_width = value; }
        }

        public float height {
            get { return this.m_height; }
            set { this.m_height = value; }
        }

        public float xMin {
            get { return this.m_x; }
        }

        public float xMax {
            get { return this.m_x + this.m_width; }
        }

        public float yMin {
            get { return this.m_y; }
        }

        public float yMax {
            get { return this.m_y + this.m_height; }
        }

        /// <summary>The left and top edges are inside, the right and bottom edges are not.</summary>
        public bool Contains( Vector2 point ) {
            return point.x >= this.xMin && point.x < this.xMax && point.y >= this.yMin && point.y < this.yMax;
        }

        public bool Contains( Vector3 point ) {
            return point.x >= this.xMin && point.x < this.xMax && point.y >= this.yMin && point.y < this.yMax;
        }

        public override string ToString() {
            return string.Format( CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", this.m_x, this.m_y, this.m_width, this.m_height );
        }
    }
}
