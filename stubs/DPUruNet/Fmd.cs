// Stand-in for the fingerprint reader SDK's .NET assembly, which no package registry serves.

using System;
using System.Collections.Generic;
using System.IO;

namespace DPUruNet
{
    /// <summary>
    /// A finger minutiae record (ANSI INCITS 378-2004 or ISO/IEC 19794-2:2005).
    /// Every property is read from the record's bytes.
    /// </summary>
    public class Fmd
    {
        private readonly byte[] m_bytes;
        private readonly Constants.Formats.Fmd m_format;
        private readonly int m_header;
        private readonly List<Fmv> m_views = new List<Fmv>();

        /// <summary>
        /// Reads a record of the given format; throws a <see cref="FormatException"/> when the bytes are no such record.
        /// </summary>
        internal Fmd(byte[] bytes, Constants.Formats.Fmd format)
        {
            bool ansi = format == Constants.Formats.Fmd.ANSI_378_2004;
            Record.Check(bytes, "FMR", 8, ansi ? 2 : 4);
            m_bytes = bytes;
            m_format = format;
            // The fields after the record length; ANSI holds a CBEFF product id before them, ISO does not.
            m_header = ansi ? 14 : 12;
            int offset = m_header + 12;
            for (int i = 0; i < ViewCount; i++)
            {
                Fmv view = new Fmv(bytes, offset);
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
        public Constants.Formats.Fmd Format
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
        /// Gets the compliance bits of the capture equipment.
        /// </summary>
        public int CaptureEquipmentComp
        {
            get { return Equipment >> 12; }
        }

        /// <summary>
        /// Gets the capture equipment id.
        /// </summary>
        public int CaptureEquipmentIds
        {
            get { return Equipment & 0x0FFF; }
        }

        /// <summary>
        /// Gets the width of the image the minutiae were found in.
        /// </summary>
        public int Width
        {
            get { return Record.Read(m_bytes, m_header + 2, 2); }
        }

        /// <summary>
        /// Gets the height of the image the minutiae were found in.
        /// </summary>
        public int Height
        {
            get { return Record.Read(m_bytes, m_header + 4, 2); }
        }

        /// <summary>
        /// Gets the number of views.
        /// </summary>
        public int ViewCount
        {
            get { return Record.Read(m_bytes, m_header + 10, 1); }
        }

        /// <summary>
        /// Gets the views.
        /// </summary>
        public IList<Fmv> Views
        {
            get { return m_views.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the capture equipment field: the compliance bits above the 12-bit id.
        /// </summary>
        internal int Equipment
        {
            get { return Record.Read(m_bytes, m_header, 2); }
        }

        internal int CbeffId
        {
            get { return m_format == Constants.Formats.Fmd.ANSI_378_2004 ? Record.Read(m_bytes, 10, 4) : 0; }
        }

        internal int Resolution
        {
            get { return Record.Read(m_bytes, m_header + 6, 2); }
        }
        #endregion

        /// <summary>
        /// Writes a record; the resolution is in pixels per centimetre.
        /// </summary>
        internal static Fmd Create(Constants.Formats.Fmd format, int cbeffId, int equipment, int width, int height, int resolution, IList<byte[]> views)
        {
            bool ansi = format == Constants.Formats.Fmd.ANSI_378_2004;
            using (MemoryStream stream = new MemoryStream())
            {
                Record.Write(stream, "FMR\0" + " 20\0");
                Record.Write(stream, 0, ansi ? 2 : 4);
                if (ansi)
                {
                    Record.Write(stream, cbeffId, 4);
                }

                Record.Write(stream, equipment, 2);
                Record.Write(stream, width, 2);
                Record.Write(stream, height, 2);
                Record.Write(stream, resolution, 2);
                Record.Write(stream, resolution, 2);
                Record.Write(stream, views.Count, 1);
                Record.Write(stream, 0, 1);
                foreach (byte[] view in views)
                {
                    stream.Write(view, 0, view.Length);
                }

                return new Fmd(Record.Finish(stream, 8, ansi ? 2 : 4), format);
            }
        }

        /// <summary>
        /// Serializes a record as XML.
        /// </summary>
        public static string SerializeXml(Fmd fmd)
        {
            return Record.ToXml("Fmd", fmd.Format, fmd.Bytes);
        }

        /// <summary>
        /// Deserializes a record from XML.
        /// </summary>
        public static Fmd DeserializeXml(string xml)
        {
            Constants.Formats.Fmd format;
            byte[] bytes = Record.FromXml(xml, "Fmd", out format);
            return new Fmd(bytes, format);
        }

        /// <summary>
        /// A view: one finger's minutiae, 6 bytes each, and an empty extended data block.
        /// </summary>
        public class Fmv
        {
            private readonly byte[] m_bytes;

            internal Fmv(byte[] record, int offset)
            {
                int count = Record.Read(record, offset + 3, 1);
                int length = 6 + 6 * count + Record.Read(record, offset + 4 + 6 * count, 2);
                Record.Within(record, offset, length);
                m_bytes = new byte[length];
                Array.Copy(record, offset, m_bytes, 0, length);
            }

            #region Properties
            /// <summary>
            /// Gets the view's bytes.
            /// </summary>
            public byte[] Bytes
            {
                get { return m_bytes; }
            }

            /// <summary>
            /// Gets the finger position.
            /// </summary>
            public int FingerPosition
            {
                get { return Record.Read(m_bytes, 0, 1); }
            }

            /// <summary>
            /// Gets the view number.
            /// </summary>
            public int ViewNumber
            {
                get { return Record.Read(m_bytes, 1, 1) >> 4; }
            }

            /// <summary>
            /// Gets the finger quality, 0 to 100.
            /// </summary>
            public int Quality
            {
                get { return Record.Read(m_bytes, 2, 1); }
            }

            /// <summary>
            /// Gets the number of minutiae.
            /// </summary>
            public int MinutiaeCount
            {
                get { return Record.Read(m_bytes, 3, 1); }
            }

            /// <summary>
            /// Gets the minutiae's positions, each as x &lt;&lt; 16 | y.
            /// </summary>
            internal List<int> Points
            {
                get
                {
                    List<int> points = new List<int>();
                    for (int i = 0; i < MinutiaeCount; i++)
                    {
                        points.Add((Record.Read(m_bytes, 4 + 6 * i, 2) & 0x3FFF) << 16 | (Record.Read(m_bytes, 6 + 6 * i, 2) & 0x3FFF));
                    }

                    return points;
                }
            }
            #endregion

            /// <summary>
            /// Writes a view of plain live-scan minutiae at the given positions, of no type, angle or quality.
            /// </summary>
            internal static byte[] Create(int fingerPosition, int viewNumber, int quality, IList<int> points)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    Record.Write(stream, fingerPosition, 1);
                    Record.Write(stream, viewNumber << 4, 1);
                    Record.Write(stream, quality, 1);
                    Record.Write(stream, points.Count, 1);
                    foreach (int point in points)
                    {
                        Record.Write(stream, point >> 16, 2);
                        Record.Write(stream, point & 0xFFFF, 2);
                        Record.Write(stream, 0, 2);
                    }

                    Record.Write(stream, 0, 2);
                    return stream.ToArray();
                }
            }
        }
    }
}
