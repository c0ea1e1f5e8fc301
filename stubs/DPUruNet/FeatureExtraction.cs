// Stand-in for the fingerprint reader SDK's .NET assembly, which no package registry serves.
// Its features are plain, not a minutiae extractor: each 8x8-pixel block darker than the
// view's mean is one point, at the block's centre.

using System.Collections.Generic;

namespace DPUruNet
{
    /// <summary>
    /// Makes feature sets from images.
    /// </summary>
    public static class FeatureExtraction
    {
        /// <summary>
        /// Makes a feature set with one view for each view of the image.
        /// </summary>
        public static DataResult<Fmd> CreateFmdFromFid(Fid fid, Constants.Formats.Fmd format)
        {
            List<byte[]> views = new List<byte[]>();
            foreach (Fid.Fiv fiv in fid.Views)
            {
                views.Add(View(fiv.RawImage, fiv.FingerPosition, views.Count, fiv.Width, fiv.Height));
            }

            Fid.Fiv first = fid.Views.Count > 0 ? fid.Views[0] : null;
            return Create(format, fid.CbeffId, fid.CaptureDeviceId, first == null ? 0 : first.Width, first == null ? 0 : first.Height, fid.Resolution, views);
        }

        /// <summary>
        /// Makes a feature set with one view from 8-bit grey pixels, row by row.
        /// </summary>
        public static DataResult<Fmd> CreateFmdFromRaw(byte[] raw, int fingerPosition, int cbeffId, int width, int height, int resolution, Constants.Formats.Fmd format)
        {
            if (raw == null || width < 0 || height < 0 || raw.Length < width * height)
            {
                return new DataResult<Fmd>(Constants.ResultCode.DP_INVALID_PARAMETER, null);
            }

            return Create(format, cbeffId, 0, width, height, resolution, new List<byte[]> { View(raw, fingerPosition, 0, width, height) });
        }

        /// <summary>
        /// Finds the points of an image: the centres of the 8x8 blocks darker than its mean, at most 255, each as x &lt;&lt; 16 | y.
        /// </summary>
        internal static List<int> Points(byte[] raw, int width, int height)
        {
            long sum = 0;
            for (int i = 0; i < width * height; i++)
            {
                sum += raw[i];
            }

            List<int> points = new List<int>();
            for (int top = 0; top + 8 <= height; top += 8)
            {
                for (int left = 0; left + 8 <= width && points.Count < 255; left += 8)
                {
                    long block = 0;
                    for (int y = top; y < top + 8; y++)
                    {
                        for (int x = left; x < left + 8; x++)
                        {
                            block += raw[y * width + x];
                        }
                    }

                    if (block * width * height < sum * 64)
                    {
                        points.Add((left + 4) << 16 | (top + 4));
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// Gives the share, in percent, of an image's blocks that the points fill.
        /// </summary>
        internal static int Quality(int points, int width, int height)
        {
            int blocks = (width / 8) * (height / 8);
            return blocks == 0 ? 0 : 100 * points / blocks;
        }

        private static byte[] View(byte[] raw, int fingerPosition, int viewNumber, int width, int height)
        {
            List<int> points = Points(raw, width, height);
            return Fmd.Fmv.Create(fingerPosition, viewNumber, Quality(points.Count, width, height), points);
        }

        private static DataResult<Fmd> Create(Constants.Formats.Fmd format, int cbeffId, int deviceId, int width, int height, int resolution, IList<byte[]> views)
        {
            // The image's pixels per inch, as the record's pixels per centimetre.
            int perCentimetre = (resolution * 100 + 127) / 254;
            return new DataResult<Fmd>(Constants.ResultCode.DP_SUCCESS, Fmd.Create(format, cbeffId, deviceId & 0x0FFF, width, height, perCentimetre, views));
        }
    }
}
