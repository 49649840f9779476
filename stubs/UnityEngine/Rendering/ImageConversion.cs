// Stand-in for UnityEngine.ImageConversion (Unity engine, not served by any registry): LoadImage reads PNG
// (8-bit, not interlaced) into the texture's pixels and takes only the size from a JPEG; EncodeToPNG writes
// the pixels as an RGBA PNG, deflated with System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public static class ImageConversion
    {
        private static readonly byte[] s_PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] s_CrcTable;

        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if ((object)tex == null || data == null || data.Length == 0)
                return false;
            if (StartsWith(data, s_PngSignature))
                return LoadPng(tex, data);
            // Any data that is neither PNG nor JPEG gives false and leaves the texture as it was
            // here, whereas Unity returns false after replacing the texture with a small
            // question-mark image.
            if (data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8)
                return LoadJpegSize(tex, data);
            return false;
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int width = tex.width;
            int height = tex.height;
            Color[] pixels = tex.Pixels;
            byte[] raw = new byte[height * (1 + width * 4)];
            int o = 0;
            for (int row = 0; row < height; row++)
            {
                raw[o++] = 0; // filter: none
                int y = height - 1 - row; // PNG rows run top to bottom
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw[o++] = c.r;
                    raw[o++] = c.g;
                    raw[o++] = c.b;
                    raw[o++] = c.a;
                }
            }

            MemoryStream output = new MemoryStream();
            output.Write(s_PngSignature, 0, s_PngSignature.Length);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8; // bit depth
            header[9] = 6; // colour type: RGBA
            WriteChunk(output, "IHDR", header);
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                zlib.Write(raw, 0, raw.Length);
            WriteChunk(output, "IDAT", compressed.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        internal static uint Crc32(byte[] data, int offset, int count)
        {
            if (s_CrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
                crc = s_CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        private static void WriteChunk(Stream output, string type, byte[] body)
        {
            byte[] chunk = new byte[body.Length + 12];
            WriteBigEndian(chunk, 0, (uint)body.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            Buffer.BlockCopy(body, 0, chunk, 8, body.Length);
            WriteBigEndian(chunk, 8 + body.Length, Crc32(chunk, 4, body.Length + 4));
            output.Write(chunk, 0, chunk.Length);
        }

        private static bool LoadPng(Texture2D tex, byte[] data)
        {
            int width = 0, height = 0, bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null;
            byte[] paletteAlpha = null;
            MemoryStream idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int length = (int)ReadBigEndian(data, pos);
                string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                int body = pos + 8;
                if (length < 0 || body + length > data.Length)
                    return false;
                if (type == "IHDR")
                {
                    width = (int)ReadBigEndian(data, body);
                    height = (int)ReadBigEndian(data, body + 4);
                    bitDepth = data[body + 8];
                    colorType = data[body + 9];
                    interlace = data[body + 12];
                }
                else if (type == "PLTE")
                    palette = Slice(data, body, length);
                else if (type == "tRNS")
                    paletteAlpha = Slice(data, body, length);
                else if (type == "IDAT")
                    idat.Write(data, body, length);
                else if (type == "IEND")
                    break;
                pos = body + length + 4;
            }
            if (width <= 0 || height <= 0)
                return false;

            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (bitDepth != 8 || interlace != 0 || channels == 0 || (colorType == 3 && palette == null))
            {
                // A form this stand-in does not decode: the size is taken, the pixels stay blank.
                tex.Reinitialize(width, height, TextureFormat.RGBA32);
                return true;
            }

            byte[] raw;
            idat.Position = 0;
            using (ZLibStream zlib = new ZLibStream(idat, CompressionMode.Decompress))
            using (MemoryStream inflated = new MemoryStream())
            {
                zlib.CopyTo(inflated);
                raw = inflated.ToArray();
            }
            int stride = width * channels;
            if (raw.Length < height * (stride + 1))
                return false;

            bool hasAlpha = colorType == 4 || colorType == 6 || (colorType == 3 && paletteAlpha != null);
            // Unity loads a PNG as ARGB32 whatever its channels, but here a PNG without alpha
            // becomes RGB24 and one with alpha RGBA32, so a check of the texture's format can
            // differ.
            tex.Reinitialize(width, height, hasAlpha ? TextureFormat.RGBA32 : TextureFormat.RGB24);
            Color[] pixels = tex.Pixels;
            byte[] previous = new byte[stride];
            byte[] line = new byte[stride];
            for (int row = 0; row < height; row++)
            {
                int start = row * (stride + 1);
                Unfilter(raw[start], raw, start + 1, line, previous, channels);
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    int p = x * channels;
                    byte r, g, b, a = 255;
                    switch (colorType)
                    {
                        case 0: r = g = b = line[p]; break;
                        case 2: r = line[p]; g = line[p + 1]; b = line[p + 2]; break;
                        case 3:
                            int index = line[p];
                            r = palette[index * 3]; g = palette[index * 3 + 1]; b = palette[index * 3 + 2];
                            if (paletteAlpha != null && index < paletteAlpha.Length) a = paletteAlpha[index];
                            break;
                        case 4: r = g = b = line[p]; a = line[p + 1]; break;
                        default: r = line[p]; g = line[p + 1]; b = line[p + 2]; a = line[p + 3]; break;
                    }
                    pixels[y * width + x] = new Color32(r, g, b, a);
                }
                byte[] swap = previous;
                previous = line;
                line = swap;
            }
            return true;
        }

        private static void Unfilter(byte filter, byte[] raw, int start, byte[] line, byte[] previous, int bpp)
        {
            for (int i = 0; i < line.Length; i++)
            {
                int left = i >= bpp ? line[i - bpp] : 0;
                int up = previous[i];
                int upLeft = i >= bpp ? previous[i - bpp] : 0;
                int predictor;
                switch (filter)
                {
                    case 1: predictor = left; break;
                    case 2: predictor = up; break;
                    case 3: predictor = (left + up) / 2; break;
                    case 4:
                        int pa = Math.Abs(up - upLeft), pb = Math.Abs(left - upLeft), pc = Math.Abs(left + up - 2 * upLeft);
                        predictor = pa <= pb && pa <= pc ? left : (pb <= pc ? up : upLeft);
                        break;
                    default: predictor = 0; break;
                }
                line[i] = (byte)(raw[start + i] + predictor);
            }
        }

        // JPEG pixels are not decoded here: the size comes from the first start-of-frame marker.
        private static bool LoadJpegSize(Texture2D tex, byte[] data)
        {
            int pos = 2;
            while (pos + 9 < data.Length)
            {
                if (data[pos] != 0xFF)
                    return false;
                byte marker = data[pos + 1];
                int length = (data[pos + 2] << 8) | data[pos + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    int height = (data[pos + 5] << 8) | data[pos + 6];
                    int width = (data[pos + 7] << 8) | data[pos + 8];
                    if (width <= 0 || height <= 0)
                        return false;
                    tex.Reinitialize(width, height, TextureFormat.RGB24);
                    return true;
                }
                pos += 2 + length;
            }
            return false;
        }

        private static bool StartsWith(byte[] data, byte[] prefix)
        {
            if (data.Length < prefix.Length)
                return false;
            for (int i = 0; i < prefix.Length; i++)
                if (data[i] != prefix[i])
                    return false;
            return true;
        }

        private static byte[] Slice(byte[] data, int offset, int count)
        {
            byte[] result = new byte[count];
            Buffer.BlockCopy(data, offset, result, 0, count);
            return result;
        }

        private static uint ReadBigEndian(byte[] data, int offset)
        {
            return ((uint)data[offset] << 24) | ((uint)data[offset + 1] << 16) | ((uint)data[offset + 2] << 8) | data[offset + 3];
        }

        private static void WriteBigEndian(byte[] data, int offset, uint value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }
    }
}
