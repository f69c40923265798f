// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): a plain stand-in for
// the report renderer of the service order. It writes the order's data as the lines of a one-page
// PDF, and as a blank page PNG whose text chunks carry the same lines.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.IO.Hashing;
using System.Text;

namespace ErpService
{
    public static class ServiceOrderRenderer
    {
        public static byte[] Pdf(IEnumerable<string> lines)
        {
            static string Escape(string text) => text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var content = "BT /F1 11 Tf 50 750 Td 16 TL\n" + string.Concat(lines.Select(line => $"({Escape(line)}) Tj T*\n")) + "ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {Encoding.Latin1.GetByteCount(content)} >>\nstream\n{content}\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = Encoding.Latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }

        public static byte[] Png(IEnumerable<string> lines, int width = 612, int height = 792)
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            void Chunk(string type, byte[] data)
            {
                var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
                var number = new byte[4];
                BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
                png.Write(number);
                png.Write(typed);
                BinaryPrimitives.WriteUInt32BigEndian(number, Crc32.HashToUInt32(typed));
                png.Write(number);
            }
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8; // 8 bits per sample, grey, no interlace
            Chunk("IHDR", header);
            int n = 0;
            foreach (var line in lines)
                Chunk("tEXt", Encoding.Latin1.GetBytes($"Linea{++n}\0{line}"));
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = Enumerable.Repeat((byte)255, width + 1).ToArray();
                row[0] = 0;
                for (int y = 0; y < height; y++)
                    zlib.Write(row);
            }
            Chunk("IDAT", pixels.ToArray());
            Chunk("IEND", Array.Empty<byte>());
            return png.ToArray();
        }
    }
}
