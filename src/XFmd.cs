/*
 * Exposes a DPUruNet.Fmd and its minutiae views to COM callers, with byte arrays copied into
 * ArrayLists and each view wrapped in an XFmv. Unlike XFid, the views are wrapped on each read of
 * Fmvs, not once in the constructor, so they always match the current Fmd even after the setter
 * replaces it. XML serialization goes through the library, and DeserializeXml builds a new
 * wrapper.
 */
using System;
using System.Runtime.InteropServices;

namespace DPXUru
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("EF84894C-1C02-4ECD-8602-E64D85E97557")]
    public class XFmd : ObjectSafety, IXFmd
    {
        /// <summary>
        /// Null after the parameterless constructor until Fmd is assigned. XComparison and
        /// XEnrollment read it through the Fmd property when matching or enrolling.
        /// </summary>
        private DPUruNet.Fmd m_fmd;

        #region Properties
        public DPUruNet.Fmd Fmd
        {
            get { return m_fmd; }
            set { m_fmd = value; }
        }

        public System.Collections.ArrayList Bytes
        {
            get { return new System.Collections.ArrayList(m_fmd.Bytes); } 
        }

        public int Format 
        { 
            get {return (int)m_fmd.Format;} 
        }

        public string Version
        {
            get { return m_fmd.Version; }
        }

        public int Width
        {
            get { return m_fmd.Width; }
        }

        public int ViewCount 
        {
            get { return m_fmd.ViewCount; }
        }

        public int Height
        {
            get { return m_fmd.Height; }
        }

        public int CaptureEquipmentIds
        {
            get { return m_fmd.CaptureEquipmentIds; }
        }

        public int CaptureEquipmentComp
        {
            get { return m_fmd.CaptureEquipmentComp; }
        }

        public System.Collections.ArrayList Fmvs
        {
            get
            {
                // A new list of new XFmv objects is built on each read, so two reads give
                // different objects for the same views.
                System.Collections.ArrayList fmvs = new System.Collections.ArrayList();
                foreach (DPUruNet.Fmd.Fmv fmv in m_fmd.Views)
                {
                    fmvs.Add(new XFmv(fmv));
                }

                return fmvs;
            }
        }
        #endregion

        public XFmd() { }

        public XFmd(DPUruNet.Fmd fmd)
        {
            m_fmd = fmd;
        }

        public string SerializeXml()
        {
            return DPUruNet.Fmd.SerializeXml(m_fmd);
        }

        /// <summary>
        /// Uses none of this object's state; the result is a separate wrapper around the parsed
        /// Fmd.
        /// </summary>
        public XFmd DeserializeXml(string xml)
        {
            return new XFmd(DPUruNet.Fmd.DeserializeXml(xml));
        }

        /// <summary>
        /// Wraps one minutiae view and reads every value straight from the library object on each
        /// access.
        /// </summary>
        [ClassInterface(ClassInterfaceType.AutoDual)]
        [Guid("36C6859B-8543-4DBF-9C37-24E30CB6CAFA")]
        public class XFmv : ObjectSafety
	    {
	        private DPUruNet.Fmd.Fmv m_fmv;
	
	        #region Properties
	        public DPUruNet.Fmd.Fmv Fmv
	        {
	            get { return m_fmv; }
	            set { m_fmv = value; }
	        }
	
	        public System.Collections.ArrayList Bytes
	        {
	            get { return new System.Collections.ArrayList(m_fmv.Bytes); } 
	        }
	
	        public int FingerPosition
	        {
	            get { return m_fmv.FingerPosition; }
	        }
	
	        public int MinutiaeCount
	        {
	            get { return m_fmv.MinutiaeCount; }
	        }
	
	        public int Quality 
	        {
	            get { return m_fmv.Quality; }
	        }
	
	        public int ViewNumber
	        {
	            get { return m_fmv.ViewNumber; }
	        }
	        #endregion
	
	        public XFmv(DPUruNet.Fmd.Fmv fmv)
	        {
	            m_fmv = fmv;
	        }
	    }
    }
}
