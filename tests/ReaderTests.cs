/*
 * Exercises the reader control on folder-backed readers: each folder under m_root lists as a
 * reader named after it, and prints laid there are taken one per capture. The tests check listing
 * and disposal, status, both capture events and bad arguments. They also cover busy and cancel,
 * timeouts, streaming, reset, binding, the captured record's fields and drawing, XML round trips
 * and the IObjectSafety answer. Results arrive as string codes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using DPXUru;
using Xunit;

namespace DPXUru.Tests
{
    public class ReaderTests : ReadersFolder
    {
        [Fact]
        public void ListsOneReaderForEachFolderAndDisposesThem()
        {
            Lay("b", "1.png", 1);
            // An empty folder still lists as a reader, and names come back sorted: "a" precedes
            // "b" although "b" was made first.
            Directory.CreateDirectory(Path.Combine(m_root, "a"));
            XReaderCollection collection = new XReaderCollection();
            ArrayList readers = collection.GetReaders();

            Assert.Equal(new[] { "a", "b" }, readers.Cast<XReader>().Select(reader => reader.Name));
            collection.Dispose();
            // Disposing the collection also disposes the readers it handed out, so a later Open
            // fails.
            Assert.Equal("DP_DEVICE_FAILURE", ((XReader)readers[0]).Open("CP_COOPERATIVE"));
        }

        [Fact]
        public void DescribesTheReaderAndItsStatus()
        {
            Lay("a", "1.png", 1);
            XReader reader = new XReaderCollection().GetReaders().Cast<XReader>().Single();

            // Before Open, GetStatus reports a device failure rather than a status.
            Assert.Equal("DP_DEVICE_FAILURE", reader.GetStatus());
            Assert.Equal("a", reader.SerialNumber);
            Assert.True(reader.CanCapture && reader.CanStream && reader.HasCalibration);
            Assert.Equal(new ArrayList { 500 }, reader.Resolutions);
            // FingerDetected is 1 while a laid print waits and 0 once the only print has been
            // captured.
            Assert.Equal(1, reader.FingerDetected);
            // An unrecognised priority string still opens the reader.
            Assert.Equal("DP_SUCCESS", reader.Open("no such priority"));
            Assert.Equal("DP_STATUS_READY", reader.GetStatus());
            Capture(reader);
            Assert.Equal(0, reader.FingerDetected);
        }

        [Fact]
        public void CapturesTheLaidPrintThroughBothEvents()
        {
            byte[] print = Lay("a", "1.png", 1);
            XReader reader = Opened("a");
            XCaptureResult on_Captured = null;
            reader.On_Captured += (source, result) => on_Captured = result;

            XCaptureResult captured = Capture(reader, "ISO_19794_4_2005");

            // On_Captured receives the same record the helper returns.
            Assert.Equal(captured.Fid.Bytes, on_Captured.Fid.Bytes);
            Assert.Equal("DP_SUCCESS", captured.ResultCode);
            Assert.Equal("GOOD", captured.Quality);
            XFid.XFiv view = (XFid.XFiv)captured.Fid.Fivs[0];
            // The laid bytes come back unchanged as the raw image.
            Assert.Equal(print, view.Fiv.RawImage);
        }

        [Fact]
        public void RefusesABadFormatOrProcessing()
        {
            Directory.CreateDirectory(Path.Combine(m_root, "a"));
            XReader reader = Opened("a");
            string onCaptured = null, on_Captured = null;
            reader.OnCaptured += (source, result) => onCaptured = result.ResultCode;
            reader.On_Captured += (source, result) => on_Captured = result.ResultCode;

            // Capture returns nothing, so a bad format is reported only through the events, and
            // both event names receive the same code.
            reader.Capture("PNG", 0, 100, -1);
            Assert.Equal("DP_INVALID_PARAMETER", onCaptured);
            Assert.Equal("DP_INVALID_PARAMETER", on_Captured);
            // Clearing the field shows that the bad processing value raises a fresh report.
            onCaptured = null;
            reader.Capture("ANSI_381_2004", 7, 100, -1);
            Assert.Equal("DP_INVALID_PARAMETER", onCaptured);
        }

        [Fact]
        public void AnswersBusyWhileACaptureWaitsAndCancelsIt()
        {
            Directory.CreateDirectory(Path.Combine(m_root, "a"));
            XReader reader = Opened("a");
            XCaptureResult waiting = null, busy = null;
            using (ManualResetEvent ended = new ManualResetEvent(false))
            {
                reader.On_Captured += (source, result) =>
                {
                    if (result.ResultCode == "DP_DEVICE_BUSY")
                    {
                        busy = result;
                    }
                    else
                    {
                        waiting = result;
                        ended.Set();
                    }
                };
                // A timeout of -1 on an empty folder keeps the capture waiting; the sleep lets it
                // start so the status reads busy.
                reader.Capture("ANSI_381_2004", 0, -1, -1);
                Thread.Sleep(200);
                Assert.Equal("DP_STATUS_BUSY", reader.Status);
                reader.Capture("ANSI_381_2004", 0, -1, -1);
                // The busy report is asserted right after the second call, so it has been
                // delivered by the time Capture returns.
                Assert.NotNull(busy);
                Assert.Equal("DP_SUCCESS", reader.CancelCapture());
                // Cancelling ends the waiting capture, and its result arrives with quality
                // CANCELED. The wait is bounded so the test cannot hang.
                Assert.True(ended.WaitOne(5000));
            }

            Assert.Equal("CANCELED", waiting.Quality);
        }

        [Fact]
        public void TimesOutOnAnEmptyReader()
        {
            Directory.CreateDirectory(Path.Combine(m_root, "a"));
            // An empty folder yields TIMED_OUT once the timeout of 100 runs out.
            Assert.Equal("TIMED_OUT", Capture(Opened("a"), timeout: 100).Quality);
        }

        [Fact]
        public void StreamsTheNextPrintWithoutTakingIt()
        {
            byte[] print = Lay("a", "1.png", 1);
            XReader reader = Opened("a");

            // GetStreamImage fails with DP_FAILURE outside StartStreaming and StopStreaming.
            Assert.Equal("DP_FAILURE", reader.GetStreamImage("ANSI_381_2004", 0, -1).ResultCode);
            Assert.Equal("DP_SUCCESS", reader.StartStreaming());
            // While streaming, 1000 as the last argument is refused and -1 is accepted.
            Assert.Equal("DP_INVALID_PARAMETER", reader.GetStreamImage("ANSI_381_2004", 0, 1000).ResultCode);
            XCaptureResult streamed = reader.GetStreamImage("ANSI_381_2004", 0, -1);
            Assert.Equal(print, ((XFid.XFiv)streamed.Fid.Fivs[0]).Fiv.RawImage);
            // Streaming shows the next print without taking it, so FingerDetected stays 1.
            Assert.Equal(1, reader.FingerDetected);
            Assert.Equal("DP_SUCCESS", reader.StopStreaming());
            Assert.Equal("DP_FAILURE", reader.GetStreamImage("ANSI_381_2004", 0, -1).ResultCode);
        }

        [Fact]
        public void ResetTakesAgainFromTheFirstPrintAndDisposeCloses()
        {
            byte[] first = Lay("a", "1.png", 1);
            Lay("a", "2.png", 2);
            XReader reader = Opened("a");

            Assert.Equal("DP_SUCCESS", reader.Calibrate());
            Capture(reader);
            Capture(reader);
            // Both prints are taken, so a timeout of 0 returns TIMED_OUT at once.
            Assert.Equal("TIMED_OUT", Capture(reader, timeout: 0).Quality);
            Assert.Equal("DP_SUCCESS", reader.Reset());
            // Reset rewinds the reader so the next capture returns the first laid print again.
            Assert.Equal(first, ((XFid.XFiv)Capture(reader).Fid.Fivs[0]).Fiv.RawImage);
            reader.Dispose();
            // After Dispose, calls that need the device fail with DP_DEVICE_FAILURE.
            Assert.Equal("DP_DEVICE_FAILURE", reader.Calibrate());
        }

        [Fact]
        public void BindsAControlToAListedReader()
        {
            Lay("a", "1.png", 1);
            XReader listed = Opened("a");
            XReader control = new XReader(), vb6Control = new XReader();
            string on_Captured = null, onCaptured = null;
            control.On_Captured += (source, result) => on_Captured = result.Quality;
            vb6Control.OnCaptured += (source, result) => onCaptured = result.Quality;

            // The ReaderX setter and ReaderX_VB6 both make the control share listed.Reader. A
            // capture on the listed reader therefore raises On_Captured on one bound control and
            // OnCaptured on the other.
            control.ReaderX = listed;
            vb6Control.ReaderX_VB6(listed);
            Capture(listed);

            Assert.Same(listed.Reader, control.Reader);
            Assert.Same(listed.Reader, vb6Control.Reader);
            Assert.Equal("GOOD", on_Captured);
            Assert.Equal("GOOD", onCaptured);
        }

        [Fact]
        public void ReadsTheCaptureAndDrawsItsView()
        {
            Lay("a", "1.png", 1);
            XCaptureResult captured = Capture(Opened("a"));
            XFid fid = captured.Fid;
            XFid.XFiv view = (XFid.XFiv)fid.Fivs[0];

            Assert.True(int.Parse(captured.Score) > 0);
            // These are the record fields of a default capture of a 64x64 print.
            Assert.Equal(new object[] { 500, 500, 1, 8, 0, 0xFFF0001, "010" }, new object[] { fid.Resolution, fid.ScanResolution, fid.FingerCount, fid.Bpp, fid.Compression, fid.CbeffId, fid.Version });
            Assert.Equal(new[] { 64, 64, 8, 1 }, new[] { view.Width, view.Height, view.Depth, view.ViewNumber });
            // Bitmap returns base64 image text, and a scale of 0.5 halves each side from 64 to 32.
            using (Bitmap full = Decode(view.Bitmap()), half = Decode(view.Bitmap(0.5)))
            {
                Assert.Equal(new Size(64, 64), full.Size);
                Assert.Equal(new Size(32, 32), half.Size);
                // The first pixel's red channel equals the first raw byte.
                Assert.Equal(view.Fiv.RawImage[0], full.GetPixel(0, 0).R);
            }
        }

        [Fact]
        public void SavesAndLoadsTheImageAsXml()
        {
            Lay("a", "1.png", 1);
            XFid fid = Capture(Opened("a")).Fid;

            XFid loaded = new XFid().DeserializeXml(fid.SerializeXml());

            Assert.Equal(fid.Bytes, loaded.Bytes);
            Assert.Equal(fid.Format, loaded.Format);
        }

        [Fact]
        public void TellsAScriptHostItIsSafe()
        {
            Guid any = Guid.Empty;
            // XReader implements IObjectSafety itself, so a host can query the control directly as
            // well as the standalone ObjectSafety. Both must answer alike.
            foreach (IObjectSafety safety in new IObjectSafety[] { new ObjectSafety(), new XReader() })
            {
                int supported, enabled;
                Assert.Equal(0, safety.GetInterfaceSafetyOptions(ref any, out supported, out enabled));
                Assert.Equal(3, enabled);
            }
        }

        /// <summary>
        /// Turns the base64 text that Bitmap returns into an image so its size and pixels can be
        /// checked.
        /// </summary>
        private static Bitmap Decode(string base64)
        {
            return new Bitmap(new MemoryStream(Convert.FromBase64String(base64)));
        }
    }
}
