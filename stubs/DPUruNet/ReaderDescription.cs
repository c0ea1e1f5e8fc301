// Stand-in for the fingerprint reader SDK's .NET assembly, which no package registry serves.

namespace DPUruNet
{
    /// <summary>
    /// What a reader is: a folder of images, named as the folder.
    /// </summary>
    public class ReaderDescription
    {
        internal ReaderDescription(string name)
        {
            Name = name;
            SerialNumber = name;
            Id = new ReaderId();
            Version = new ReaderVersion();
        }

        /// <summary>
        /// Gets the reader's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the reader's serial number.
        /// </summary>
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Gets how the reader takes a finger.
        /// </summary>
        public string Modality
        {
            get { return "AREA"; }
        }

        /// <summary>
        /// Gets the reader's sensor technology.
        /// </summary>
        public string Technology
        {
            get { return "FOLDER"; }
        }

        /// <summary>
        /// Gets the reader's vendor and product.
        /// </summary>
        public ReaderId Id { get; private set; }

        /// <summary>
        /// Gets the reader's versions.
        /// </summary>
        public ReaderVersion Version { get; private set; }
    }

    /// <summary>
    /// A reader's vendor and product.
    /// </summary>
    public class ReaderId
    {
        /// <summary>
        /// Gets the vendor's name.
        /// </summary>
        public string VendorName
        {
            get { return "Stand-in"; }
        }

        /// <summary>
        /// Gets the vendor's id.
        /// </summary>
        public int VendorId
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the product's name.
        /// </summary>
        public string ProductName
        {
            get { return "Folder reader"; }
        }

        /// <summary>
        /// Gets the product's id.
        /// </summary>
        public int ProductId
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// A reader's versions.
    /// </summary>
    public class ReaderVersion
    {
        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        public string FirmwareVersion
        {
            get { return "1.0"; }
        }

        /// <summary>
        /// Gets the hardware version.
        /// </summary>
        public string HardwareVersion
        {
            get { return "1.0"; }
        }
    }

    /// <summary>
    /// What a reader can do: capture and stream at 500 dpi, and calibrate.
    /// </summary>
    public class ReaderCapabilities
    {
        /// <summary>
        /// Gets whether the reader captures.
        /// </summary>
        public bool CanCapture
        {
            get { return true; }
        }

        /// <summary>
        /// Gets whether the reader streams.
        /// </summary>
        public bool CanStream
        {
            get { return true; }
        }

        /// <summary>
        /// Gets whether the reader extracts features itself.
        /// </summary>
        public bool ExtractFeatures
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the reader compares prints itself.
        /// </summary>
        public bool CanMatch
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the reader identifies prints itself.
        /// </summary>
        public bool CanIdentify
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the reader stores prints.
        /// </summary>
        public bool HasFingerprintStorage
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the reader manages its power.
        /// </summary>
        public bool HasPowerManagement
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the reader calibrates.
        /// </summary>
        public bool HasCalibration
        {
            get { return true; }
        }

        /// <summary>
        /// Gets whether the reader is PIV compliant.
        /// </summary>
        public bool PIVCompliant
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the resolutions, in dpi, that the reader captures at; the first is its default.
        /// </summary>
        public int[] Resolutions
        {
            get { return new int[] { 500 }; }
        }

        /// <summary>
        /// Gets the type of the reader's indicator: 0 for none.
        /// </summary>
        public int IndicatorType
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// A reader's state.
    /// </summary>
    public class ReaderStatus
    {
        internal ReaderStatus(Constants.ReaderStatus status, int fingerDetected)
        {
            Status = status;
            FingerDetected = fingerDetected;
        }

        /// <summary>
        /// Gets whether the reader is ready or busy.
        /// </summary>
        public Constants.ReaderStatus Status { get; private set; }

        /// <summary>
        /// Gets 1 while a finger waits on the reader, else 0.
        /// </summary>
        public int FingerDetected { get; private set; }

        /// <summary>
        /// Gets the vendor's extended status: none.
        /// </summary>
        public string VendorData
        {
            get { return string.Empty; }
        }
    }
}
