/*
 * Imports fingerprint data from other formats through DPUruNet.Importer, taking bytes as an
 * ArrayList and formats as enum member names so COM callers can pass plain values. Each method
 * checks the names with Enum.IsDefined first. A bad name returns a result with
 * DP_INVALID_PARAMETER and no data instead of throwing, so only valid names reach Enum.Parse.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System;

namespace DPXUru
{
    [Guid("803FCBB9-D4BA-48F1-BB36-C6040783B3D1")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class XImporter : ObjectSafety
    {
        public XFmdResult ImportFmd(ArrayList bytes, string formatIn, string formatOut)
        {
            //strings instead of enums for COM instantiation
            if(!Enum.IsDefined(typeof(DPUruNet.Constants.Formats.Fmd), formatIn) ||
                !Enum.IsDefined(typeof(DPUruNet.Constants.Formats.Fmd), formatOut))
            {
                return new XFmdResult(new DPUruNet.DataResult<DPUruNet.Fmd>(DPUruNet.Constants.ResultCode.DP_INVALID_PARAMETER, null));
            }
            // ToArray(typeof(byte)) needs every element to be a boxed byte; an ArrayList holding
            // ints makes the conversion throw InvalidCastException.
            return new XFmdResult(DPUruNet.Importer.ImportFmd
                ((byte[])bytes.ToArray(typeof(byte))
                , (DPUruNet.Constants.Formats.Fmd)Enum.Parse(typeof(DPUruNet.Constants.Formats.Fmd),formatIn)
                , (DPUruNet.Constants.Formats.Fmd)Enum.Parse(typeof(DPUruNet.Constants.Formats.Fmd),formatOut)));
        }

        public XFidResult ImportDpFid(ArrayList bytes, string format, int resolutionIn, int rotate)
        {
            //strings instead of enums for COM instantiation
            if (!Enum.IsDefined(typeof(DPUruNet.Constants.Formats.Fid), format))
            {
                return new XFidResult(new DPUruNet.DataResult<DPUruNet.Fid>(DPUruNet.Constants.ResultCode.DP_INVALID_PARAMETER, null));
            }

            // Any nonzero rotate becomes true, so 1 and -1 both request rotation; resolutionIn is
            // passed on unchecked.
            return new XFidResult(DPUruNet.Importer.ImportDpFid
                ((byte[])bytes.ToArray(typeof(byte))
                , (DPUruNet.Constants.Formats.Fid)Enum.Parse(typeof(DPUruNet.Constants.Formats.Fid), format)
                , resolutionIn, rotate != 0));
        }

        public XFidResult ImportFid(ArrayList bytes, string formatIn)
        {
            //strings instead of enums for COM instantiation
            if (!Enum.IsDefined(typeof(DPUruNet.Constants.Formats.Fid), formatIn))
            {
                return new XFidResult(new DPUruNet.DataResult<DPUruNet.Fid>(DPUruNet.Constants.ResultCode.DP_INVALID_PARAMETER, null));
            }
            // Unlike ImportDpFid, only the source format is given here, with no resolution or
            // rotation.
            return new XFidResult(DPUruNet.Importer.ImportFid
                ((byte[])bytes.ToArray(typeof(byte))
                , (DPUruNet.Constants.Formats.Fid)Enum.Parse(typeof(DPUruNet.Constants.Formats.Fid),formatIn)));
        
        }
 
    }
}
