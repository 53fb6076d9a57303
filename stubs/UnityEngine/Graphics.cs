// Stand-in for the Unity engine: textures, materials, shaders and meshes that keep their values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine {
    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>
    /// A texture that keeps its size and the pixels written to it. Pixels never written read as
    /// transparent black; the pixel array is only made when pixels are set.
    /// </summary>
    public class Texture2D : Texture {
        private Color[] pixels;

        public Texture2D( int width, int height ) {
            this.width = width;
            this.height = height;
            this.wrapMode = TextureWrapMode.Repeat;
        }

        public TextureWrapMode wrapMode { get; set; }

        /// <summary>
        /// Takes the size from PNG or JPEG data and leaves the texture blank (nothing is decoded).
        /// Other or missing data leaves the texture as it was and answers false.
        /// </summary>
        public bool LoadImage( byte[] data ) {
            int imageWidth;
            int imageHeight;
            if ( !ReadPngSize( data, out imageWidth, out imageHeight ) && !ReadJpegSize( data, out imageWidth, out imageHeight ) ) {
                return false;
            }
            this.width = imageWidth;
            this.height = imageHeight;
            this.pixels = null;
            return true;
        }

        /// <summary>All pixels, row by row from the bottom row up.</summary>
        public Color[] GetPixels() {
            Color[] copy = new Color[this.width * this.height];
            if ( this.pixels != null ) {
                this.pixels.CopyTo( copy, 0 );
            }
            return copy;
        }

        public void SetPixels( Color[] colors ) {
            this.pixels = new Color[this.width * this.height];
            int count = colors.Length < this.pixels.Length ? colors.Length : this.pixels.Length;
            for ( int i = 0; i < count; i++ ) {
                this.pixels[i] = colors[i];
            }
        }

        /// <summary>Would upload the pixels to the graphics card; there is none.</summary>
        public void Apply( bool updateMipmaps = true, bool makeNoLongerReadable = false ) {
        }

        private static bool ReadPngSize( byte[] data, out int imageWidth, out int imageHeight ) {
            imageWidth = 0;
            imageHeight = 0;
            if ( data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G' ) {
                return false;
            }
            imageWidth = ( data[16] << 24 ) | ( data[17] << 16 ) | ( data[18] << 8 ) | data[19];
            imageHeight = ( data[20] << 24 ) | ( data[21] << 16 ) | ( data[22] << 8 ) | data[23];
            return imageWidth > 0 && imageHeight > 0;
        }

        /// <summary>Walks the JPEG segments to the first start-of-frame marker, which holds the size.</summary>
        private static bool ReadJpegSize( byte[] data, out int imageWidth, out int imageHeight ) {
            imageWidth = 0;
            imageHeight = 0;
            if ( data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8 ) {
                return false;
            }
            int i = 2;
            while ( i + 9 < data.Length ) {
                if ( data[i] != 0xFF ) {
                    return false;
                }
                byte marker = data[i + 1];
                int segmentLength = ( data[i + 2] << 8 ) | data[i + 3];
                bool isStartOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if ( isStartOfFrame ) {
                    imageHeight = ( data[i + 5] << 8 ) | data[i + 6];
                    imageWidth = ( data[i + 7] << 8 ) | data[i + 8];
                    return imageWidth > 0 && imageHeight > 0;
                }
                i += 2 + segmentLength;
            }
            return false;
        }
    }

    public enum TextureWrapMode {
        Repeat = 0,
        Clamp = 1,
    }

    public class Shader : Object {
        private static readonly Dictionary<string, Shader> shadersByName = new Dictionary<string, Shader>();

        /// <summary>The same Shader object for the same name.</summary>
        public static Shader Find( string name ) {
            Shader shader;
            if ( !shadersByName.TryGetValue( name, out shader ) ) {
                shader = new Shader();
                shader.name = name;
                shadersByName[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object {
        private readonly Shader shader;
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material( Shader shader ) {
            this.shader = shader;
            this.color = Color.white;
            this.mainTextureScale = new Vector2( 1f, 1f );
        }

        public Color color { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; }

        public void SetFloat( string propertyName, float value ) {
            this.floats[propertyName] = value;
        }

        /// <summary>Would make this material the one the next immediate draw uses; answers that it could.</summary>
        public bool SetPass( int pass ) {
            return true;
        }
    }

    public sealed class MaterialPropertyBlock {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void AddColor( string propertyName, Color value ) {
            this.colors[propertyName] = value;
        }

        public void AddFloat( string propertyName, float value ) {
            this.floats[propertyName] = value;
        }

        public void Clear() {
            this.colors.Clear();
            this.floats.Clear();
        }
    }

    /// <summary>Keeps copies of the arrays it is given, as Unity's mesh does.</summary>
    public sealed class Mesh : Object {
        private Vector3[] meshVertices = new Vector3[0];
        private Vector2[] meshUv = new Vector2[0];
        private Color[] meshColors = new Color[0];
        private int[] meshTriangles = new int[0];

        public Vector3[] vertices {
            get { return (Vector3[])this.meshVertices.Clone(); }
            set { this.meshVertices = (Vector3[])value.Clone(); }
        }

        public Vector2[] uv {
            get { return (Vector2[])this.meshUv.Clone(); }
            set { this.meshUv = (Vector2[])value.Clone(); }
        }

        public Color[] colors {
            get { return (Color[])this.meshColors.Clone(); }
            set { this.meshColors = (Color[])value.Clone(); }
        }

        public int[] triangles {
            get { return (int[])this.meshTriangles.Clone(); }
            set { this.meshTriangles = (int[])value.Clone(); }
        }
    }

    /// <summary>There is no screen: the draw calls do nothing.</summary>
    public static class Graphics {
        public static void DrawMesh( Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties ) {
        }

        public static void DrawMeshNow( Mesh mesh, Vector3 position, Quaternion rotation ) {
        }

        public static void DrawMeshNow( Mesh mesh, Matrix4x4 matrix ) {
        }
    }
}
