using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using DPXUru;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DPXUru.Tests
{
    /// <summary>
    /// A readers folder of the test's own, named by DPURUNET_READERS, and prints that the test lays on its readers.
    /// </summary>
    public abstract class ReadersFolder : IDisposable
    {
        protected readonly string m_root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected ReadersFolder()
        {
            Directory.CreateDirectory(m_root);
            Environment.SetEnvironmentVariable("DPURUNET_READERS", m_root);
        }

        public void Dispose()
        {
            Directory.Delete(m_root, true);
        }

        /// <summary>
        /// Lays a 64x64 print of 8x8 blocks, each black or white by the seed but the flipped one, on a reader; returns its pixels.
        /// </summary>
        protected byte[] Lay(string reader, string file, int seed, int flipped = -1)
        {
            string folder = Path.Combine(m_root, reader);
            Directory.CreateDirectory(folder);
            Random random = new Random(seed);
            byte[] raw = new byte[64 * 64];
            using (Bitmap print = new Bitmap(64, 64))
            {
                for (int block = 0; block < 64; block++)
                {
                    int shade = (random.Next(2) ^ (block == flipped ? 1 : 0)) * 255;
                    for (int i = 0; i < 64; i++)
                    {
                        int x = block % 8 * 8 + i % 8, y = block / 8 * 8 + i / 8;
                        print.SetPixel(x, y, Color.FromArgb(shade, shade, shade));
                        raw[y * 64 + x] = (byte)shade;
                    }
                }

                print.Save(Path.Combine(folder, file), ImageFormat.Png);
            }

            return raw;
        }

        /// <summary>
        /// Finds a listed reader by name and opens it.
        /// </summary>
        protected static XReader Opened(string reader)
        {
            XReader found = new XReaderCollection().GetReaders().Cast<XReader>().Single(listed => listed.Name == reader);
            Assert.Equal("DP_SUCCESS", found.Open("CP_COOPERATIVE"));
            return found;
        }

        /// <summary>
        /// Captures through the control and waits for its OnCaptured, the last of its two events.
        /// </summary>
        protected static XCaptureResult Capture(XReader reader, string format = "ANSI_381_2004", int timeout = 5000)
        {
            XCaptureResult result = null;
            using (ManualResetEvent captured = new ManualResetEvent(false))
            {
                FingerprintCaptured handler = (source, capture) => { result = capture; captured.Set(); };
                reader.OnCaptured += handler;
                reader.Capture(format, 0, timeout, -1);
                Assert.True(captured.WaitOne(10000));
                reader.OnCaptured -= handler;
            }

            // The capture thread ends just after its last event; a capture before that is answered busy.
            Thread.Sleep(50);
            return result;
        }
    }
}
