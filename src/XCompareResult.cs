/*
 * Wraps a DPUruNet.CompareResult for COM callers and exposes its score and result code as ToString
 * text, so script clients never handle the library types.
 */
using System;
using System.Runtime.InteropServices;

namespace DPXUru
{
    [Guid("18C16F6D-A043-4DAE-9A5A-B0018BDEE4B9")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class XCompareResult : ObjectSafety
    {
        private DPUruNet.CompareResult m_compareResult;

        public XCompareResult(DPUruNet.CompareResult compareResult)
        {
            m_compareResult = compareResult;
        }

        public string Score
        {
            get { return m_compareResult.Score.ToString(); }
        }

        public string ResultCode
        {
            get { return m_compareResult.ResultCode.ToString(); }
        }
    }
}
