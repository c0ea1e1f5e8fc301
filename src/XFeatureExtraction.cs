/*
 * Turns captured fingerprint images into FMDs of a requested format, either from a whole FID or
 * from the raw pixels of one of its views. Both methods check the format name first. A bad name is
 * reported as DP_INVALID_PARAMETER inside an XFmdResult, so Enum.Parse only ever sees valid names.
 */
using System;
using System.Runtime.InteropServices;

namespace DPXUru
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("733A2D1B-9F3D-423D-8700-4F2C8E88EAF9")]
    public class XFeatureExtraction : ObjectSafety
    {
        public XFmdResult CreateFmdFromFid(XFid fid, string format)
        {
            //strings instead of enums for COM instantiation
            if (!Enum.IsDefined(typeof(DPUruNet.Constants.Formats.Fmd), format))
            {
                return new XFmdResult(new DPUruNet.DataResult<DPUruNet.Fmd>(DPUruNet.Constants.ResultCode.DP_INVALID_PARAMETER, null));
            }
            return new XFmdResult(DPUruNet.FeatureExtraction.CreateFmdFromFid(fid.Fid, (DPUruNet.Constants.Formats.Fmd)Enum.Parse(typeof(DPUruNet.Constants.Formats.Fmd), format)));
        }

        public XFmdResult CreateFmdFromRaw(XFid fid, string format)
        {
            //strings instead of enums for COM instantiation
            if (!Enum.IsDefined(typeof(DPUruNet.Constants.Formats.Fmd), format) || fid == null)
            {
                return new XFmdResult(new DPUruNet.DataResult<DPUruNet.Fmd>(DPUruNet.Constants.ResultCode.DP_INVALID_PARAMETER, null));
            }

            // The loop overwrites fiv on every pass, so only the last view of the FID is passed on
            // to extraction.
            DPUruNet.Fid.Fiv fiv = null;
            foreach (DPUruNet.Fid.Fiv tmpFiv in fid.Fid.Views)
            {
                fiv = tmpFiv;
            }

            // Pixels, width, height and finger position come from that view, while the CBEFF id
            // and resolution come from the enclosing FID.
            return new XFmdResult(DPUruNet.FeatureExtraction.CreateFmdFromRaw(fiv.RawImage, fiv.FingerPosition, fid.Fid.CbeffId, fiv.Width, fiv.Height, fid.Fid.Resolution, (DPUruNet.Constants.Formats.Fmd)Enum.Parse(typeof(DPUruNet.Constants.Formats.Fmd), format)));
        }
    }
}
