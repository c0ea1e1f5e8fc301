// Stand-in for the fingerprint reader SDK's .NET assembly, which no package registry serves.

namespace DPUruNet
{
    /// <summary>
    /// The result of an operation that hands back data.
    /// </summary>
    public class DataResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataResult{T}"/> class.
        /// </summary>
        public DataResult(Constants.ResultCode resultCode, T data)
        {
            ResultCode = resultCode;
            Data = data;
        }

        /// <summary>
        /// Gets the result code.
        /// </summary>
        public Constants.ResultCode ResultCode { get; private set; }

        /// <summary>
        /// Gets the data; the default value when the operation failed.
        /// </summary>
        public T Data { get; private set; }
    }

    /// <summary>
    /// The result of a capture: its quality, score and image.
    /// </summary>
    public class CaptureResult : DataResult<Fid>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CaptureResult"/> class.
        /// </summary>
        public CaptureResult(Constants.ResultCode resultCode, Constants.CaptureQuality quality, int score, Fid data)
            : base(resultCode, data)
        {
            Quality = quality;
            Score = score;
        }

        /// <summary>
        /// Gets the quality of the capture.
        /// </summary>
        public Constants.CaptureQuality Quality { get; private set; }

        /// <summary>
        /// Gets the score of the capture: the share, in percent, of the image's dark blocks.
        /// </summary>
        public int Score { get; private set; }
    }

    /// <summary>
    /// The result of a comparison of two views.
    /// </summary>
    public class CompareResult
    {
        internal CompareResult(Constants.ResultCode resultCode, int score)
        {
            ResultCode = resultCode;
            Score = score;
        }

        /// <summary>
        /// Gets the result code.
        /// </summary>
        public Constants.ResultCode ResultCode { get; private set; }

        /// <summary>
        /// Gets the dissimilarity score: 0 for the same print, up to int.MaxValue.
        /// </summary>
        public int Score { get; private set; }
    }

    /// <summary>
    /// The result of an identification.
    /// </summary>
    public class IdentifyResult
    {
        internal IdentifyResult(Constants.ResultCode resultCode, int[][] indexes)
        {
            ResultCode = resultCode;
            Indexes = indexes;
        }

        /// <summary>
        /// Gets the result code.
        /// </summary>
        public Constants.ResultCode ResultCode { get; private set; }

        /// <summary>
        /// Gets the matches, best first, each as {fmd index, view index}.
        /// </summary>
        public int[][] Indexes { get; private set; }
    }
}
