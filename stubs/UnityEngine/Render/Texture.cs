// Stand-in for UnityEngine (engine not rebuilt): Texture, Texture2D (pixels kept; real PNG encode/decode), RenderTexture.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

    public class Texture : Object
    {
        protected int w, h;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; name = ""; }
    }

    public class Texture2D : Texture
    {
        Color32[] px;
        public TextureFormat format;
        public bool mipmap;
        public int appliedCount;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            name = ""; this.format = format; this.mipmap = mipmap;
            Reinitialize(width, height);
        }
        public override int width { get => w; set { } }
        public override int height { get => h; set { } }
        void Reinitialize(int width, int height) { w = Math.Max(0, width); h = Math.Max(0, height); px = new Color32[w * h]; }
        public bool Resize(int width, int height) { Reinitialize(width, height); return true; }
        public bool Resize(int width, int height, TextureFormat f, bool mip) { format = f; mipmap = mip; return Resize(width, height); }
        public Color[] GetPixels() { var r = new Color[px.Length]; for (int i = 0; i < r.Length; i++) r[i] = px[i]; return r; }
        public void SetPixels(Color[] c) { if (c.Length != px.Length) throw new ArgumentException("Array size must be at least width*height"); for (int i = 0; i < px.Length; i++) px[i] = c[i]; }
        public Color32[] GetPixels32() => (Color32[])px.Clone();
        public void SetPixels32(Color32[] c) { if (c.Length != px.Length) throw new ArgumentException("Array size must be at least width*height"); px = (Color32[])c.Clone(); }
        public void Apply() => appliedCount++;
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) => appliedCount++;
        public void Compress(bool highQuality) { }

        // Writes an 8-bit RGBA PNG (rows top-down, so Unity's bottom row comes last).
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++) { var c = px[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        // Decodes 8-bit PNG (gray, RGB, palette, gray+alpha, RGBA; no interlace). Other data leaves the texture as it is and returns false.
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            try
            {
                if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
                int pw = 0, ph = 0, depth = 0, ct = 0, inter = 0; byte[] pal = null, trns = null;
                var idat = new MemoryStream();
                for (int p = 8; p + 8 <= data.Length;)
                {
                    int len = (int)RBE(data, p); string type = Encoding.ASCII.GetString(data, p + 4, 4); int d = p + 8;
                    if (type == "IHDR") { pw = (int)RBE(data, d); ph = (int)RBE(data, d + 4); depth = data[d + 8]; ct = data[d + 9]; inter = data[d + 12]; }
                    else if (type == "PLTE") pal = data.AsSpan(d, len).ToArray();
                    else if (type == "tRNS") trns = data.AsSpan(d, len).ToArray();
                    else if (type == "IDAT") idat.Write(data, d, len);
                    else if (type == "IEND") break;
                    p = d + len + 4;
                }
                int ch = ct switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
                if (depth != 8 || ch == 0 || inter != 0 || pw <= 0 || ph <= 0) return false;
                idat.Position = 0;
                var raw = new MemoryStream();
                using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
                var b = raw.ToArray();
                int stride = pw * ch;
                var prev = new byte[stride]; var cur = new byte[stride];
                var res = new Color32[pw * ph];
                for (int y = 0; y < ph; y++)
                {
                    int f = b[y * (stride + 1)];
                    Array.Copy(b, y * (stride + 1) + 1, cur, 0, stride);
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= ch ? cur[i - ch] : 0, up = prev[i], c = i >= ch ? prev[i - ch] : 0;
                        int add = f switch { 1 => a, 2 => up, 3 => (a + up) / 2, 4 => Paeth(a, up, c), _ => 0 };
                        cur[i] = (byte)(cur[i] + add);
                    }
                    for (int x = 0; x < pw; x++)
                    {
                        int i = x * ch; Color32 col;
                        switch (ct)
                        {
                            case 0: col = new Color32(cur[i], cur[i], cur[i], 255); break;
                            case 2: col = new Color32(cur[i], cur[i + 1], cur[i + 2], 255); break;
                            case 3: int k = cur[i]; col = new Color32(pal[k * 3], pal[k * 3 + 1], pal[k * 3 + 2], trns != null && k < trns.Length ? trns[k] : (byte)255); break;
                            case 4: col = new Color32(cur[i], cur[i], cur[i], cur[i + 1]); break;
                            default: col = new Color32(cur[i], cur[i + 1], cur[i + 2], cur[i + 3]); break;
                        }
                        res[(ph - 1 - y) * pw + x] = col;
                    }
                    var t = prev; prev = cur; cur = t;
                }
                w = pw; h = ph; px = res; format = ct == 2 || ct == 0 ? TextureFormat.RGB24 : TextureFormat.RGBA32;
                return true;
            }
            catch (Exception) { return false; }
        }

        static int Paeth(int a, int b, int c) { int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c); return pa <= pb && pa <= pc ? a : pb <= pc ? b : c; }
        static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static uint RBE(byte[] b, int o) => (uint)(b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]);
        static void Chunk(Stream s, string type, byte[] d)
        {
            var head = new byte[8]; BE(head, 0, (uint)d.Length); Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head); s.Write(d);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (var x in d) crc = Crc(crc, x);
            var c = new byte[4]; BE(c, 0, crc ^ 0xFFFFFFFF); s.Write(c);
        }
        static uint Crc(uint crc, byte b) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; return crc; }
    }
}
