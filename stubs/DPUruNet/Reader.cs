// Stand-in for the fingerprint reader SDK's .NET assembly, which no package registry serves.
// A reader is a folder: the PNG or BMP images in it are the fingers laid on it, and each
// capture takes the first one by name that it has not taken yet.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;

namespace DPUruNet
{
    /// <summary>
    /// A fingerprint reader.
    /// </summary>
    public class Reader : IDisposable
    {
        /// <summary>
        /// The CBEFF product id that the ANSI image records of this stand-in hold.
        /// </summary>
        private const int CbeffId = 0x0FFF0001;

        private readonly string m_folder;
        private readonly HashSet<string> m_taken = new HashSet<string>(StringComparer.Ordinal);
        private readonly object m_lock = new object();
        private bool m_open;
        private bool m_disposed;
        private bool m_capturing;
        private bool m_canceled;
        private bool m_streaming;

        internal Reader(string folder)
        {
            m_folder = folder;
            Description = new ReaderDescription(Path.GetFileName(folder));
            Capabilities = new ReaderCapabilities();
        }

        #region Properties
        /// <summary>
        /// Gets the reader's description.
        /// </summary>
        public ReaderDescription Description { get; private set; }

        /// <summary>
        /// Gets the reader's capabilities.
        /// </summary>
        public ReaderCapabilities Capabilities { get; private set; }

        /// <summary>
        /// Gets the reader's status: busy while a capture waits, and whether a finger waits to be taken.
        /// </summary>
        public ReaderStatus Status
        {
            get
            {
                lock (m_lock)
                {
                    return new ReaderStatus(m_capturing ? Constants.ReaderStatus.DP_STATUS_BUSY : Constants.ReaderStatus.DP_STATUS_READY, NextImage() == null ? 0 : 1);
                }
            }
        }
        #endregion

        /// <summary>
        /// Opens the reader.
        /// </summary>
        public Constants.ResultCode Open(Constants.CapturePriority priority)
        {
            lock (m_lock)
            {
                if (m_disposed)
                {
                    return Constants.ResultCode.DP_DEVICE_FAILURE;
                }

                m_open = true;
                return Constants.ResultCode.DP_SUCCESS;
            }
        }

        /// <summary>
        /// Closes the reader and ends a waiting capture.
        /// </summary>
        public void Dispose()
        {
            lock (m_lock)
            {
                m_open = false;
                m_disposed = true;
                m_canceled = true;
                Monitor.PulseAll(m_lock);
            }
        }

        /// <summary>
        /// Calibrates the reader.
        /// </summary>
        public Constants.ResultCode Calibrate()
        {
            return Answer();
        }

        /// <summary>
        /// Checks that the reader answers; <see cref="Status"/> tells its state.
        /// </summary>
        public Constants.ResultCode GetStatus()
        {
            return Answer();
        }

        /// <summary>
        /// Resets the reader: the next capture takes the first image again.
        /// </summary>
        public Constants.ResultCode Reset()
        {
            lock (m_lock)
            {
                if (m_open)
                {
                    m_taken.Clear();
                }

                return Answer();
            }
        }

        /// <summary>
        /// Waits for a finger and captures it.
        /// </summary>
        /// <param name="timeout">Milliseconds to wait; a negative number waits for ever.</param>
        /// <param name="resolution">One of the reader's resolutions; a negative number uses its default.</param>
        public CaptureResult Capture(Constants.Formats.Fid format, Constants.CaptureProcessing processing, int timeout, int resolution)
        {
            lock (m_lock)
            {
                Constants.ResultCode refused = Refuse(resolution);
                if (refused == Constants.ResultCode.DP_SUCCESS && m_capturing)
                {
                    refused = Constants.ResultCode.DP_DEVICE_BUSY;
                }

                if (refused != Constants.ResultCode.DP_SUCCESS)
                {
                    return Failed(refused);
                }

                m_capturing = true;
                m_canceled = false;
                try
                {
                    Stopwatch watch = Stopwatch.StartNew();
                    string next;
                    while ((next = NextImage()) == null)
                    {
                        if (m_canceled)
                        {
                            return new CaptureResult(Constants.ResultCode.DP_SUCCESS, Constants.CaptureQuality.CANCELED, int.MaxValue, null);
                        }

                        if (timeout >= 0 && watch.ElapsedMilliseconds >= timeout)
                        {
                            return new CaptureResult(Constants.ResultCode.DP_SUCCESS, Constants.CaptureQuality.TIMED_OUT, int.MaxValue, null);
                        }

                        // Waits for a new image in the folder, or for CancelCapture.
                        Monitor.Wait(m_lock, 50);
                    }

                    m_taken.Add(Path.GetFileName(next));
                    return Take(next, format, resolution);
                }
                finally
                {
                    m_capturing = false;
                }
            }
        }

        /// <summary>
        /// Ends a waiting capture.
        /// </summary>
        public Constants.ResultCode CancelCapture()
        {
            lock (m_lock)
            {
                m_canceled = m_capturing;
                Monitor.PulseAll(m_lock);
                return Answer();
            }
        }

        /// <summary>
        /// Starts streaming.
        /// </summary>
        public Constants.ResultCode StartStreaming()
        {
            return Stream(true);
        }

        /// <summary>
        /// Stops streaming.
        /// </summary>
        public Constants.ResultCode StopStreaming()
        {
            return Stream(false);
        }

        /// <summary>
        /// While streaming, gives the image that the next capture would take, without taking it.
        /// </summary>
        public CaptureResult GetStreamImage(Constants.Formats.Fid format, Constants.CaptureProcessing processing, int resolution)
        {
            lock (m_lock)
            {
                Constants.ResultCode refused = Refuse(resolution);
                if (refused == Constants.ResultCode.DP_SUCCESS && !m_streaming)
                {
                    refused = Constants.ResultCode.DP_FAILURE;
                }

                if (refused != Constants.ResultCode.DP_SUCCESS)
                {
                    return Failed(refused);
                }

                string next = NextImage();
                return next == null ? new CaptureResult(Constants.ResultCode.DP_SUCCESS, Constants.CaptureQuality.NO_FINGER, int.MaxValue, null) : Take(next, format, resolution);
            }
        }

        private Constants.ResultCode Answer()
        {
            return m_open ? Constants.ResultCode.DP_SUCCESS : Constants.ResultCode.DP_DEVICE_FAILURE;
        }

        private Constants.ResultCode Stream(bool streaming)
        {
            lock (m_lock)
            {
                m_streaming = m_open && streaming;
                return Answer();
            }
        }

        private Constants.ResultCode Refuse(int resolution)
        {
            if (!m_open)
            {
                return Constants.ResultCode.DP_DEVICE_FAILURE;
            }

            return resolution < 0 || Capabilities.Resolutions.Contains(resolution) ? Constants.ResultCode.DP_SUCCESS : Constants.ResultCode.DP_INVALID_PARAMETER;
        }

        private static CaptureResult Failed(Constants.ResultCode resultCode)
        {
            return new CaptureResult(resultCode, Constants.CaptureQuality.CANCELED, int.MaxValue, null);
        }

        private string NextImage()
        {
            if (!Directory.Exists(m_folder))
            {
                return null;
            }

            return Directory.GetFiles(m_folder)
                .Where(file => file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase))
                .OrderBy(file => Path.GetFileName(file), StringComparer.Ordinal)
                .FirstOrDefault(file => !m_taken.Contains(Path.GetFileName(file)));
        }

        /// <summary>
        /// Reads an image file as an 8-bit grey record of one view.
        /// </summary>
        private CaptureResult Take(string file, Constants.Formats.Fid format, int resolution)
        {
            using (Bitmap image = new Bitmap(file))
            {
                byte[] raw = new byte[image.Width * image.Height];
                for (int y = 0; y < image.Height; y++)
                {
                    for (int x = 0; x < image.Width; x++)
                    {
                        Color pixel = image.GetPixel(x, y);
                        raw[y * image.Width + x] = (byte)((pixel.R * 299 + pixel.G * 587 + pixel.B * 114) / 1000);
                    }
                }

                int score = FeatureExtraction.Quality(FeatureExtraction.Points(raw, image.Width, image.Height).Count, image.Width, image.Height);
                byte[] view = Fid.Fiv.Create(raw, image.Width, image.Height, 0, 1, 1, 0);
                Fid fid = Fid.Create(format, CbeffId, 0, resolution < 0 ? Capabilities.Resolutions[0] : resolution, new List<byte[]> { view });
                return new CaptureResult(Constants.ResultCode.DP_SUCCESS, Constants.CaptureQuality.GOOD, score, fid);
            }
        }
    }
}
