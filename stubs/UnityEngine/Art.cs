// Stand-in for Unity's art assets (textures, sprites, sounds, materials, fonts): blank placeholders holding their names.
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        DXT1 = 10
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private byte[] _png;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        internal Texture2D()
        {
        }

        /// <summary>
        /// Reads only the width and height from a PNG or JPEG header and keeps no decoded pixels;
        /// Unity decodes the whole image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            var isPng = data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            if (isPng)
            {
                width = BinaryPrimitives.ReadInt32BigEndian(new System.ReadOnlySpan<byte>(data, 16, 4));
                height = BinaryPrimitives.ReadInt32BigEndian(new System.ReadOnlySpan<byte>(data, 20, 4));
                _png = data;
                return true;
            }
            for (var i = 2; data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8 && i + 8 < data.Length; i += 2 + (data[i + 2] << 8 | data[i + 3]))
            {
                if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC2)
                {
                    height = data[i + 5] << 8 | data[i + 6];
                    width = data[i + 7] << 8 | data[i + 8];
                    _png = null;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies no pixels, unlike Unity: it only drops any kept PNG, so EncodeToPNG then yields a
        /// blank image.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            _png = null;
        }

        /// <summary>
        /// Does nothing in this stub; Unity uploads the pixel changes to the GPU here.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Returns the loaded PNG bytes unchanged, or else a fully transparent image of the current
        /// size, not the texture's real pixels as Unity does.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            if (_png != null)
            {
                return _png;
            }
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 4];
                for (var y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(new System.Span<byte>(header, 4, 4), height);
            header[8] = 8;
            header[9] = 6;
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            data.CopyTo(chunk, 8);
            var crc = 0xFFFFFFFFu;
            for (var i = 4; i < chunk.Length - 4; i++)
            {
                crc ^= chunk[i];
                for (var k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(new System.Span<byte>(chunk, chunk.Length - 4, 4), ~crc);
            png.Write(chunk, 0, chunk.Length);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), name = texture == null ? "" : texture.name };
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var pair in source._properties)
            {
                _properties[pair.Key] = pair.Value;
            }
        }

        internal Material()
        {
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return Get("_Color", Color.white); }
            set { _properties["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get { return Get<Texture>("_MainTex", null); }
            set { _properties["_MainTex"] = value; }
        }

        private T Get<T>(string name, T fallback)
        {
            object value;
            return _properties.TryGetValue(name, out value) && value is T ? (T)value : fallback;
        }

        public void SetFloat(string name, float value)
        {
            _properties[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            _properties[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            _properties[name] = value;
        }
    }

    public class Font : Object
    {
    }
}
