/*
 * Drives the library end to end on the first listed reader. A new control is bound to that reader
 * and opened, and each capture is made synchronous by waiting on an event that the capture
 * callback sets. Captures repeat while FingerDetected reads 1. Every print becomes an ANSI 378
 * feature set. All but the last feed both enrollment and comparison, and the last serves as the
 * probe for identification and for scoring against the enrolled template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DPXUru.Example
{
    /// <summary>
    /// Plays a COM host's part: lists the readers, captures every waiting print from the first,
    /// enrolls one from the first prints, and identifies the last among the others.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            ArrayList readers = new XReaderCollection().GetReaders();
            foreach (XReader listed in readers)
            {
                Console.WriteLine("Reader: " + listed.Name);
            }

            // An empty list ends the run with exit code 1 before any control is made.
            if (readers.Count == 0)
            {
                Console.WriteLine("No reader is attached.");
                return 1;
            }

            XReader control = new XReader();
            // Binding gives the new control the listed reader's device, so Open and Capture on the
            // control act on that reader.
            control.ReaderX = (XReader)readers[0];
            XCaptureResult last = null;
            AutoResetEvent captured = new AutoResetEvent(false);
            // The handler stores the result before it sets the event, so the loop reads last only
            // after WaitOne returns. AutoResetEvent clears itself after one wait, so each capture
            // needs its own Set.
            control.On_Captured += (reader, result) => { last = result; captured.Set(); };
            Console.WriteLine("Open: " + control.Open("CP_COOPERATIVE"));

            List<XFmd> fmds = new List<XFmd>();
            XFeatureExtraction extraction = new XFeatureExtraction();
            while (control.FingerDetected == 1)
            {
                // The timeout here is 5000; the tests pass -1 to wait until the capture is
                // cancelled.
                control.Capture("ANSI_381_2004", 0, 5000, -1);
                captured.WaitOne();
                if (last.ResultCode == "DP_DEVICE_BUSY")
                {
                    // The thread of the last capture has not ended yet.
                    Thread.Sleep(10);
                    // Continuing re-checks FingerDetected and captures again, so the waiting print
                    // is not skipped.
                    continue;
                }

                Console.WriteLine("Captured: " + last.Quality);
                fmds.Add(extraction.CreateFmdFromFid(last.Fid, "ANSI_378_2004").Fmd);
            }

            // At least two prints are needed because the last is held out as the probe and the
            // rest are enrolled.
            if (fmds.Count < 2)
            {
                Console.WriteLine("Lay two prints at least.");
                return 1;
            }

            XEnrollment enrollment = new XEnrollment();
            XComparison comparison = new XComparison();
            XFmd lastFmd = fmds[fmds.Count - 1];
            foreach (XFmd fmd in fmds.Take(fmds.Count - 1))
            {
                enrollment.LoadFmd(fmd);
                comparison.LoadFmd(fmd);
            }

            XFmdResult enrolled = enrollment.CreateEnrollmentFmd("ANSI_378_2004");
            Console.WriteLine("Enrolled: " + enrolled.ResultCode);
            // Arguments are view 0 of the probe, a score threshold of int.MaxValue / 10 and at
            // most 10 results. Lower scores mean closer prints, and each index reads as
            // "set-view".
            XIdentifyResult identified = comparison.Identify(lastFmd, 0, int.MaxValue / 10, 10);
            Console.WriteLine("Identified the last print as: " + string.Join(" ", identified.Indexes.ToArray()));
            Console.WriteLine("Score against the enrolled print: " + comparison.Compare(lastFmd, 0, enrolled.Fmd, 0).Score);
            // The control is disposed only on the success path.
            control.Dispose();
            return 0;
        }
    }
}
