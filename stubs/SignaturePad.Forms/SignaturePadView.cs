// Stand-in for SignaturePad.Forms' SignaturePadView: keeps what was drawn and gives it back as a PNG image, or null while the pad is blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    public enum SignatureImageFormat { Png }

    public class SignaturePadView : View
    {
        private readonly List<string> _strokes = new List<string>();

        public Color StrokeColor { get; set; } = Color.Black;
        public string PromptText { get; set; }
        public string ClearText { get; set; }
        public string CaptionText { get; set; }

        /// <summary>The user draws on the pad; a typed line stands for one stroke.</summary>
        public void SendStroke(string line)
        {
            if (!string.IsNullOrEmpty(line)) _strokes.Add(line);
        }

        /// <summary>
        /// The drawing as a PNG (null when nothing was drawn): each stroke becomes 8 pixel rows, each of its
        /// characters one column whose set bits are painted in StrokeColor on a transparent ground.
        /// </summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, bool shouldCrop = true, bool keepAspectRatio = true)
        {
            if (_strokes.Count == 0) return Task.FromResult<Stream>(null);
            int width = _strokes.Max(s => s.Length), height = _strokes.Count * 8;
            Color c = StrokeColor.IsDefault ? Color.Black : StrokeColor;
            byte[] ink = { (byte)(c.R * 255), (byte)(c.G * 255), (byte)(c.B * 255), 255 };
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                for (int y = 0; y < height; y++)
                {
                    zlib.WriteByte(0); // filter: none
                    string stroke = _strokes[y / 8];
                    for (int x = 0; x < width; x++)
                        zlib.Write(x < stroke.Length && (stroke[x] >> (y % 8) & 1) == 1 ? ink : new byte[4]);
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            header.Write(BigEndian(width)); header.Write(BigEndian(height));
            header.Write(new byte[] { 8, 6, 0, 0, 0 }); // 8 bits per channel, RGBA
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            png.Position = 0;
            return Task.FromResult<Stream>(png);
        }

        private static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian(data.Length));
            png.Write(typeAndData);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typeAndData)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            png.Write(BigEndian((int)~crc));
        }
    }
}
