using System;
using System.Collections;
using DPUruNet;
using System.Runtime.InteropServices;

namespace DPXUru
{
    /// <summary>
    /// This interface represents the DPUruNet Fid object.
    /// </summary>
    [Guid("F6B26D3B-97A9-498E-95B9-63FE822CD481")]
    public interface IXFid
    {
        /// <summary>
        /// Gets the aquisition level.
        /// </summary>
        int AquisitionLevel { get; }

        /// <summary>
        /// Gets the bits per pixel.
        /// </summary>
        int Bpp { get; }

        /// <summary>
        /// Gets the bytes.
        /// </summary>
        ArrayList Bytes { get; }

        /// <summary>
        /// Gets the capture device id.
        /// </summary>
        int CaptureDeviceId { get; }

        /// <summary>
        /// Gets the cbeff id.
        /// </summary>
        int CbeffId { get; }

        /// <summary>
        /// Gets the compression.
        /// </summary>
        int Compression { get; }

        /// <summary>
        /// Deserializes an XML document into this instance.
        /// </summary>
        /// <param name="xml">The XML document to convert.</param>
        /// <returns></returns>
        XFid DeserializeXml(string xml);

        /// <summary>
        /// Gets or sets the fid.
        /// </summary>
        Fid Fid { get; set;}

        /// <summary>
        /// Gets the finger count.
        /// </summary>
        int FingerCount { get; }

        /// <summary>
        /// Gets the fivs.
        /// </summary>
        ArrayList Fivs { get; }

        /// <summary>
        /// Gets the format.
        /// </summary>
        int Format { get; }

        /// <summary>
        /// Gets the image resolution.
        /// </summary>
        int ImageResolution { get; }

        /// <summary>
        /// Gets the resolution.
        /// </summary>
        int Resolution { get; }

        /// <summary>
        /// Gets the scale units.
        /// </summary>
        int ScaleUnits { get; }

        /// <summary>
        /// Gets the scan resolution.
        /// </summary>
        int ScanResolution { get; }

        /// <summary>
        /// Serializes the Fid object.
        /// </summary>
        /// <returns>An XML document representing the Fid object.</returns>
        string SerializeXml();

        /// <summary>
        /// Gets the version of the Fid object.
        /// </summary>
        string Version { get; }

    }
}
