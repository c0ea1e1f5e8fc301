// Stand-in for the fingerprint reader SDK's .NET assembly, which no package registry serves.

namespace DPUruNet
{
    /// <summary>
    /// The codes, qualities, priorities and formats that the readers and records use.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The result of an operation.
        /// </summary>
        public enum ResultCode
        {
            DP_SUCCESS,
            DP_FAILURE,
            DP_DEVICE_FAILURE,
            DP_DEVICE_BUSY,
            DP_INVALID_PARAMETER,
            DP_INVALID_FID,
            DP_INVALID_FMD
        }

        /// <summary>
        /// The quality of a capture.
        /// </summary>
        public enum CaptureQuality
        {
            GOOD,
            NO_FINGER,
            TIMED_OUT,
            CANCELED
        }

        /// <summary>
        /// The priority with which a reader is opened.
        /// </summary>
        public enum CapturePriority
        {
            CP_COOPERATIVE,
            CP_EXCLUSIVE
        }

        /// <summary>
        /// The processing of a captured image.
        /// </summary>
        public enum CaptureProcessing
        {
            DP_DEFAULT = 0
        }

        /// <summary>
        /// The state of a reader.
        /// </summary>
        public enum ReaderStatus
        {
            DP_STATUS_READY,
            DP_STATUS_BUSY
        }

        /// <summary>
        /// The record formats.
        /// </summary>
        public static class Formats
        {
            /// <summary>
            /// Finger image record formats.
            /// </summary>
            public enum Fid
            {
                ANSI_381_2004 = 1,
                ISO_19794_4_2005 = 2
            }

            /// <summary>
            /// Finger minutiae record formats.
            /// </summary>
            public enum Fmd
            {
                ANSI_378_2004 = 1,
                ISO_19794_2_2005 = 2
            }
        }
    }
}
