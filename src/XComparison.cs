/*
 * Keeps an in-memory gallery of FMDs and runs one-to-one and one-to-many matching through
 * DPUruNet.Comparison. Callers fill the gallery with LoadFmdsXml or LoadFmd and then call
 * Identify, which searches it. Compare uses only its two arguments, and ClearFmds empties the
 * gallery between runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DPXUru
{
    [Guid("C864A916-E288-439B-8054-C695C9677D84")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class XComparison : ObjectSafety
    {
        private List<DPUruNet.Fmd> m_fmdsList;

        public XComparison() 
        {
            m_fmdsList = new List<DPUruNet.Fmd>();
        }

        public void LoadFmdsXml(string fmds)
        {
            // Splitting on the closing tag removes it from each piece, so the loop appends it
            // again before deserializing; "<Fmd>a</Fmd><Fmd>b</Fmd>" yields two pieces and two
            // list entries.
            string[] spltFmds = fmds.Split(new string[] { "</Fmd>" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string fmd in spltFmds)
            {
                m_fmdsList.Add(DPUruNet.Fmd.DeserializeXml(string.Format("{0}</Fmd>", fmd)));
            }
        }

        public void LoadFmd(XFmd fmd)
        {
            m_fmdsList.Add(fmd.Fmd);
        }

        public void ClearFmds()
        {
            m_fmdsList.Clear();
        }

        public XCompareResult Compare(XFmd fmd1, int index1, XFmd fmd2, int index2)
        {
            return new XCompareResult(DPUruNet.Comparison.Compare(fmd1.Fmd, index1, fmd2.Fmd, index2));
        }

        public XIdentifyResult Identify(XFmd fmd, int index, int thresholdScore, int maxResult)
        {
            return new XIdentifyResult(DPUruNet.Comparison.Identify(fmd.Fmd, index, m_fmdsList, thresholdScore, maxResult));
        }
    }
}
