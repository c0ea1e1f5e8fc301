/*
 * Declares the callback signature that both capture events of the reader control use.
 */
namespace DPXUru
{
    public delegate void FingerprintCaptured(XReader reader, XCaptureResult result);
}
