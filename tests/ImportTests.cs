/*
 * Checks the importer on captured data. It converts feature sets between ANSI 378 and ISO 19794-2
 * and re-reads image records as they are or at another resolution and turn. Every refusal arrives
 * as a result code, and the code names which check failed.
 */
using System;
using System.Collections;
using System.Linq;
using DPXUru;
using Xunit;

namespace DPXUru.Tests
{
    public class ImportTests : ReadersFolder
    {
        private readonly XImporter m_importer = new XImporter();

        [Fact]
        public void ConvertsAFeatureSetBetweenAnsiAndIso()
        {
            Lay("a", "1.png", 1);
            XFmd ansi = new XFeatureExtraction().CreateFmdFromFid(Capture(Opened("a")).Fid, "ANSI_378_2004").Fmd;

            XFmdResult iso = m_importer.ImportFmd(ansi.Bytes, "ANSI_378_2004", "ISO_19794_2_2005");
            XFmd back = m_importer.ImportFmd(iso.Fmd.Bytes, "ISO_19794_2_2005", "ANSI_378_2004").Fmd;

            Assert.Equal("DP_SUCCESS", iso.ResultCode);
            // Here the ISO record is two bytes shorter than the ANSI one while its view bytes stay
            // identical, so only the record header differs.
            Assert.Equal(ansi.Bytes.Count - 2, iso.Fmd.Bytes.Count);
            Assert.Equal(((XFmd.XFmv)ansi.Fmvs[0]).Bytes, ((XFmd.XFmv)iso.Fmd.Fmvs[0]).Bytes);
            Assert.Equal("0", new XComparison().Compare(ansi, 0, iso.Fmd, 0).Score);
            // The round trip back to ANSI matches from the fifteenth byte on; the first 14 bytes
            // are not compared.
            Assert.Equal(ansi.Bytes.ToArray().Skip(14), back.Bytes.ToArray().Skip(14));
        }

        [Fact]
        public void RefusesAnUnknownFormatOrBytesThatAreNoRecord()
        {
            Lay("a", "1.png", 1);
            XFid fid = Capture(Opened("a")).Fid;

            // An unknown target format is refused with DP_INVALID_PARAMETER even though the bytes
            // are no feature set, so the format check comes first.
            Assert.Equal("DP_INVALID_PARAMETER", m_importer.ImportFmd(fid.Bytes, "ANSI_378_2004", "PNG").ResultCode);
            Assert.Equal("DP_INVALID_PARAMETER", m_importer.ImportFid(fid.Bytes, "PNG").ResultCode);
            Assert.Equal("DP_INVALID_PARAMETER", m_importer.ImportDpFid(fid.Bytes, "PNG", 500, 0).ResultCode);
            // A valid format with image bytes yields DP_INVALID_FMD instead.
            Assert.Equal("DP_INVALID_FMD", m_importer.ImportFmd(fid.Bytes, "ANSI_378_2004", "ANSI_378_2004").ResultCode);
            // The captured record does not parse as ISO 19794-4.
            Assert.Equal("DP_INVALID_FID", m_importer.ImportFid(fid.Bytes, "ISO_19794_4_2005").ResultCode);
            ArrayList cut = fid.Bytes;
            // Dropping the last byte leaves a record too short to import.
            cut.RemoveAt(cut.Count - 1);
            Assert.Equal("DP_INVALID_FID", m_importer.ImportDpFid(cut, "ANSI_381_2004", 500, 0).ResultCode);
        }

        [Fact]
        public void ImportsAnImageAsCapturedOrAtAnotherResolutionTurned()
        {
            byte[] print = Lay("a", "1.png", 1);
            XFid fid = Capture(Opened("a"), "ISO_19794_4_2005").Fid;

            XFidResult imported = m_importer.ImportFid(fid.Bytes, "ISO_19794_4_2005");
            // With 1000 and 1, the resolution fields become 1000 and the pixels come back in
            // reverse order. For a row-major image, that order is a half turn.
            XFid turned = m_importer.ImportDpFid(fid.Bytes, "ISO_19794_4_2005", 1000, 1).Fid;

            Assert.Equal("DP_SUCCESS", imported.ResultCode);
            Assert.Equal(fid.Bytes, imported.Fid.Bytes);
            Assert.Equal(new[] { 1000, 1000 }, new[] { turned.Resolution, turned.ScanResolution });
            Assert.Equal(print.Reverse(), ((XFid.XFiv)turned.Fivs[0]).Fiv.RawImage);
            // With 500 and 0, the record keeps the capture's own resolution.
            Assert.Equal(500, m_importer.ImportDpFid(fid.Bytes, "ISO_19794_4_2005", 500, 0).Fid.Resolution);
        }
    }
}
