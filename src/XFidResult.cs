/*
 * Wrapper class for DPUruNet DataResult<Fid>
 */

using System;
using System.Runtime.InteropServices;

namespace DPXUru
{
    /// <summary>
    /// Pairs a DPUruNet FID data result with COM-friendly accessors: ResultCode is the enum
    /// member's name, and Fid builds a new XFid on every read, which has no views when the data is
    /// null.
    /// </summary>
    [Guid("1CCD0953-6FEB-46E8-A4D7-FB583D2A1DA2")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class XFidResult : ObjectSafety
    {
        private DPUruNet.DataResult<DPUruNet.Fid> m_fidResult;

        public XFidResult(DPUruNet.DataResult<DPUruNet.Fid> fidResult)
        {
            m_fidResult = fidResult;
        }

        public XFid Fid
        {
            get { return new XFid(m_fidResult.Data); }
        }

        public string ResultCode
        {
            get { return m_fidResult.ResultCode.ToString(); }
        }
    }
}
