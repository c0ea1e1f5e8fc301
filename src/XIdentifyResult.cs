/*
 * Wrapper class for DPUruNet.IdentifyResult class
 */

using System;
using System.Runtime.InteropServices;

namespace DPXUru
{
    /// <summary>
    /// Converts a DPUruNet.IdentifyResult for COM callers by turning each match index pair into a
    /// "first-second" string once, at construction. A null result leaves both fields null, and a
    /// result with null Indexes gives an empty list.
    /// </summary>
    [Guid("DF4A86AB-7576-4E1E-A4A5-AAF00E351F0A")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class XIdentifyResult : ObjectSafety
    {
        private DPUruNet.IdentifyResult m_identifyResult;
        private System.Collections.ArrayList m_indexes;

        public XIdentifyResult(DPUruNet.IdentifyResult identifyResult)
        {
            if (identifyResult != null)
            {
                m_identifyResult = identifyResult;
                m_indexes = new System.Collections.ArrayList();

                if (identifyResult.Indexes != null)
                {
                    foreach (int[] indexes in identifyResult.Indexes)
                    {
                        // Only the first two entries of each pair are used, so the pair {2, 0}
                        // becomes "2-0".
                        m_indexes.Add(String.Format("{0}-{1}", indexes[0].ToString(), indexes[1].ToString()));
                    }
                }
            }
        }

        public System.Collections.ArrayList Indexes
        {
            get { return m_indexes; }
        }

        public string ResultCode
        {
            get { return m_identifyResult.ResultCode.ToString(); }
        }
    }
}
