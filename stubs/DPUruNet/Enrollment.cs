// Stand-in for the fingerprint reader SDK's .NET assembly, which no package registry serves.

using System.Collections.Generic;
using System.Linq;

namespace DPUruNet
{
    /// <summary>
    /// Makes one feature set from several of the same finger.
    /// </summary>
    public static class Enrollment
    {
        /// <summary>
        /// Makes one view of the points found in more than half of the views of the feature sets.
        /// </summary>
        public static DataResult<Fmd> CreateEnrollmentFmd(Constants.Formats.Fmd format, IEnumerable<Fmd> fmds)
        {
            List<Fmd.Fmv> views = fmds.SelectMany(fmd => fmd.Views).ToList();
            if (views.Count == 0)
            {
                return new DataResult<Fmd>(Constants.ResultCode.DP_INVALID_PARAMETER, null);
            }

            List<int> points = views.SelectMany(view => view.Points).GroupBy(point => point)
                .Where(group => group.Count() * 2 > views.Count).Select(group => group.Key).ToList();
            Fmd first = fmds.First(fmd => fmd.Views.Count > 0);
            byte[] enrolled = Fmd.Fmv.Create(views[0].FingerPosition, 0, FeatureExtraction.Quality(points.Count, first.Width, first.Height), points);
            return new DataResult<Fmd>(Constants.ResultCode.DP_SUCCESS, Fmd.Create(format, first.CbeffId,
                first.Equipment, first.Width, first.Height, first.Resolution, new List<byte[]> { enrolled }));
        }
    }
}
