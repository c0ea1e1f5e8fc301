// Stand-in for the fingerprint reader SDK's .NET assembly, which no package registry serves.
// Its matcher is plain: it scores how many of two views' points the two do not share.

using System.Collections.Generic;
using System.Linq;

namespace DPUruNet
{
    /// <summary>
    /// Compares and identifies feature sets.
    /// </summary>
    public static class Comparison
    {
        /// <summary>
        /// Compares a view of one feature set with a view of another.
        /// </summary>
        /// <returns>The dissimilarity: 0 for the same points, int.MaxValue for none shared.</returns>
        public static CompareResult Compare(Fmd fmd1, int view1, Fmd fmd2, int view2)
        {
            if (!Has(fmd1, view1) || !Has(fmd2, view2))
            {
                return new CompareResult(Constants.ResultCode.DP_INVALID_PARAMETER, int.MaxValue);
            }

            return new CompareResult(Constants.ResultCode.DP_SUCCESS, Score(fmd1.Views[view1], fmd2.Views[view2]));
        }

        /// <summary>
        /// Finds the views of the feature sets that score below the threshold against a view, best first, at most <paramref name="max"/>.
        /// </summary>
        public static IdentifyResult Identify(Fmd fmd, int view, IEnumerable<Fmd> fmds, int threshold, int max)
        {
            if (!Has(fmd, view) || fmds == null)
            {
                return new IdentifyResult(Constants.ResultCode.DP_INVALID_PARAMETER, null);
            }

            List<int[]> found = new List<int[]>();
            int index = 0;
            foreach (Fmd candidate in fmds)
            {
                for (int i = 0; i < candidate.Views.Count; i++)
                {
                    int score = Score(fmd.Views[view], candidate.Views[i]);
                    if (score < threshold)
                    {
                        found.Add(new int[] { index, i, score });
                    }
                }

                index++;
            }

            return new IdentifyResult(Constants.ResultCode.DP_SUCCESS, found.OrderBy(f => f[2]).Take(max).Select(f => new int[] { f[0], f[1] }).ToArray());
        }

        private static bool Has(Fmd fmd, int view)
        {
            return fmd != null && view >= 0 && view < fmd.Views.Count;
        }

        private static int Score(Fmd.Fmv view1, Fmd.Fmv view2)
        {
            HashSet<int> all = new HashSet<int>(view1.Points);
            List<int> points2 = view2.Points;
            int shared = points2.Count(all.Contains);
            all.UnionWith(points2);
            return all.Count == 0 ? int.MaxValue : (int)(int.MaxValue * (1 - (double)shared / all.Count));
        }
    }
}
