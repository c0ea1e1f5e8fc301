/*
 * Wraps a DPUruNet capture result for COM clients, exposing its quality, score and result code as
 * strings and its image data as a fresh XFid.
 */
using System;
using System.Runtime.InteropServices;

namespace DPXUru
{
    [Guid("04DB2576-6A76-4E30-837E-24B1ABC9FEB4")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class XCaptureResult : ObjectSafety
    {
        /// <summary>
        /// Set once by the constructor and read by every property, so a null value makes each of
        /// them throw when read.
        /// </summary>
        DPUruNet.CaptureResult m_captureResult;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="XCaptureResult"/> class.
        /// </summary>
        /// <param name="captureResult">The capture result.</param>
        public XCaptureResult(DPUruNet.CaptureResult captureResult)
        {
            m_captureResult = captureResult;
        }

        /// <summary>
        /// Gets the quality.
        /// </summary>
        public string Quality
        {
            get { return m_captureResult.Quality.ToString(); }
        }

        /// <summary>
        /// Gets the score.
        /// </summary>
        public string Score
        {
            // For the error results the reader control builds, the score is int.MaxValue, so this
            // returns "2147483647".
            get { return m_captureResult.Score.ToString(); }
        }

        /// <summary>
        /// Gets the fid.
        /// </summary>
        public XFid Fid
        {
            // Builds a new XFid on every read. The error results from the reader control carry
            // null data, which is passed straight through here.
            get { return new XFid(m_captureResult.Data);}
        }

        /// <summary>
        /// Gets the result code.
        /// </summary>
        public string ResultCode
        {
            get { return m_captureResult.ResultCode.ToString(); }
        }
    }
}
