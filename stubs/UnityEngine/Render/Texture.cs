// Stand-in for UnityEngine (engine not rebuilt): Texture, Texture2D (a size, no pixels: nothing is drawn), RenderTexture.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected int w, h;
        public virtual int width { get => w; }
        public virtual int height { get => h; }
    }

    public class RenderTexture : Texture { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { name = ""; w = width; h = height; }
        public override int width { get => w; }
        public override int height { get => h; }
        public void Compress(bool highQuality) { }

        // Writes a blank (transparent) 8-bit RGBA PNG of the texture's size.
        public byte[] EncodeToPNG()
        {
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(new byte[(1 + 4 * w) * h]);
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        // Takes the size from a PNG's header; data that is no PNG leaves the texture as it is and returns false.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || Encoding.ASCII.GetString(data, 1, 3) != "PNG") return false;
            w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }

        static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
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
