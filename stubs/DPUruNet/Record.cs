// Stand-in for the fingerprint reader SDK's .NET assembly, which no package registry serves.

using System;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace DPUruNet
{
    /// <summary>
    /// Big-endian fields of the binary records, and their XML form.
    /// </summary>
    internal static class Record
    {
        /// <summary>
        /// Reads an unsigned big-endian field.
        /// </summary>
        internal static int Read(byte[] bytes, int offset, int count)
        {
            Within(bytes, offset, count);
            long value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | bytes[offset + i];
            }

            return (int)value;
        }

        /// <summary>
        /// Reads a text field, without its trailing zeros and spaces.
        /// </summary>
        internal static string Text(byte[] bytes, int offset, int count)
        {
            Within(bytes, offset, count);
            return Encoding.ASCII.GetString(bytes, offset, count).Trim('\0', ' ');
        }

        /// <summary>
        /// Checks that a field lies within the record.
        /// </summary>
        internal static void Within(byte[] bytes, int offset, int count)
        {
            if (offset < 0 || count < 0 || offset + count > bytes.Length)
            {
                throw new FormatException("The record ends too early.");
            }
        }

        /// <summary>
        /// Checks the format identifier and the record length field.
        /// </summary>
        internal static void Check(byte[] bytes, string identifier, int lengthOffset, int lengthCount)
        {
            if (bytes == null || Text(bytes, 0, 4) != identifier || Read(bytes, lengthOffset, lengthCount) != bytes.Length)
            {
                throw new FormatException("The bytes are no " + identifier + " record.");
            }
        }

        /// <summary>
        /// Writes an unsigned big-endian field.
        /// </summary>
        internal static void Write(Stream stream, long value, int count)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                stream.WriteByte((byte)(value >> (8 * i)));
            }
        }

        /// <summary>
        /// Writes a text field.
        /// </summary>
        internal static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Sets the record length field once the record is written.
        /// </summary>
        internal static byte[] Finish(MemoryStream stream, int lengthOffset, int lengthCount)
        {
            stream.Position = lengthOffset;
            Write(stream, stream.Length, lengthCount);
            return stream.ToArray();
        }

        /// <summary>
        /// One element, named for the record, holding its format and its bytes in base64.
        /// </summary>
        internal static string ToXml(string name, object format, byte[] bytes)
        {
            return new XElement(name, new XAttribute("Format", format), Convert.ToBase64String(bytes)).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Reads the format and the bytes of an element written by <see cref="ToXml"/>.
        /// </summary>
        internal static byte[] FromXml<T>(string xml, string name, out T format)
        {
            XElement element = XElement.Parse(xml);
            if (element.Name != name)
            {
                throw new FormatException("The document holds no " + name + ".");
            }

            format = (T)Enum.Parse(typeof(T), (string)element.Attribute("Format"));
            return Convert.FromBase64String(element.Value);
        }
    }
}
