// Stand-in for Unity's asset types (textures, sprites, fonts, clips, meshes, materials, text assets): blank placeholders that keep their size, length and data.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { ARGB32 }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int _width, int _height) { width = _width; height = _height; }
        public Texture2D(int _width, int _height, TextureFormat _format, bool _mipChain) : this(_width, _height) { }

        /// <summary>
        /// Both do nothing here, unlike Unity, where SetPixel stores the color and Apply uploads
        /// the pixels.
        /// </summary>
        public void SetPixel(int _x, int _y, Color _color) { }
        public void Apply() { }

        // a PNG keeps its size from the IHDR header (big-endian width and height at bytes 16 and 20)
        public bool LoadImage(byte[] _data)
        {
            if (_data == null || _data.Length == 0) return false;
            if (_data.Length >= 24 && _data[0] == 0x89 && _data[1] == 'P' && _data[2] == 'N' && _data[3] == 'G')
            {
                width = _data[16] << 24 | _data[17] << 16 | _data[18] << 8 | _data[19];
                height = _data[20] << 24 | _data[21] << 16 | _data[22] << 8 | _data[23];
            }
            // Any non-empty data gives true here, unlike Unity, which returns false for data it
            // cannot decode.
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        internal Sprite() { }

        /// <summary>
        /// Pivot and pixels per unit are dropped, unlike Unity, which keeps them.
        /// </summary>
        public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot, float _pixelsPerUnit)
        {
            return new Sprite { texture = _texture, rect = _rect };
        }
    }

    public sealed class Font : Object
    {
        public Font(string _name) { name = _name; }
        public void RequestCharactersInTexture(string _characters) { }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        internal AudioClip(string _name, float _length) { name = _name; length = _length; }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; private set; }
        internal AnimationClip(string _name, float _length) { name = _name; length = _length; }
    }

    public sealed class Mesh : Object
    {
        internal MeshFilter owner;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        internal Renderer owner;

        public Material() { }
        public Material(Material _source) { name = _source.name; color = _source.color; mainTexture = _source.mainTexture; }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public TextAsset(string _text) { bytes = System.Text.Encoding.UTF8.GetBytes(_text); }
        internal TextAsset(byte[] _bytes) { bytes = _bytes; }
    }
}
