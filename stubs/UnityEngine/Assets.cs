// Stands in for the Unity engine: assets (Resources, TextAsset, ScriptableObject, Sprite, textures, Material, Shader).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Resources.Load finds a text file by searching the Resources folder beside the program for
    /// the path with any extension. It caches each loaded asset by type and path, and a missing
    /// file gives null without being cached. Textures keep their pixels in a managed array.
    /// EncodeToPNG writes the rows from the top down and gives each chunk its CRC.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        /// <summary>
        /// A text asset read from Resources/&lt;path&gt;.* beside the program (null when missing); a sprite or a texture
        /// is a blank placeholder named after the path (no art ships); other asset types are not shipped (null).
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).FullName + ":" + path;
            if (Cache.TryGetValue(key, out Object cached) && cached)
            {
                return (T)cached;
            }
            string name = Path.GetFileName(path);
            Object asset = null;
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                string file = Directory.Exists(Path.GetDirectoryName(full))
                    ? Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault()
                    : null;
                asset = file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            else if (typeof(T) == typeof(Sprite))
            {
                asset = new Sprite(new Texture2D(4, 4) { name = name });
            }
            else if (typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Texture))
            {
                asset = new Texture2D(4, 4) { name = name };
            }
            if (asset != null)
            {
                Cache[key] = asset;
            }
            return (T)asset;
        }

        internal static void ClearCache() { Cache.Clear(); }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        /// <summary>The UTF-8 text (without a byte order mark).</summary>
        public string text => new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true).ReadToEnd();

        public byte[] bytes => (byte[])_bytes.Clone();

        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        /// <summary>A new instance; its Awake and OnEnable run at once, as in Unity.</summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = (T)Activator.CreateInstance(typeof(T), true);
            World.Invoke(instance, World.FindMethod(typeof(T), "Awake", 0));
            World.Invoke(instance, World.FindMethod(typeof(T), "OnEnable", 0));
            return instance;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// An unknown name still gives a new Shader in this stub, unlike Unity, which returns null.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _textures = new Dictionary<string, Texture>(source._textures);
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetTexture(string name, Texture value) { _textures[name] = value; }
        public Texture GetTexture(string name) => _textures.TryGetValue(name, out Texture t) ? t : null;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private readonly Color[] _pixels;

        /// <summary>A texture of the size, every pixel clear.</summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y) => _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                _pixels[y * width + x] = color;
            }
        }

        /// <summary>Uploads to the GPU in Unity; the stand-in's pixels are always current.</summary>
        public void Apply() { }
    }

    public static class ImageConversion
    {
        /// <summary>A real PNG (8-bit RGBA) of the texture's pixels.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            var raw = new MemoryStream();
            for (int row = h - 1; row >= 0; row--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color c = tex.GetPixel(x, row);
                    raw.Write(new[] { c.r, c.g, c.b, c.a }.Select(v => (byte)Math.Round(Mathf.Clamp01(v) * 255f)).ToArray());
                }
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                raw.WriteTo(z);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(png, "IHDR", BigEndian(w).Concat(BigEndian(h)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            s.Write(BigEndian(data.Length));
            s.Write(typed);
            s.Write(BigEndian((int)~crc));
        }
    }

    public class Sprite : Object
    {
        internal Sprite(Texture2D texture)
        {
            this.texture = texture;
            name = texture.name;
        }

        public Texture2D texture { get; }
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
    }
}
