/*
 * Exposes one DPUruNet fingerprint reader as an ActiveX control for COM and VB6 hosts. Most
 * members forward to the wrapped Reader in m_reader and turn its result codes and enums into
 * strings. Capture checks its arguments, then runs the blocking DPUruNet capture on a single
 * background thread and reports the outcome through both the OnCaptured and On_Captured events,
 * which ReaderEvents exposes to COM sinks. A control made with the parameterless constructor gets
 * its reader later through ReaderX or ReaderX_VB6, which also chain the source control's event to
 * this one. The static registration methods add ActiveX registry entries under the class's CLSID.
 */
using System;
using System.Collections;
using System.Threading;
using DPUruNet;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DPXUru
{
    /// <summary>
    /// Ties the events to the ReaderEvents dispatch interface; COM pairs each event with the sink
    /// method of the same name, so renaming one side breaks delivery.
    /// </summary>
    [ComSourceInterfaces(typeof(ReaderEvents))]

    [Guid("C4287526-1485-48CB-99BB-6CC4A3552B81")]
    [ClassInterface(ClassInterfaceType.None)]
    public class XReader : UserControl, IXReader, IObjectSafety
    {
        /// <summary>
        /// MiscStatus flags written at registration. OR-ed together they give 1 + 16 + 128 + 256 +
        /// 131072 = 131473, which is stored as the string "131473".
        /// </summary>
        private const int OLEMISC_RECOMPOSEONRESIZE = 1;
        private const int OLEMISC_CANTLINKINSIDE = 16;
        private const int OLEMISC_INSIDEOUT = 128;
        private const int OLEMISC_ACTIVATEWHENVISIBLE = 256;
        private const int OLEMISC_SETCLIENTSITEFIRST = 131072;

        /// <summary>
        /// Null after the parameterless constructor until ReaderX or ReaderX_VB6 assigns it. Until
        /// then, every property and method that reads it throws a NullReferenceException.
        /// </summary>
        private DPUruNet.Reader m_reader = null;
        /// <summary>
        /// The one capture worker. Capture checks whether it is still alive so that a second
        /// capture is refused while one is running.
        /// </summary>
        private Thread threadHandle;

        /// <summary>
        /// Lets COM hosts create the control with no reader attached; one must be supplied through
        /// ReaderX or ReaderX_VB6 before use.
        /// </summary>
        public XReader() { }

        /// <summary>
        /// Initializes a new <see cref="XReader"/> instance.
        /// </summary>
        /// <param name="reader"></param>
        public XReader(DPUruNet.Reader reader)
        {
            m_reader = reader;
        }

        public XReader ReaderX
        {
            // Returns the control itself, not a new wrapper.
            get { return this; }
            // Takes the source control's reader and forwards its On_Captured to this control's
            // On_Captured. On_Captured.Invoke is bound to this event's delegate as it stands at
            // this moment, so handlers added here afterwards are not reached through the source. A
            // null value throws on value.Reader before anything changes.
            set { m_reader = value.Reader; value.On_Captured += new FingerprintCaptured(On_Captured.Invoke); }
        }

        /// <summary>
        /// Gets the DPUruNet reader object.
        /// </summary>
        public DPUruNet.Reader Reader {
            get { return m_reader; }
        }

        /// <summary>
        /// Gets the status of the current reader.
        /// </summary>
        public string Status {
            // Unlike GetStatus, this makes no GetStatus call on the reader before reading Status;
            // it only returns the status enum's name.
            get { return m_reader.Status.Status.ToString(); }
        }

        /// <summary>
        /// Gets the name of the current reader.
        /// </summary>
        public string Name {
            // Description fields are read from the reader on every access; nothing is cached in
            // the control.
            get { return m_reader.Description.Name; }
        }

        /// <summary>
        /// Gets the serial number of the current reader.
        /// </summary>
        public string SerialNumber {
            get { return m_reader.Description.SerialNumber; }
        }

        /// <summary>
        /// Gets the modality of the current reader.
        /// </summary>
        public string Modality {
            get { return m_reader.Description.Modality.ToString(); }
        }

        /// <summary>
        /// Gets the technology of the current reader.
        /// </summary>
        public string Technology {
            get { return m_reader.Description.Technology.ToString(); }
        }

        /// <summary>
        /// Gets the vendor name of the current reader.
        /// </summary>
        public string VendorName {
            get { return m_reader.Description.Id.VendorName; }
        }

        /// <summary>
        /// Gets the vendor id of the current reader.
        /// </summary>
        public int VendorId {
            get { return m_reader.Description.Id.VendorId; }
        }

        /// <summary>
        /// Gets the product name of the current reader.
        /// </summary>
        public string ProductName {
            get { return m_reader.Description.Id.ProductName; }
        }

        /// <summary>
        /// Gets the product id of the current reader.
        /// </summary>
        public int ProductId {
            get { return m_reader.Description.Id.ProductId; }
        }

        /// <summary>
        /// Gets the firmware version of the current reader.
        /// </summary>
        public string FirmwareVersion {
            get { return m_reader.Description.Version.FirmwareVersion; }
        }

        /// <summary>
        /// Gets the hardware version of the current reader.
        /// </summary>
        public string HardwareVersion {
            get { return m_reader.Description.Version.HardwareVersion; }
        }

        /// <summary>
        /// Gets the finger detected status of the current reader.
        /// </summary>
        public int FingerDetected {
            get { return m_reader.Status.FingerDetected; }
        }

        /// <summary>
        /// Gets the vendor specific extended status of the current reader.
        /// </summary>
        public string VendorData {
            get { return m_reader.Status.VendorData; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can capture.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can capture; otherwise, <c>false</c>.
        /// </value>
        public bool CanCapture {
            // Capability values come straight from the reader's Capabilities object on each read.
            get { return m_reader.Capabilities.CanCapture; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can Stream images.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can Stream images; otherwise, <c>false</c>.
        /// </value>
        public bool CanStream
        {
            get {return m_reader.Capabilities.CanStream;}
        }

        /// <summary>
        /// Gets a value indicating whether this instance can extract features.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can extract features; otherwise, <c>false</c>.
        /// </value>
        public bool ExtractFeatures
        {
            get {return m_reader.Capabilities.ExtractFeatures;}
        }

        /// <summary>
        /// Gets a value indicating whether this instance can match.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can match; otherwise, <c>false</c>.
        /// </value>
        public bool CanMatch
        {
            get { return m_reader.Capabilities.CanMatch; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can identify.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can identify; otherwise, <c>false</c>.
        /// </value>
        public bool CanIdentify
        {
            get { return m_reader.Capabilities.CanIdentify; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has on board fingerprint storage.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has fingerprint storage; otherwise, <c>false</c>.
        /// </value>
        public bool HasFingerprintStorage
        {
            get { return m_reader.Capabilities.HasFingerprintStorage; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has power management features.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has power management; otherwise, <c>false</c>.
        /// </value>
        public bool HasPowerManagement
        {
            get { return m_reader.Capabilities.HasPowerManagement; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has calibration.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has calibration; otherwise, <c>false</c>.
        /// </value>
        public bool HasCalibration
        {
            get { return m_reader.Capabilities.HasCalibration; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is PIV compliant.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is PIV compliant; otherwise, <c>false</c>.
        /// </value>
        public bool PIVCompliant
        {
            get {return m_reader.Capabilities.PIVCompliant;}
        }
        
        /// <summary>
        /// Gets the available resolutions of the current reader.
        /// </summary>
        /// <value>
        /// An ArrayList with all supported resolutions.
        /// </value>
        public ArrayList Resolutions
        {
            get {
                ArrayList availableResolutions = new ArrayList();
                // Copies into a fresh ArrayList on each read, so a COM client gets an indexable
                // list, and editing that list leaves the reader's capabilities unchanged.
                foreach (int item in m_reader.Capabilities.Resolutions)
                {
                    availableResolutions.Add(item);
                }

                return availableResolutions;
            }
        }

        /// <summary>
        /// Gets the type of the indicator that can manage the reader.
        /// </summary>
        public int IndicatorType
        {
            get {
                return m_reader.Capabilities.IndicatorType;
            }
        }


        /// <summary>
        /// VB6 Compatible. Sets the current reader context.
        /// </summary>
        /// <param name="readerX">Type=XReader</param>
        public void ReaderX_VB6(object readerX)
        {
            // Works like the ReaderX setter but takes an object for VB6, and it forwards the
            // source's OnCaptured rather than On_Captured. The cast throws InvalidCastException
            // for anything that is not an XReader. As with ReaderX, the forwarded handler list is
            // the one present at this call.
            m_reader = ((XReader) readerX).Reader;
            ((XReader) readerX).OnCaptured += new FingerprintCaptured(OnCaptured.Invoke);
        }

        /// <summary>
        /// Opens a connection to the reader.
        /// </summary>
        /// <param name="priority">VB6 Variant. Gets the priority with which the operating system determines access to the device resources by the application.</param>
        /// <returns>The result of this operation.</returns>
        public string Open(string priority)
        {
            // Enum.IsDefined with a string matches member names exactly and case-sensitively. So
            // "CP_COOPERATIVE" is parsed, while "cp_cooperative" or a numeric string such as "1"
            // goes to the else branch.
            if (Enum.IsDefined(typeof(Constants.CapturePriority), priority))
            {
                return m_reader.Open((Constants.CapturePriority) Enum.Parse(typeof(Constants.CapturePriority), priority)).ToString();
            }
            else
            {
                // Any priority name not in the enum falls back to cooperative access instead of
                // failing.
                return m_reader.Open(Constants.CapturePriority.CP_COOPERATIVE).ToString();
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose(){
            // Releases only the wrapped DPUruNet reader held in m_reader.
            m_reader.Dispose();
        }

        /// <summary>
        /// Resets and performs a new calibration test.
        /// </summary>
        /// <returns>The result of this operation.</returns>
        public string Calibrate(){
            return m_reader.Calibrate().ToString();
        }
        
        /// <summary>
        /// Gets the current status of the reader.
        /// </summary>
        /// <returns>
        /// A string with the current status of the reader, "ready" or the result of this operation in case of failure. 
        /// </returns>
        public string GetStatus(){
            // Asks the reader to refresh its status first. The refreshed Status is read only on
            // DP_SUCCESS; otherwise the failing result code's name is returned, so callers get
            // either a status name or a result-code name.
            Constants.ResultCode resultCode = m_reader.GetStatus();
            if(resultCode == Constants.ResultCode.DP_SUCCESS)
                return m_reader.Status.Status.ToString();
            
            return resultCode.ToString();
        }
        
        /// <summary>
        /// Can be used to reset or power cycle a USB reader.
        /// </summary>
        /// <returns>The result of this operation.</returns>
        public string Reset(){
            return m_reader.Reset().ToString();
        }
        
        /// <summary>
        /// Starts a synchronous fingerprint capture.
        /// </summary>
        /// <param name="formatOut">VB6 Variant. The desired image format.</param>
        /// <param name="processing">VB6 Variant. The desired image processing type.</param>
        /// <param name="timeout">The amount of milliseconds to wait before the capture times out.</param>
        /// <param name="resolution">VB6 Variant. The desired image resolution. Any negative number will use the device default resolution.</param>
        public void Capture(string formatOut, int processing, int timeout, int resolution)
        {
            // The format is checked by member name and the processing by numeric value. On failure
            // both events fire synchronously on the caller's thread, before this method returns,
            // with DP_INVALID_PARAMETER, CANCELED quality, score int.MaxValue and no data.
            if (!Enum.IsDefined(typeof(Constants.Formats.Fid), formatOut) || !Enum.IsDefined(typeof(Constants.CaptureProcessing), processing))
            {
                // Call from here.
                OnCaptured(new XReader(m_reader), new XCaptureResult(new CaptureResult(Constants.ResultCode.DP_INVALID_PARAMETER, Constants.CaptureQuality.CANCELED, int.MaxValue, null)));
                // Here the order is OnCaptured, then On_Captured, which is the reverse of
                // CaptureThread. Each event gets a new XReader around the same Reader, not this
                // control.
                On_Captured(new XReader(m_reader), new XCaptureResult(new CaptureResult(Constants.ResultCode.DP_INVALID_PARAMETER, Constants.CaptureQuality.CANCELED, int.MaxValue, null)));
                return;
            }


            // A capture thread that is still running means the device is in use. The caller is
            // told through both events with DP_DEVICE_BUSY, instead of waiting or getting an
            // exception.
            if (threadHandle != null && threadHandle.IsAlive)
            {
                // Call from here.
                OnCaptured(new XReader(m_reader), new XCaptureResult(new CaptureResult(Constants.ResultCode.DP_DEVICE_BUSY, Constants.CaptureQuality.CANCELED, int.MaxValue, null)));
                On_Captured(new XReader(m_reader), new XCaptureResult(new CaptureResult(Constants.ResultCode.DP_DEVICE_BUSY, Constants.CaptureQuality.CANCELED, int.MaxValue, null)));
                
                return;
            }

            // The thread handle is replaced only here, and only after the previous worker has
            // finished.
            threadHandle = new Thread(new ParameterizedThreadStart(CaptureThread));
            // As a background thread, the worker does not keep the process alive if the host exits
            // during a capture.
            threadHandle.IsBackground = true;
            // Arguments are boxed into an object array in the order CaptureThread unpacks them:
            // format name, processing, timeout, resolution.
            threadHandle.Start(new object[] {formatOut, processing, timeout, resolution});
        }

        /// <summary>
        /// Handles background capture operation.
        /// </summary>
        /// <param name="parameters">Format, Processing, Timeout, Resolution</param>
        private void CaptureThread(object parameters)
        {
            // Parsing cannot fail here, because Capture checked this name with Enum.IsDefined
            // before starting the thread.
            Constants.Formats.Fid formatOut = (Constants.Formats.Fid) Enum.Parse(typeof(Constants.Formats.Fid), (string) ((object[]) parameters)[0]);
            // Unboxes the int as the enum; Capture already checked its value.
            Constants.CaptureProcessing processing = (Constants.CaptureProcessing) ((object[]) parameters)[1];

            // Blocks this worker until DPUruNet returns a result, with the timeout passed as
            // given. This call sits outside the try, so an exception from it is not caught here.
            CaptureResult result = m_reader.Capture(formatOut, processing, (int) ((object[]) parameters)[2], (int) ((object[]) parameters)[3]);
            try
            {
                // Call from here for COM.
                On_Captured(new XReader(m_reader), new XCaptureResult(result));
                // Both events run on this worker thread, not on the thread that called Capture, so
                // a handler that touches UI must marshal back to the UI thread itself.
                OnCaptured(new XReader(m_reader), new XCaptureResult(result));
            }
            catch (Exception ex)
            {
                // Any exception from an event handler lands here and is shown in a message box
                // from the worker thread. If the first event's handler throws, the second event is
                // skipped.
                MessageBox.Show("capture thread error:  " + ex.Message);
            }
        }
        /// <summary>
        /// OWN COM multicast event registration.
        /// </summary>
        public event FingerprintCaptured OnCaptured = delegate { };

        /// <summary>
        /// VB6/ COM multicast event registration.
        /// </summary>
        public event FingerprintCaptured On_Captured = delegate { };

        /// <summary>
        /// Cancels any pending synchronous capture operation.
        /// </summary>
        /// <returns>The result of this operation.</returns>
        public string CancelCapture(){
          
            // Returns DPUruNet's result code name. It does not touch threadHandle, so Capture
            // keeps reporting busy until the worker actually ends.
            return m_reader.CancelCapture().ToString();
        }

        /// <summary>
        /// Returns a captured image in the desired format.
        /// </summary>
        /// <param name="formatOut">VB6 Variant. The desired image format.</param>
        /// <param name="processing">VB6 Variant. The desired image processing type.</param>
        /// <param name="resolution">VB6 Variant. The desired image resolution. Any negative number will use the device default resolution.</param>
        public XCaptureResult GetStreamImage(string formatOut, int processing, int resolution)
        {   
            // Runs the same checks as Capture, but a failure is returned as an XCaptureResult
            // instead of being raised through the events.
            if (!Enum.IsDefined(typeof(Constants.Formats.Fid), formatOut) || !Enum.IsDefined(typeof(Constants.CaptureProcessing), processing))
            {                
                return new XCaptureResult(new CaptureResult(Constants.ResultCode.DP_INVALID_PARAMETER, Constants.CaptureQuality.CANCELED, int.MaxValue, null));
            }

            // Runs synchronously on the caller's thread, with no worker; the resolution is passed
            // through unchanged.
            return new XCaptureResult(m_reader.GetStreamImage((Constants.Formats.Fid) Enum.Parse(typeof(Constants.Formats.Fid), formatOut), (Constants.CaptureProcessing) processing, resolution));
        }

        /// <summary>
        /// Starts capturing a live video.
        /// </summary>       
        public string StartStreaming()
        {
            // Returns the DPUruNet result code name; pair it with StopStreaming and read frames
            // with GetStreamImage in between.
            return m_reader.StartStreaming().ToString();
        }

        /// <summary>
        /// Stops capturing a live video.
        /// </summary>
        /// <returns>The result of this operation.</returns>
        public string StopStreaming(){
            return m_reader.StopStreaming().ToString();
        }


        #region COM Registration
        /// <summary>
        /// Runs when the assembly is registered for COM. An exception is written to the console and
        /// rethrown, so registration fails.
        /// </summary>
        [ComRegisterFunction()]
        static void Register(System.Type t)
        {
            try
            {
                RegasmRegisterControl(t);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Runs when the assembly is unregistered; errors are handled as in Register.
        /// </summary>
        [ComUnregisterFunction()]
        static void Unregister(System.Type t)
        {
            try
            {
                RegasmUnregisterControl(t);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        public static void RegasmRegisterControl(Type t)
        {
            // Opens the existing CLSID key for writing rather than creating it. If the key is
            // missing, key is null and the next line throws.
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"CLSID\" + t.GUID.ToString("B"), true))
            {
                using (Microsoft.Win32.RegistryKey InprocServer32 = key.OpenSubKey("InprocServer32", true))
                {
                    if (InprocServer32 != null)
                    {
                        // Points the in-process server at mscoree.dll in the system directory, but
                        // only when the InprocServer32 subkey exists.
                        InprocServer32.SetValue(null, Environment.SystemDirectory + @"\mscoree.dll");
                    }
                }

                // The empty Control subkey marks the class as an ActiveX control for hosts that
                // list controls.
                using (Microsoft.Win32.RegistryKey ctrl = key.CreateSubKey("Control"))
                {
                }
                using (Microsoft.Win32.RegistryKey misc = key.CreateSubKey("MiscStatus"))
                {
                    // Writes the combined OLEMISC flags as the decimal string 131473.
                    misc.SetValue("", (OLEMISC_RECOMPOSEONRESIZE | OLEMISC_CANTLINKINSIDE | OLEMISC_INSIDEOUT | OLEMISC_ACTIVATEWHENVISIBLE | OLEMISC_SETCLIENTSITEFIRST).ToString(), Microsoft.Win32.RegistryValueKind.String);
                }
                using (Microsoft.Win32.RegistryKey ToolBoxBitmap32 = key.CreateSubKey("ToolBoxBitmap32")) 
                { 
                    // Toolbox bitmap entry pointing at this assembly's file.
                    ToolBoxBitmap32.SetValue("", Assembly.GetExecutingAssembly().Location + ", 101", Microsoft.Win32.RegistryValueKind.String);
                }
                using (Microsoft.Win32.RegistryKey typelib = key.CreateSubKey("TypeLib"))
                {
                    // Writes the assembly's type library id in braced form.
                    System.Guid libid = System.Runtime.InteropServices.Marshal.GetTypeLibGuidForAssembly(t.Assembly);
                    typelib.SetValue("", libid.ToString("B"), Microsoft.Win32.RegistryValueKind.String);
                }
                using (Microsoft.Win32.RegistryKey version = key.CreateSubKey("Version"))
                {
                    int major;
                    int minor;
                    //NOTE: Need to release the OCX file when debugging or else this will throw an exception because regasm cannot access the file
                    System.Runtime.InteropServices.Marshal.GetTypeLibVersionForAssembly(t.Assembly, out major, out minor);
                    // Writes the type library version as major.minor; for example, major 1 and
                    // minor 0 give "1.0".
                    version.SetValue("", string.Format("{0}.{1}", major, minor));
                }
            }
        }


        /// <summary>
        /// Called when [unregister].
        /// </summary>
        /// <param name="t">The type</param>
        public static void RegasmUnregisterControl(Type t)
        {
            // Deletes the whole CLSID key, including the standard entries and every subkey added
            // during registration.
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + t.GUID.ToString("B"));
        }


        /// <summary>
        /// Flag values of the IObjectSafety options; only the first two are reported by this
        /// control.
        /// </summary>
        public enum ObjectSafetyOptions
        {
            INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001,
            INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002,
            INTERFACE_USES_DISPEX = 0x00000004,
            INTERFACE_USES_SECURITY_MANAGER = 0x00000008
        }

        public int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            // Combines the two flags as 1 | 2 = 3 and reports that value as both supported and
            // enabled. Because riid is ignored, every interface gets the same answer.
            ObjectSafetyOptions options = ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_CALLER | ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_DATA;
            pdwSupportedOptions = (int)options;
            pdwEnabledOptions = (int)options;
            // Zero is S_OK.
            return 0;
        }

        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            // Returns S_OK for any requested options and stores nothing, so a later
            // GetInterfaceSafetyOptions still reports 3.
            return 0;
        }

        #endregion

    }
}
