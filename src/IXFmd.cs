using System;
using System.Collections;
using DPUruNet;
using System.Runtime.InteropServices;

namespace DPXUru
{
    /// <summary>
    /// This interface represents the DPUruNet Fmd object.
    /// </summary>
    [Guid("4005A8BE-8000-433E-9EE1-D93DB3D416D1")]
    public interface IXFmd
    {
        /// <summary>
        /// Gets the bytes.
        /// </summary>
        ArrayList Bytes { get; }

        /// <summary>
        /// Gets the capture equipment comp.
        /// </summary>
        int CaptureEquipmentComp { get; }

        /// <summary>
        /// Gets the capture equipment ids.
        /// </summary>
        int CaptureEquipmentIds { get; }

        /// <summary>
        /// Deserializes an XML document into this instance.
        /// </summary>
        /// <param name="xml">The XML document to convert.</param>
        /// <returns></returns>
        XFmd DeserializeXml(string xml);

        /// <summary>
        /// Gets or sets the Fmd object.
        /// </summary>
        Fmd Fmd { get; set;}

        /// <summary>
        /// Gets the fmvs.
        /// </summary>
        ArrayList Fmvs { get; }

        /// <summary>
        /// Gets the format.
        /// </summary>
        int Format { get; }

        /// <summary>
        /// Gets the height.
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Serializes the Fmd object.
        /// </summary>
        /// <returns>An XML document representing the Fmd object.</returns>
        string SerializeXml();

        /// <summary>
        /// Gets the version of the Fmd object.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets the view count.
        /// </summary>
        int ViewCount { get; }

        /// <summary>
        /// Gets the width.
        /// </summary>
        int Width { get; }

    }
}
