// Stand-in for the game engine: textures (PNG/JPEG size read, PNG written), material colour, renderers, fonts and sprites.
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        byte[] encoded;   // the image data last loaded, while no pixel was set since

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            if (pixels == null) pixels = new Color[width * height];
            pixels[y * width + x] = color; encoded = null;
        }
        Color GetPixel(int x, int y) => pixels == null ? Color.clear : pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        /// <summary>
        /// Unity's Apply uploads the set pixels to the GPU; here it does nothing, since SetPixel
        /// already stores them where EncodeToPNG reads them.
        /// </summary>
        public void Apply() { }

        // Reads the image size from a PNG or JPEG header; the pixels themselves are not decoded.
        public bool LoadImage(byte[] data)
        {
            if (!ReadSize(data, out int w, out int h)) return false;
            // pixels is cleared, so after loading every GetPixel gives Color.clear, and
            // EncodeToPNG of a loaded JPEG writes a fully transparent image of that size, where
            // Unity would keep the decoded pixels.
            width = w; height = h; pixels = null; encoded = data;
            return true;
        }

        static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
            {
                w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19]; h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return w > 0 && h > 0;
            }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 8 < d.Length && d[i] == 0xFF; i += 2 + (d[i + 2] << 8 | d[i + 3]))
            {
                byte m = d[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    h = d[i + 5] << 8 | d[i + 6]; w = d[i + 7] << 8 | d[i + 8];
                    return w > 0 && h > 0;
                }
            }
            return false;
        }

        // A PNG (RGBA, 8 bit) of the texture's pixels; a loaded PNG comes back unchanged.
        public byte[] EncodeToPNG()
        {
            if (encoded != null && encoded[0] == 0x89) return (byte[])encoded.Clone();
            var raw = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Optimal, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++) { Color32 c = GetPixel(x, y); z.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            Put(ihdr, 0, width); Put(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", raw.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            Put(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            Put(b, 8 + data.Length, (int)~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool useLightProbes;
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Font : Object
    {
        public Material material = new Material();
        public int fontSize = 16;
        public bool dynamic = true;
        public Font(string name) { this.name = name; material.name = name; }
        public void RequestCharactersInTexture(string characters) { }   // glyphs are not rendered
    }

    // Nothing is drawn, so a sprite keeps no image.
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }
}
