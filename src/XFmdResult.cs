/*
 * Wrapper class for DPUruNet DataResult<Fmd>
 */

using System;
using System.Runtime.InteropServices;

namespace DPXUru
{
    /// <summary>
    /// Pairs a DPUruNet FMD data result with COM-friendly accessors: ResultCode gives the enum
    /// member's name, and Fmd wraps the data in a new XFmd on each read, which holds null when the
    /// result carries no data.
    /// </summary>
    [Guid("FE1B0EE1-E7B2-4106-83E2-F7C3D58517DC")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class XFmdResult : ObjectSafety
    {
        private DPUruNet.DataResult<DPUruNet.Fmd> m_fmdResult;

        public XFmdResult(DPUruNet.DataResult<DPUruNet.Fmd> fmdResult)
        {
            m_fmdResult = fmdResult;
        }

        public XFmd Fmd
        {
            get { return new XFmd(m_fmdResult.Data); }
        }

        public string ResultCode
        {
            get { return m_fmdResult.ResultCode.ToString(); }
        }
    }
}
