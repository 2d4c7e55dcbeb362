// Stand-ins for UnityEngine.Texture2D, RenderTexture and Graphics (Unity's engine is absent): nothing is rendered, so
// every pixel is black; a texture read from a render texture takes its pixels, and encodes them as a real PNG file.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum RenderTextureReadWrite { Default = 0 }

    public class Texture2D : Texture
    {
        byte[] rgb;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGB24, false, false) { }

        /// <summary>
        /// The format, mipmap and linear arguments are ignored, so every texture here holds three
        /// bytes per pixel with no mip levels; Unity allocates storage by the given format and
        /// mipmap flag.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            this.width = width;
            this.height = height;
            rgb = new byte[width * height * 3];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++)
                    Array.Copy(from.Pixels, ((y + (int)source.y) * from.width + x + (int)source.x) * 3, rgb, ((y + destY) * width + x + destX) * 3, 3);
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    z.Write(rgb, y * width * 3, width * 3);
                }
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            s.Write(body, 0, body.Length);
            uint crc = 0xffffffff;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xedb88320 & (uint)-(int)(crc & 1));
            }
            WriteInt(s, (int)~crc);
        }
    }

    public class RenderTexture : Texture
    {
        internal byte[] Pixels { get; private set; }

        public static RenderTexture active { get; set; }
        public int depth { get; private set; }
        public RenderTextureFormat format { get; private set; }
        public int antiAliasing { get; private set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
        {
            return new RenderTexture { width = width, height = height, depth = depthBuffer, format = format, antiAliasing = antiAliasing, Pixels = new byte[width * height * 3] };
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// This copies raw pixel bytes up to the length of the shorter buffer with no scaling, so
        /// textures of different sizes end up with shifted rows; Unity's Blit stretches the source
        /// over the whole destination.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest) { Array.Copy(source.Pixels, dest.Pixels, Math.Min(source.Pixels.Length, dest.Pixels.Length)); }
    }
}
