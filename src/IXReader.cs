using System;
using System.Collections;
using DPUruNet;
using System.Runtime.InteropServices;

namespace DPXUru
{
    /// <summary>
    /// This interface represents the DPUruNet Reader object.
    /// </summary>
    [Guid("2E5C00F6-7C71-4796-8E4F-7C3BE55450C8")]
    public interface IXReader
    {
        /// <summary>
        /// Resets and performs a new calibration test.
        /// </summary>
        /// <returns>The result of this operation.</returns>
        string Calibrate();

        /// <summary>
        /// Gets a value indicating whether this instance can capture.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can capture; otherwise, <c>false</c>.
        /// </value>
        bool CanCapture { get; }

        /// <summary>
        /// Cancels any pending synchronous capture operation.
        /// </summary>
        /// <returns>The result of this operation.</returns>
        string CancelCapture();

        /// <summary>
        /// Gets a value indicating whether this instance can identify.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can identify; otherwise, <c>false</c>.
        /// </value>
        bool CanIdentify { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can match.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can match; otherwise, <c>false</c>.
        /// </value>
        bool CanMatch { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can Stream images.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can Stream images; otherwise, <c>false</c>.
        /// </value>
        bool CanStream { get; }

		/// <summary>
		/// Starts a synchronous fingerprint capture.
		/// </summary>
		/// <param name="formatOut">VB6 Variant. The desired image format.</param>
		/// <param name="processing">VB6 Variant. The desired image processing type.</param>
		/// <param name="timeout">The amount of milliseconds to wait before the capture times out.</param>
		/// <param name="resolution">VB6 Variant. The desired image resolution. Any negative number will use the device default resolution.</param>
		void Capture(string formatOut, int processing, int timeout, int resolution);

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Gets a value indicating whether this instance can extract features.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can extract features; otherwise, <c>false</c>.
        /// </value>
        bool ExtractFeatures { get; }

        /// <summary>
        /// Gets the finger detected status of the current reader.
        /// </summary>
        int FingerDetected { get; }

        /// <summary>
        /// Gets the firmware version of the current reader.
        /// </summary>
        string FirmwareVersion {get;}

        /// <summary>
        /// COM Object Safety.
        /// </summary>
        int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions);

        /// <summary>
        /// Gets the current status of the reader.
        /// </summary>
        /// <returns>The result of this operation.</returns>
        string GetStatus();

		/// <summary>
		/// Returns a captured image in the desired format.
		/// </summary>
		/// <param name="formatOut">VB6 Variant. The desired image format.</param>
		/// <param name="processing">VB6 Variant. The desired image processing type.</param>
		/// <param name="resolution">VB6 Variant. The desired image resolution. Any negative number will use the device default resolution.</param>
		XCaptureResult GetStreamImage(string formatOut, int processing, int resolution);

        /// <summary>
        /// Gets the hardware version of the current reader.
        /// </summary>
        string HardwareVersion { get;}

        /// <summary>
        /// Gets a value indicating whether this instance has calibration.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has calibration; otherwise, <c>false</c>.
        /// </value>
        bool HasCalibration { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has on board fingerprint storage.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has fingerprint storage; otherwise, <c>false</c>.
        /// </value>
        bool HasFingerprintStorage { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has power management features.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has power management; otherwise, <c>false</c>.
        /// </value>
        bool HasPowerManagement { get; }

        /// <summary>
        /// Gets the type of the indicator that can manage the reader.
        /// </summary>
        int IndicatorType { get; }

        /// <summary>
        /// Gets the modality of the current reader.
        /// </summary>
        string Modality { get; }

        /// <summary>
        /// Gets the name of the current reader.
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// VB6/ COM multicast event registration.
        /// </summary>
        event FingerprintCaptured On_Captured;

        /// <summary>
        /// OWN COM multicast event registration.
        /// </summary>
        event FingerprintCaptured OnCaptured;
        
        /// <summary>
        /// Opens a connection to the reader.
        /// </summary>
        /// <param name="priority">VB6 Variant. Gets the priority with which the operating system determines access to the device resources by the application.</param>
        /// <returns>The result of this operation.</returns>
        string Open(string priority);

        /// <summary>
        /// Gets a value indicating whether this instance is PIV compliant.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is PIV compliant; otherwise, <c>false</c>.
        /// </value>
        bool PIVCompliant { get; }

        /// <summary>
        /// Gets the product id of the current reader.
        /// </summary>
        int ProductId { get; }

        /// <summary>
        /// Gets the product name of the current reader.
        /// </summary>
        string ProductName { get;}

        /// <summary>
        /// Gets the DPUruNet reader object.
        /// </summary>
        DPUruNet.Reader Reader { get; }

        /// <summary>
        /// Gets or sets the reader context.
        /// </summary>
        XReader ReaderX { get; set; }

        /// <summary>
        /// VB6 Compatible. Sets the current reader context.
        /// </summary>
        /// <param name="readerX">Type=XReader</param>
        void ReaderX_VB6(object readerX);

        /// <summary>
        /// Can be used to reset or power cycle a USB reader.
        /// </summary>
        /// <returns>The result of this operation.</returns>
        string Reset();
        
        /// <summary>
        /// Gets the available resolutions of the current reader.
        /// </summary>
        ArrayList Resolutions {get;}

        /// <summary>
        /// Gets the serial number of the current reader.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// COM Object Safety.
        /// </summary>
        int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions);

        /// <summary>
        /// Starts capturing a live video.
        /// </summary>
        string StartStreaming();

        /// <summary>
        /// Gets the status of the current reader.
        /// </summary>
        string Status { get;}

        /// <summary>
        /// Stops capturing a live video.
        /// </summary>
        /// <returns>The result of this operation.</returns>
        string StopStreaming();

        /// <summary>
        /// Gets the technology of the current reader.
        /// </summary>
        string Technology { get; }

        /// <summary>
        /// Gets the vendor specific extended status of the current reader.
        /// </summary>
        string VendorData { get; }

        /// <summary>
        /// Gets the vendor id of the current reader.
        /// </summary>
        int VendorId { get; }
        
        /// <summary>
        /// Gets the vendor name of the current reader.
        /// </summary>
        string VendorName { get; }
    }
}
