// Stand-in for the fingerprint reader SDK's .NET assembly, which no package registry serves.

using System;
using System.Collections.Generic;
using System.IO;

namespace DPUruNet
{
    /// <summary>
    /// A finger image record (ANSI INCITS 381-2004 or ISO/IEC 19794-4:2005), one view per finger,
    /// 8-bit grey and uncompressed. Every property is read from the record's bytes.
    /// </summary>
    public class Fid
    {
        private readonly byte[] m_bytes;
        private readonly Constants.Formats.Fid m_format;
        private readonly int m_header;
        private readonly List<Fiv> m_views = new List<Fiv>();

        /// <summary>
        /// Reads a record of the given format; throws a <see cref="FormatException"/> when the bytes are no such record.
        /// </summary>
        internal Fid(byte[] bytes, Constants.Formats.Fid format)
        {
            Record.Check(bytes, "FIR", 8, 6);
            m_bytes = bytes;
            m_format = format;
            // The fields after the record length; ANSI holds a CBEFF product id before them, ISO does not.
            m_header = format == Constants.Formats.Fid.ANSI_381_2004 ? 18 : 14;
            int offset = m_header + 18;
            for (int i = 0; i < FingerCount; i++)
            {
                Fiv view = new Fiv(bytes, offset, Bpp);
                m_views.Add(view);
                offset += view.Bytes.Length;
            }

            if (offset != bytes.Length)
            {
                throw new FormatException("The views do not fill the record.");
            }
        }

        #region Properties
        /// <summary>
        /// Gets the record's bytes.
        /// </summary>
        public byte[] Bytes
        {
            get { return m_bytes; }
        }

        /// <summary>
        /// Gets the record's format.
        /// </summary>
        public Constants.Formats.Fid Format
        {
            get { return m_format; }
        }

        /// <summary>
        /// Gets the version of the record's standard.
        /// </summary>
        public string Version
        {
            get { return Record.Text(m_bytes, 4, 4); }
        }

        /// <summary>
        /// Gets the CBEFF product id; 0 in the ISO format, which has none.
        /// </summary>
        public int CbeffId
        {
            get { return m_format == Constants.Formats.Fid.ANSI_381_2004 ? Record.Read(m_bytes, 14, 4) : 0; }
        }

        /// <summary>
        /// Gets the capture device id.
        /// </summary>
        public int CaptureDeviceId
        {
            get { return Record.Read(m_bytes, m_header, 2); }
        }

        /// <summary>
        /// Gets the image acquisition level.
        /// </summary>
        public int AquisitionLevel
        {
            get { return Record.Read(m_bytes, m_header + 2, 2); }
        }

        /// <summary>
        /// Gets the number of fingers, one view each.
        /// </summary>
        public int FingerCount
        {
            get { return Record.Read(m_bytes, m_header + 4, 1); }
        }

        /// <summary>
        /// Gets the scale units: 1 for pixels per inch.
        /// </summary>
        public int ScaleUnits
        {
            get { return Record.Read(m_bytes, m_header + 5, 1); }
        }

        /// <summary>
        /// Gets the horizontal scan resolution.
        /// </summary>
        public int ScanResolution
        {
            get { return Record.Read(m_bytes, m_header + 6, 2); }
        }

        /// <summary>
        /// Gets the horizontal image resolution.
        /// </summary>
        public int ImageResolution
        {
            get { return Record.Read(m_bytes, m_header + 10, 2); }
        }

        /// <summary>
        /// Gets the resolution of the image's pixels.
        /// </summary>
        public int Resolution
        {
            get { return ImageResolution; }
        }

        /// <summary>
        /// Gets the bits per pixel.
        /// </summary>
        public int Bpp
        {
            get { return Record.Read(m_bytes, m_header + 14, 1); }
        }

        /// <summary>
        /// Gets the compression algorithm: 0 for none.
        /// </summary>
        public int Compression
        {
            get { return Record.Read(m_bytes, m_header + 15, 1); }
        }

        /// <summary>
        /// Gets the views.
        /// </summary>
        public IList<Fiv> Views
        {
            get { return m_views.AsReadOnly(); }
        }
        #endregion

        /// <summary>
        /// Writes a record of 8-bit grey views, scanned and imaged at the given resolution.
        /// </summary>
        internal static Fid Create(Constants.Formats.Fid format, int cbeffId, int deviceId, int resolution, IList<byte[]> views)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Record.Write(stream, "FIR\0" + "010\0");
                Record.Write(stream, 0, 6);
                if (format == Constants.Formats.Fid.ANSI_381_2004)
                {
                    Record.Write(stream, cbeffId, 4);
                }

                Record.Write(stream, deviceId, 2);
                // Acquisition level 31 (500 ppi, 8-bit grey), the finger count and scale units in pixels per inch.
                Record.Write(stream, 31, 2);
                Record.Write(stream, views.Count, 1);
                Record.Write(stream, 1, 1);
                for (int i = 0; i < 4; i++)
                {
                    Record.Write(stream, resolution, 2);
                }

                // 8 bits per pixel, uncompressed, and the reserved field.
                Record.Write(stream, 8, 1);
                Record.Write(stream, 0, 3);
                foreach (byte[] view in views)
                {
                    stream.Write(view, 0, view.Length);
                }

                return new Fid(Record.Finish(stream, 8, 6), format);
            }
        }

        /// <summary>
        /// Serializes a record as XML.
        /// </summary>
        public static string SerializeXml(Fid fid)
        {
            return Record.ToXml("Fid", fid.Format, fid.Bytes);
        }

        /// <summary>
        /// Deserializes a record from XML.
        /// </summary>
        public static Fid DeserializeXml(string xml)
        {
            Constants.Formats.Fid format;
            byte[] bytes = Record.FromXml(xml, "Fid", out format);
            return new Fid(bytes, format);
        }

        /// <summary>
        /// A view: one finger's image, with its 14-byte header.
        /// </summary>
        public class Fiv
        {
            private readonly byte[] m_bytes;
            private readonly int m_depth;

            internal Fiv(byte[] record, int offset, int depth)
            {
                int length = Record.Read(record, offset, 4);
                Record.Within(record, offset, Math.Max(length, 14));
                m_bytes = new byte[length];
                Array.Copy(record, offset, m_bytes, 0, length);
                m_depth = depth;
                if (depth != 8 || Width * Height != length - 14)
                {
                    throw new FormatException("The view is no 8-bit image of its size.");
                }
            }

            #region Properties
            /// <summary>
            /// Gets the view's bytes: its header and image.
            /// </summary>
            public byte[] Bytes
            {
                get { return m_bytes; }
            }

            /// <summary>
            /// Gets the image's pixels, row by row, one byte each.
            /// </summary>
            public byte[] RawImage
            {
                get
                {
                    byte[] raw = new byte[m_bytes.Length - 14];
                    Array.Copy(m_bytes, 14, raw, 0, raw.Length);
                    return raw;
                }
            }

            /// <summary>
            /// Gets the finger position.
            /// </summary>
            public int FingerPosition
            {
                get { return Record.Read(m_bytes, 4, 1); }
            }

            /// <summary>
            /// Gets the number of views of this finger.
            /// </summary>
            public int ViewCount
            {
                get { return Record.Read(m_bytes, 5, 1); }
            }

            /// <summary>
            /// Gets the view number.
            /// </summary>
            public int ViewNumber
            {
                get { return Record.Read(m_bytes, 6, 1); }
            }

            /// <summary>
            /// Gets the impression type: 0 for a plain live scan.
            /// </summary>
            public int ImpressionType
            {
                get { return Record.Read(m_bytes, 8, 1); }
            }

            /// <summary>
            /// Gets the width in pixels.
            /// </summary>
            public int Width
            {
                get { return Record.Read(m_bytes, 9, 2); }
            }

            /// <summary>
            /// Gets the height in pixels.
            /// </summary>
            public int Height
            {
                get { return Record.Read(m_bytes, 11, 2); }
            }

            /// <summary>
            /// Gets the bits per pixel.
            /// </summary>
            public int Depth
            {
                get { return m_depth; }
            }
            #endregion

            /// <summary>
            /// Writes a view of 8-bit grey pixels; its quality is left as not computed (254).
            /// </summary>
            internal static byte[] Create(byte[] raw, int width, int height, int fingerPosition, int viewCount, int viewNumber, int impressionType)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    Record.Write(stream, 14 + raw.Length, 4);
                    Record.Write(stream, fingerPosition, 1);
                    Record.Write(stream, viewCount, 1);
                    Record.Write(stream, viewNumber, 1);
                    Record.Write(stream, 254, 1);
                    Record.Write(stream, impressionType, 1);
                    Record.Write(stream, width, 2);
                    Record.Write(stream, height, 2);
                    Record.Write(stream, 0, 1);
                    stream.Write(raw, 0, raw.Length);
                    return stream.ToArray();
                }
            }
        }
    }
}
