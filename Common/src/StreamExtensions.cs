/*
 * Stream helpers for a simple binary format: UTF-8 text with no terminator, and ints, ushorts and
 * length prefixes in BitConverter's machine byte order. ReadBytesByChunks is the shared reader,
 * and the fixed-size reads call it with chunk and length equal to the value's size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;


namespace Common
{
    public static class StreamExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream WriteChar(this Stream stream, char c)
        {
            return WriteString(stream, c.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream WriteString(this Stream stream, string str)
        {
            byte[] body = Encoding.UTF8.GetBytes(str);
            stream.Write(body, 0, body.Length);
            return stream;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ReadBytesByChunks(this Stream stream, int chunk = 1024, int length = int.MaxValue)
        {
            byte[] buf = new byte[chunk];
            int len, total = 0;
            using (MemoryStream m = new MemoryStream())
            {
                // Each Read asks for at most the bytes still wanted, so it never reads past
                // length. The loop stops early when Read returns 0, so the result can be shorter.
                // Example: length 4 with reads returning 3 then 1 yields 4 bytes.
                while (total < length && (len = stream.Read(buf, 0, Math.Min(length - total, buf.Length))) > 0)
                {
                    m.Write(buf, 0, len);
                    total += len;
                }
                return m.ToArray();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteWithLengthPrefix(this Stream stream, byte[] bytes)
        {
            stream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            stream.Write(bytes, 0, bytes.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ReadLengthPrefix(this Stream stream)
        {
            byte[] result = stream.ReadBytesByChunks(4, 4);
            // Only an empty read throws here; 1 to 3 bytes reach BitConverter.ToInt32, which
            // throws ArgumentException.
            if (result.Length == 0)
                throw new InvalidOperationException("Failed to read answer from stream");
            return BitConverter.ToInt32(result, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteFileWithLengthPrefix(this Stream stream, string filePath)
        {
            FileInfo f = new FileInfo(filePath);
            // f.Length is a long, so GetBytes yields 8 bytes and only the first 4 are written. On
            // little-endian machines those are the low-order bytes, which match the int read by
            // ReadLengthPrefix.
            stream.Write(BitConverter.GetBytes(f.Length), 0, 4);
            using (var fileStream = File.OpenRead(filePath))
            {
                fileStream.CopyTo(stream);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ReadInt(this Stream stream)
        {
            byte[] data = stream.ReadBytesByChunks(4, 4);
            if (data.Length < 4)
                throw new EndOfStreamException();
            return BitConverter.ToInt32(data, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort ReadUshort(this Stream stream)
        {
            byte[] data = stream.ReadBytesByChunks(2, 2);
            if (data.Length < 2)
                throw new EndOfStreamException();
            return BitConverter.ToUInt16(data, 0);
        }
    }
}
