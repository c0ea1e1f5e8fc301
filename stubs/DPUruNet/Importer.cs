// Stand-in for the fingerprint reader SDK's .NET assembly, which no package registry serves.

using System;
using System.Collections.Generic;
using System.Linq;

namespace DPUruNet
{
    /// <summary>
    /// Reads records from their bytes.
    /// </summary>
    public static class Importer
    {
        /// <summary>
        /// Reads a feature set of one format and writes it in another, its views unchanged.
        /// </summary>
        public static DataResult<Fmd> ImportFmd(byte[] bytes, Constants.Formats.Fmd formatIn, Constants.Formats.Fmd formatOut)
        {
            Fmd fmd;
            try
            {
                fmd = new Fmd(bytes, formatIn);
            }
            catch (FormatException)
            {
                return new DataResult<Fmd>(Constants.ResultCode.DP_INVALID_FMD, null);
            }

            return new DataResult<Fmd>(Constants.ResultCode.DP_SUCCESS, Fmd.Create(formatOut, fmd.CbeffId,
                fmd.Equipment, fmd.Width, fmd.Height, fmd.Resolution, fmd.Views.Select(view => view.Bytes).ToList()));
        }

        /// <summary>
        /// Reads an image record of the given format.
        /// </summary>
        public static DataResult<Fid> ImportFid(byte[] bytes, Constants.Formats.Fid format)
        {
            try
            {
                return new DataResult<Fid>(Constants.ResultCode.DP_SUCCESS, new Fid(bytes, format));
            }
            catch (FormatException)
            {
                return new DataResult<Fid>(Constants.ResultCode.DP_INVALID_FID, null);
            }
        }

        /// <summary>
        /// Reads an image record captured at the given resolution and, with <paramref name="rotate"/>, turns its views upside down.
        /// </summary>
        public static DataResult<Fid> ImportDpFid(byte[] bytes, Constants.Formats.Fid format, int resolution, bool rotate)
        {
            DataResult<Fid> read = ImportFid(bytes, format);
            if (read.Data == null)
            {
                return read;
            }

            List<byte[]> views = new List<byte[]>();
            foreach (Fid.Fiv fiv in read.Data.Views)
            {
                byte[] raw = fiv.RawImage;
                if (rotate)
                {
                    Array.Reverse(raw);
                }

                views.Add(Fid.Fiv.Create(raw, fiv.Width, fiv.Height, fiv.FingerPosition, fiv.ViewCount, fiv.ViewNumber, fiv.ImpressionType));
            }

            return new DataResult<Fid>(Constants.ResultCode.DP_SUCCESS, Fid.Create(format, read.Data.CbeffId, read.Data.CaptureDeviceId, resolution, views));
        }
    }
}
