// Stand-in for the Unity engine's rendering components. Nothing is drawn: each keeps the state the
// game sets (sprites, colours, trail settings, sorting layers) so the game's logic can read it back.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Missing art: a blank placeholder with a name.</summary>
    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        Material mat;
        /// <summary>
        /// A new white Material is made on first read, while Unity's material returns a copy of the
        /// renderer's shared material.
        /// </summary>
        public Material material { get => mat ??= new Material(); set => mat = value; }
        /// <summary>
        /// The box is the object's position and scale, not the extents of the drawn sprite or mesh
        /// that Unity's Renderer.bounds gives.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public struct GradientColorKey { public Color color; public float time; }
    public struct GradientAlphaKey { public float alpha; public float time; }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float endWidth;
        public Color startColor = Color.white, endColor = Color.white;
        public Gradient colorGradient = new Gradient();
        /// <summary>Clear forgets the drawn points; the stand-in counts the calls.</summary>
        public int clears;
        public void Clear() => clears++;
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];
        public void SetKeys(GradientColorKey[] colors, GradientAlphaKey[] alphas) { colorKeys = colors; alphaKeys = alphas; }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in EngineHost.Objects())
                    if (g.tag == "MainCamera" && g.activeInHierarchy)
                        foreach (Camera c in g.GetComponents<Camera>()) if (c.enabled) return c;
                return null;
            }
        }
    }

    public enum TextureFormat { RGB24 = 3 }

    /// <summary>A texture of the given size; its pixels stay blank, and EncodeToPNG writes a blank PNG.</summary>
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        /// <summary>
        /// format and mipChain are ignored here, unlike Unity; EncodeToPNG always writes 8-bit RGB
        /// whatever format was asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            // An RGB image of the texture's size, all black, as PNG: signature, IHDR, IDAT (zlib), IEND.
            var raw = new MemoryStream();
            byte[] row = new byte[1 + width * 3];
            for (int y = 0; y < height; y++) raw.Write(row, 0, row.Length);
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            WriteBigEndian(ihdr, 0, (uint)width); WriteBigEndian(ihdr, 4, (uint)height); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteBigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            byte[] c = new byte[4];
            WriteBigEndian(c, 0, ~crc);
            s.Write(c, 0, 4);
        }
    }
}
