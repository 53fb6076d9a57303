/*
 * Holds a whole-number X,Y pair with value equality. == and != compare both coordinates, Equals
 * and GetHashCode follow them, and ToString gives "X,Y".
 */
using UnityEngine;

/// <summary>A point in whole units (world or screen). (0,0) doubles as "no point" (Mat.IsPointEmpty).</summary>
public struct ZenmevelPoint {
    public int X;
    public int Y;

    /// <summary>
    /// Shared (0,0) value, equal under == to any other (0,0) point.
    /// </summary>
    public static readonly ZenmevelPoint ZeroZeroInstance = ZenmevelPoint.Create( 0, 0 );

    public static ZenmevelPoint Create( int X, int Y ) {
        ZenmevelPoint point;
        point.X = X;
        point.Y = Y;
        return point;
    }

    public Vector2 ToVector2() {
        return new Vector2( this.X, this.Y );
    }

    public static bool operator ==( ZenmevelPoint Left, ZenmevelPoint Right ) {
        return Left.X == Right.X && Left.Y == Right.Y;
    }

    public static bool operator !=( ZenmevelPoint Left, ZenmevelPoint Right ) {
        return Left.X != Right.X || Left.Y != Right.Y;
    }

    public override bool Equals( object Obj ) {
        // Only a boxed ZenmevelPoint can match; null or any other type gives false.
        return Obj is ZenmevelPoint && this == (ZenmevelPoint)Obj;
    }

    public override int GetHashCode() {
        // Example: (1,2) gives 397 ^ 2 = 399; a large X makes X * 397 overflow.
        return ( this.X * 397 ) ^ this.Y;
    }

    public override string ToString() {
        return this.X + "," + this.Y;
    }
}
