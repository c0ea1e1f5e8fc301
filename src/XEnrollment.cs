/*
 * Collects pre-enrollment FMDs and merges them into one enrollment FMD through
 * DPUruNet.Enrollment. FMDs come from concatenated XML or from XFmd wrappers. They stay in the
 * list until ClearFmds, so repeated CreateEnrollmentFmd calls use every FMD loaded so far.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DPXUru
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("A1589E23-FE6E-43D8-9EDF-93142671C47A")]
    public class XEnrollment : ObjectSafety
    {
        private List<DPUruNet.Fmd> m_fmds;

        public XEnrollment() 
        {
            m_fmds = new List<DPUruNet.Fmd>();
        }

        public void LoadFmdsXml(string fmds)
        {
            string[] spltFmds = fmds.Split(new string[] { "</Fmd>" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string fmd in spltFmds)
            {
                m_fmds.Add(DPUruNet.Fmd.DeserializeXml(string.Format("{0}</Fmd>", fmd)));
            }
        }

        public void LoadFmd(XFmd fmd)
        {
            m_fmds.Add(fmd.Fmd);
        }

        public void ClearFmds()
        {
            m_fmds.Clear();
        }

        public XFmdResult CreateEnrollmentFmd(string format)
        {
            // The format must be the exact name of a Fmd format enum member, because
            // Enum.IsDefined with a string matches names only, so "1" fails. An unknown name gives
            // DP_INVALID_PARAMETER with no data instead of an exception.
            if (!Enum.IsDefined(typeof(DPUruNet.Constants.Formats.Fmd), format))
            {
                return new XFmdResult(new DPUruNet.DataResult<DPUruNet.Fmd>(DPUruNet.Constants.ResultCode.DP_INVALID_PARAMETER, null));
            }

            return new XFmdResult(DPUruNet.Enrollment.CreateEnrollmentFmd((DPUruNet.Constants.Formats.Fmd)Enum.Parse(typeof(DPUruNet.Constants.Formats.Fmd), format),m_fmds));
        }
    }
}
