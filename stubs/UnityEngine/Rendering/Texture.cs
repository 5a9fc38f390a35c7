// Stand-in of UnityEngine.Texture, Texture2D and Cubemap (Unity 4 API): a Texture2D keeps its size and its
// pixels (GetPixels / SetPixels are real, EncodeToPNG writes a PNG of them); LoadImage keeps the bytes and
// takes the size from a PNG or JPEG header. Nothing is uploaded or drawn; the screen reads back black.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    public partial class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
    }

    public sealed partial class Cubemap : Texture
    {
    }

    public sealed partial class Texture2D : Texture
    {
        Color[] m_Pixels;
        byte[] m_Image;

        /// <summary>The blank placeholder Resources hands out for art that is not shipped.</summary>
        internal Texture2D() : this(0, 0) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_Pixels = new Color[m_Width * m_Height];
        }

        public Color[] GetPixels()
        {
            return (Color[])m_Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            if (colors.Length != m_Pixels.Length) throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the texture");
            Array.Copy(colors, m_Pixels, colors.Length);
            m_Image = null;
        }

        /// <summary>Nothing to upload.</summary>
        public void Apply() { }

        /// <summary>The screen is never drawn: the rectangle reads back opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int px = destX + x, py = destY + y;
                    if (px < 0 || py < 0 || px >= m_Width || py >= m_Height) continue;
                    m_Pixels[py * m_Width + px] = Color.black;
                }
            m_Image = null;
        }

        /// <summary>Keeps the bytes; the size comes from the PNG or JPEG header. Other data gives Unity's 8 x 8 texture and false.</summary>
        public bool LoadImage(byte[] data)
        {
            int w = 0, h = 0;
            bool ok = data != null && ImageSize(data, out w, out h);
            if (!ok) { w = 8; h = 8; }
            m_Width = w;
            m_Height = h;
            // The pixels are not decoded: after a successful load, GetPixels gives the header's
            // width times height of zero (transparent black) colours, whereas Unity fills them
            // with the decoded image.
            m_Pixels = new Color[w * h];
            m_Image = ok ? (byte[])data.Clone() : null;
            return ok;
        }

        /// <summary>The PNG it was loaded from while its pixels are untouched, else a PNG of the pixels.</summary>
        public byte[] EncodeToPNG()
        {
            if (m_Image != null && m_Image.Length > 8 && m_Image[0] == 0x89 && m_Image[1] == (byte)'P') return (byte[])m_Image.Clone();
            // A texture loaded from a JPEG reaches this line because only PNG bytes are returned
            // as kept. It then gets a PNG of its blank, never-decoded pixels, whereas Unity
            // encodes the decoded picture.
            return Png.Encode(m_Width, m_Height, m_Pixels);
        }

        /// <summary>Places the textures side by side in rows (a shelf packing) and returns their UV rectangles.</summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            Rect[] rects = new Rect[textures.Length];
            int x = 0, y = 0, rowHeight = 0, usedWidth = 0;
            int[] px = new int[textures.Length], py = new int[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                Texture2D t = textures[i];
                int w = (object)t == null ? 0 : t.m_Width, h = (object)t == null ? 0 : t.m_Height;
                if (x > 0 && x + w > maximumAtlasSize) { x = 0; y += rowHeight + padding; rowHeight = 0; }
                px[i] = x;
                py[i] = y;
                x += w + padding;
                usedWidth = Math.Max(usedWidth, x - padding);
                rowHeight = Math.Max(rowHeight, h);
            }
            int width = Math.Max(1, Math.Min(maximumAtlasSize, usedWidth));
            int height = Math.Max(1, Math.Min(maximumAtlasSize, y + rowHeight));
            Color[] atlas = new Color[width * height];
            for (int i = 0; i < textures.Length; i++)
            {
                Texture2D t = textures[i];
                if ((object)t == null) continue;
                for (int ty = 0; ty < t.m_Height && py[i] + ty < height; ty++)
                    for (int tx = 0; tx < t.m_Width && px[i] + tx < width; tx++)
                        atlas[(py[i] + ty) * width + px[i] + tx] = t.m_Pixels[ty * t.m_Width + tx];
                rects[i] = new Rect((float)px[i] / width, (float)py[i] / height, (float)t.m_Width / width, (float)t.m_Height / height);
            }
            m_Width = width;
            m_Height = height;
            m_Pixels = atlas;
            m_Image = null;
            return rects;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        /// <summary>A plain PNG writer: 8-bit RGBA, rows bottom-up as Unity stores them, deflate through zlib.</summary>
        static class Png
        {
            static uint[] s_Crc;

            internal static byte[] Encode(int width, int height, Color[] pixels)
            {
                byte[] raw = new byte[height * (width * 4 + 1)];
                int o = 0;
                for (int y = height - 1; y >= 0; y--)
                {
                    raw[o++] = 0;
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        raw[o++] = c.r;
                        raw[o++] = c.g;
                        raw[o++] = c.b;
                        raw[o++] = c.a;
                    }
                }
                byte[] compressed;
                using (MemoryStream ms = new MemoryStream())
                {
                    using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                    compressed = ms.ToArray();
                }
                using (MemoryStream png = new MemoryStream())
                {
                    png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
                    byte[] ihdr = new byte[13];
                    BigEndian(ihdr, 0, (uint)width);
                    BigEndian(ihdr, 4, (uint)height);
                    ihdr[8] = 8;
                    ihdr[9] = 6;
                    Chunk(png, "IHDR", ihdr);
                    Chunk(png, "IDAT", compressed);
                    Chunk(png, "IEND", new byte[0]);
                    return png.ToArray();
                }
            }

            static void BigEndian(byte[] b, int at, uint v)
            {
                b[at] = (byte)(v >> 24);
                b[at + 1] = (byte)(v >> 16);
                b[at + 2] = (byte)(v >> 8);
                b[at + 3] = (byte)v;
            }

            static void Chunk(Stream s, string type, byte[] data)
            {
                byte[] head = new byte[8];
                BigEndian(head, 0, (uint)data.Length);
                for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
                s.Write(head, 0, 8);
                s.Write(data, 0, data.Length);
                uint crc = 0xFFFFFFFFu;
                crc = Crc(crc, head, 4, 4);
                crc = Crc(crc, data, 0, data.Length);
                byte[] tail = new byte[4];
                BigEndian(tail, 0, crc ^ 0xFFFFFFFFu);
                s.Write(tail, 0, 4);
            }

            static uint Crc(uint crc, byte[] b, int start, int count)
            {
                if (s_Crc == null)
                {
                    uint[] table = new uint[256];
                    for (uint n = 0; n < 256; n++)
                    {
                        uint c = n;
                        for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                        table[n] = c;
                    }
                    s_Crc = table;
                }
                for (int i = start; i < start + count; i++) crc = s_Crc[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
                return crc;
            }
        }
    }
}
