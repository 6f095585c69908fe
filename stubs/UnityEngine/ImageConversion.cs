// Stand-in for UnityEngine.ImageConversion: PNG encoding of a Texture2D and decoding of 8-bit RGB/RGBA non-interlaced PNGs, done for real with zlib.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class ImageConversion
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] crcTable;

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            // Every texture is written at 8 bits per channel, as RGB for RGB24 and as RGBA for any
            // other format, whereas Unity writes 16-bit formats at 16 bits per channel.
            bool alpha = tex.format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            Color[] px = tex.GetPixels();

            byte[] raw = new byte[h * (1 + w * channels)];
            int o = 0;
            for (int row = 0; row < h; row++)
            {
                int y = h - 1 - row; // PNG rows run top down, texture rows bottom up
                raw[o++] = 0; // filter: none
                for (int x = 0; x < w; x++)
                {
                    Color c = px[y * w + x];
                    raw[o++] = ToByte(c.r);
                    raw[o++] = ToByte(c.g);
                    raw[o++] = ToByte(c.b);
                    if (alpha) raw[o++] = ToByte(c.a);
                }
            }

            using (MemoryStream png = new MemoryStream())
            {
                png.Write(Signature, 0, Signature.Length);
                byte[] ihdr = new byte[13];
                PutUInt(ihdr, 0, (uint)w);
                PutUInt(ihdr, 4, (uint)h);
                ihdr[8] = 8;
                ihdr[9] = (byte)(alpha ? 6 : 2);
                WriteChunk(png, "IHDR", ihdr);
                using (MemoryStream z = new MemoryStream())
                {
                    using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
                        zs.Write(raw, 0, raw.Length);
                    WriteChunk(png, "IDAT", z.ToArray());
                }
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        /// <summary>Decodes a PNG into the texture, resizing it; false (texture unchanged) for anything but an 8-bit RGB/RGBA non-interlaced PNG.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            // Only PNG data is read here; anything without the PNG signature gives false, whereas
            // Unity's LoadImage also decodes JPG.
            if (tex == null || data == null || data.Length < Signature.Length + 25) return false;
            for (int i = 0; i < Signature.Length; i++)
                if (data[i] != Signature[i]) return false;

            int w = 0, h = 0, colorType = -1, bitDepth = 0, interlace = 0;
            MemoryStream idat = new MemoryStream();
            int pos = Signature.Length;
            try
            {
                while (pos + 12 <= data.Length)
                {
                    int len = (int)GetUInt(data, pos);
                    string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    int body = pos + 8;
                    if (len < 0 || body + len + 4 > data.Length) return false;
                    if (type == "IHDR")
                    {
                        w = (int)GetUInt(data, body);
                        h = (int)GetUInt(data, body + 4);
                        bitDepth = data[body + 8];
                        colorType = data[body + 9];
                        interlace = data[body + 12];
                    }
                    else if (type == "IDAT")
                    {
                        idat.Write(data, body, len);
                    }
                    else if (type == "IEND")
                    {
                        break;
                    }
                    pos = body + len + 4;
                }
                if (w <= 0 || h <= 0 || bitDepth != 8 || interlace != 0 || (colorType != 2 && colorType != 6)) return false;

                int channels = colorType == 6 ? 4 : 3;
                int stride = w * channels;
                byte[] raw = new byte[h * (stride + 1)];
                idat.Position = 0;
                using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0;
                    while (read < raw.Length)
                    {
                        int n = zs.Read(raw, read, raw.Length - read);
                        if (n <= 0) return false;
                        read += n;
                    }
                }

                byte[] cur = new byte[stride];
                byte[] prev = new byte[stride];
                Color[] px = new Color[w * h];
                for (int row = 0; row < h; row++)
                {
                    int start = row * (stride + 1);
                    byte filter = raw[start];
                    for (int i = 0; i < stride; i++)
                    {
                        int x = raw[start + 1 + i];
                        int a = i >= channels ? cur[i - channels] : 0;
                        int b = prev[i];
                        int c = i >= channels ? prev[i - channels] : 0;
                        switch (filter)
                        {
                            case 0: break;
                            case 1: x += a; break;
                            case 2: x += b; break;
                            case 3: x += (a + b) / 2; break;
                            case 4: x += Paeth(a, b, c); break;
                            default: return false;
                        }
                        cur[i] = (byte)x;
                    }
                    int y = h - 1 - row;
                    for (int xi = 0; xi < w; xi++)
                    {
                        int k = xi * channels;
                        px[y * w + xi] = new Color(cur[k] / 255f, cur[k + 1] / 255f, cur[k + 2] / 255f,
                            channels == 4 ? cur[k + 3] / 255f : 1f);
                    }
                    byte[] t = prev; prev = cur; cur = t;
                }

                tex.SetFormat(channels == 4 ? TextureFormat.RGBA32 : TextureFormat.RGB24);
                tex.Allocate(w, h);
                tex.SetPixels(px);
                return true;
            }
            catch (InvalidDataException)
            {
                return false;
            }
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc) return a;
            return pb <= pc ? b : c;
        }

        private static byte ToByte(float v)
        {
            return (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
        }

        private static void PutUInt(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static uint GetUInt(byte[] b, int at)
        {
            return ((uint)b[at] << 24) | ((uint)b[at + 1] << 16) | ((uint)b[at + 2] << 8) | b[at + 3];
        }

        private static void WriteChunk(Stream s, string type, byte[] body)
        {
            byte[] head = new byte[8];
            PutUInt(head, 0, (uint)body.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc(head, 4, 4, 0xFFFFFFFFu);
            crc = Crc(body, 0, body.Length, crc) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            PutUInt(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        private static uint Crc(byte[] b, int start, int len, uint crc)
        {
            if (crcTable == null)
            {
                uint[] t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            for (int i = start; i < start + len; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
