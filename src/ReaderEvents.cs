/*
 * Declares the dispatch interface that COM clients sink to receive the reader control's two
 * capture events. Its method names and signatures match the control's event names.
 */
using System;
using System.Runtime.InteropServices;

namespace DPXUru
{
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("93496083-C9C8-47B8-9429-31A0014399FD")]
    public interface ReaderEvents
    {
        [DispId(0x60020006)]
        void On_Captured(XReader reader, XCaptureResult result);

        [DispId(0x60020016)]
        void OnCaptured(XReader reader, XCaptureResult result);
    }
}
