/*
 * Checks extraction, comparison and enrollment on prints laid in reader folder "a" and captured in
 * turn through the opened reader. Each test lays seeded prints, captures them in the order they
 * were laid and extracts feature sets. It then asserts on scores, which come back as strings: "0"
 * for the same print and a value above int.MaxValue / 2 for a different one.
 */
using System;
using System.Collections;
using System.Linq;
using DPXUru;
using Xunit;

namespace DPXUru.Tests
{
    public class FeatureTests : ReadersFolder
    {
        /// <summary>
        /// xUnit builds a new test class instance for each test, so no test shares this extractor
        /// with another.
        /// </summary>
        private readonly XFeatureExtraction m_extraction = new XFeatureExtraction();

        /// <summary>
        /// Lays prints of the given seeds, captures each and extracts its feature set.
        /// </summary>
        private XFmd[] Extract(params int[] seeds)
        {
            // Files are named by position, so captures follow the order of the seeds: Extract(1,
            // 1, 2) yields two sets of one print and one of another.
            for (int i = 0; i < seeds.Length; i++)
            {
                Lay("a", i + ".png", seeds[i]);
            }

            return Extract(seeds.Length);
        }

        private XFmd[] Extract(int count)
        {
            XReader reader = Opened("a");
            // Each Capture takes the next waiting print, so count must not exceed the prints laid.
            return Enumerable.Range(0, count).Select(i => m_extraction.CreateFmdFromFid(Capture(reader).Fid, "ANSI_378_2004").Fmd).ToArray();
        }

        private static string Score(XFmd fmd1, XFmd fmd2)
        {
            // Both sides use view 0, the only view an extracted set has in these tests.
            return new XComparison().Compare(fmd1, 0, fmd2, 0).Score;
        }

        [Fact]
        public void ExtractsTheSameFeaturesFromTheImageAndItsPixels()
        {
            Lay("a", "1.png", 1);
            XFid fid = Capture(Opened("a")).Fid;

            XFmdResult fromFid = m_extraction.CreateFmdFromFid(fid, "ISO_19794_2_2005");
            XFmdResult fromRaw = m_extraction.CreateFmdFromRaw(fid, "ANSI_378_2004");

            Assert.Equal("DP_SUCCESS", fromFid.ResultCode);
            Assert.Equal("DP_SUCCESS", fromRaw.ResultCode);
            // Extracting from the image record and from its raw pixels, into different formats,
            // must score "0" against each other.
            Assert.Equal("0", Score(fromFid.Fmd, fromRaw.Fmd));
            // WSQ is not a feature-set format, so both extraction paths refuse it.
            Assert.Equal("DP_INVALID_PARAMETER", m_extraction.CreateFmdFromFid(fid, "WSQ").ResultCode);
            Assert.Equal("DP_INVALID_PARAMETER", m_extraction.CreateFmdFromRaw(fid, "WSQ").ResultCode);
        }

        [Fact]
        public void ReadsTheFeatureSetAndItsViewsAndSavesThemAsXml()
        {
            byte[] print = Lay("a", "1.png", 1);
            XFmd fmd = m_extraction.CreateFmdFromFid(Capture(Opened("a")).Fid, "ANSI_378_2004").Fmd;
            // Samples the top-left pixel of each 8x8 block of the 64x64 image and counts the zero
            // ones. The block's row times 512 (8 rows of 64) plus its column times 8 gives that
            // pixel: block 9 maps to 512 + 8 = 520.
            int darkBlocks = Enumerable.Range(0, 64).Count(block => print[block / 8 * 512 + block % 8 * 8] == 0);

            Assert.Equal(new[] { 64, 64, 1 }, new[] { fmd.Width, fmd.Height, fmd.ViewCount });
            // Fmvs is non-generic, and Single also proves there is exactly one view.
            XFmd.XFmv view = (XFmd.XFmv)fmd.Fmvs.Cast<object>().Single();
            Assert.Equal(darkBlocks, view.MinutiaeCount);
            // Quality is that count as a percentage of 64 blocks: 16 dark blocks give 25.
            Assert.Equal(100 * darkBlocks / 64, view.Quality);
            XFmd loaded = new XFmd().DeserializeXml(fmd.SerializeXml());
            Assert.Equal(fmd.Bytes, loaded.Bytes);
            Assert.Equal(fmd.Format, loaded.Format);
        }

        [Fact]
        public void ScoresTheSamePrintZeroAndAnotherHigh()
        {
            XFmd[] fmds = Extract(1, 1, 2);

            Assert.Equal("0", Score(fmds[0], fmds[1]));
            // A different seed scores high, not merely non-zero.
            Assert.True(int.Parse(Score(fmds[0], fmds[2])) > int.MaxValue / 2);
            // View 1 does not exist in a single-view set.
            XCompareResult outOfRange = new XComparison().Compare(fmds[0], 1, fmds[1], 0);
            Assert.Equal("DP_INVALID_PARAMETER", outOfRange.ResultCode);
        }

        [Fact]
        public void IdentifiesBelowTheThresholdBestFirstAtMostMaxResult()
        {
            Lay("a", "0.png", 1);
            Lay("a", "1.png", 2);
            Lay("a", "2.png", 1, 0);
            XFmd[] fmds = Extract(3);
            XComparison comparison = new XComparison();
            comparison.LoadFmd(fmds[1]);
            // Two sets in one concatenated XML string load as two entries. Index 0 is fmds[1],
            // index 1 is fmds[2] and index 2 is the probe itself.
            comparison.LoadFmdsXml(fmds[2].SerializeXml() + fmds[0].SerializeXml());

            // The probe matches itself at score 0 and leads the list. The seed-2 print at index 0
            // scores above the threshold and is left out.
            Assert.Equal(new ArrayList { "2-0", "1-0" }, comparison.Identify(fmds[0], 0, int.MaxValue / 2, 5).Indexes);
            // A maximum of 1 keeps only the best match.
            Assert.Equal(new ArrayList { "2-0" }, comparison.Identify(fmds[0], 0, int.MaxValue / 2, 1).Indexes);
            Assert.Equal("DP_INVALID_PARAMETER", comparison.Identify(fmds[0], 1, int.MaxValue, 5).ResultCode);
            comparison.ClearFmds();
            // With nothing loaded, Identify returns an empty list rather than an error code.
            Assert.Empty(comparison.Identify(fmds[0], 0, int.MaxValue, 5).Indexes);
        }

        [Fact]
        public void EnrollsThePrintFoundInMostFeatureSets()
        {
            XFmd[] fmds = Extract(1, 1, 2);
            XEnrollment enrollment = new XEnrollment();

            // Enrollment with no loaded sets is refused.
            Assert.Equal("DP_INVALID_PARAMETER", enrollment.CreateEnrollmentFmd("ANSI_378_2004").ResultCode);
            enrollment.LoadFmd(fmds[0]);
            enrollment.LoadFmdsXml(fmds[1].SerializeXml() + fmds[2].SerializeXml());
            Assert.Equal("DP_INVALID_PARAMETER", enrollment.CreateEnrollmentFmd("WSQ").ResultCode);
            XFmdResult enrolled = enrollment.CreateEnrollmentFmd("ISO_19794_2_2005");

            Assert.Equal("DP_SUCCESS", enrolled.ResultCode);
            // The template scores "0" against seed 1, the print found in two of the three loaded
            // sets.
            Assert.Equal("0", Score(enrolled.Fmd, fmds[0]));
            enrollment.ClearFmds();
            // After ClearFmds, enrollment is refused again, as it was before anything was loaded.
            Assert.Equal("DP_INVALID_PARAMETER", enrollment.CreateEnrollmentFmd("ANSI_378_2004").ResultCode);
        }
    }
}
