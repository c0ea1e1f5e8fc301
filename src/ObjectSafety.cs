/*
 * Base class for every COM-visible wrapper here. It implements IObjectSafety by reporting one
 * fixed pair of flags for any interface id and by ignoring requests to change them, so all the X
 * wrappers inherit the same answer.
 */
using System;
using System.Runtime.InteropServices;

namespace DPXUru
{
    public class ObjectSafety : IObjectSafety
    {
        public enum ObjectSafetyOptions
        {
            INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001,
            INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002,
            INTERFACE_USES_DISPEX = 0x00000004,
            INTERFACE_USES_SECURITY_MANAGER = 0x00000008,
        }

    	#region IObjectSafety Members

        public int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
               // The two flags combine to 3, and that value is reported as both supported and
               // enabled whatever riid is; 0 is returned as the status.
               ObjectSafetyOptions Options = ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_CALLER | ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_DATA;
               pdwSupportedOptions = (int)Options;
               pdwEnabledOptions = (int)Options;
               return 0;
        
        }

        /// <summary>
        /// Neither the mask nor the requested options are stored, so later Get calls still report
        /// 3.
        /// </summary>
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
               return 0;
        }

        #endregion
    }
}
