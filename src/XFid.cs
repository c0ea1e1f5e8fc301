/*
 * Exposes a DPUruNet.Fid and its views to COM callers, with byte arrays copied into ArrayLists and
 * images returned as Base64 PNG text. The constructor builds one XFiv per view. Each XFiv can
 * render its raw grayscale pixels as a bitmap, optionally scaled down. XML serialization goes
 * through the library, and DeserializeXml returns a new wrapper.
 */
using System;
using System.Runtime.InteropServices;

namespace DPXUru
{
    [Guid("B5FA0402-865A-4EBF-820A-85E5E3EB3579")]
    [ClassInterface(ClassInterfaceType.None)]
    public class XFid : ObjectSafety, IXFid
    {
        /// <summary>
        /// Filled only by the constructor that takes a Fid. The parameterless constructor leaves it
        /// null, and assigning Fid later does not rebuild it.
        /// </summary>
        private System.Collections.ArrayList m_fivs;
        private DPUruNet.Fid m_fid;

        #region Properties
        public System.Collections.ArrayList Fivs
        {
            get { return m_fivs; }
        }

        /// <summary>
        /// The setter replaces only the underlying Fid, so Fivs still holds the views of the
        /// previous one.
        /// </summary>
        public DPUruNet.Fid Fid
        {
            get { return m_fid; }
            set { m_fid = value; }
        }

        public System.Collections.ArrayList Bytes
        {
            // Each read copies the bytes into a new ArrayList, so edits to the returned list never
            // reach the Fid.
            get { return new System.Collections.ArrayList(m_fid.Bytes); } 
        }

        public int Format 
        { 
            get {return (int)m_fid.Format;} 
        }

        public string Version
        {
            get { return m_fid.Version; }
        }

        public int CbeffId
        {
            get { return m_fid.CbeffId; }
        }

        public int Resolution
        {
            get { return m_fid.Resolution; }
        }

        public int AquisitionLevel
        {
            get { return m_fid.AquisitionLevel; }
        }

        public int Bpp
        {
            get { return m_fid.Bpp; }
        }

        public int CaptureDeviceId
        {
            get { return m_fid.CaptureDeviceId; }
        }

        public int Compression
        {
            get { return m_fid.Compression; }
        }

        public int FingerCount
        {
            get { return m_fid.FingerCount; }
        }

        public int ImageResolution
        {
            get { return m_fid.ImageResolution; }
        }

        public int ScaleUnits
        {
            get { return m_fid.ScaleUnits; }
        }

        public int ScanResolution
        {
            get { return m_fid.ScanResolution; }
        }
        #endregion

        public XFid() { }

        public XFid(DPUruNet.Fid fid)
        {
            m_fid = fid;
            m_fivs = new System.Collections.ArrayList();
            // A null Fid still gets an empty view list, so Fivs is not null after this
            // constructor. XFidResult takes this path when its result carries no data.
            if (fid == null)
            {
                return;
            }
            foreach (DPUruNet.Fid.Fiv fiv in fid.Views)
            {
                m_fivs.Add(new XFiv(fiv));
            }
        }

        public string SerializeXml()
        {
            return DPUruNet.Fid.SerializeXml(m_fid);
        }

        /// <summary>
        /// Uses none of this object's state and returns a separate wrapper around the parsed Fid.
        /// </summary>
        public XFid DeserializeXml(string xml)
        {
            return new XFid(DPUruNet.Fid.DeserializeXml(xml));
        }

        /// <summary>
        /// Wraps one view of a FID; Bitmap renders its raw pixels for display.
        /// </summary>
        [ClassInterface(ClassInterfaceType.AutoDual)]
        [Guid("9D324B94-0931-483C-90DA-2A25AF2D5848")]
        public class XFiv : ObjectSafety
	    {
	        private DPUruNet.Fid.Fiv m_fiv;
	
	        #region Properties
	        public DPUruNet.Fid.Fiv Fiv
	        {
	            get { return m_fiv; }
	            set { m_fiv = value; }
	        }
	
	        public System.Collections.ArrayList Bytes
	        {
	            get { return new System.Collections.ArrayList(m_fiv.Bytes); }
	        }
	
	        public int Height
	        {
	            get { return m_fiv.Height; }
	        }
	
	        public int Width
	        {
	            get { return m_fiv.Width; }
	        }
	
	        public int Depth 
	        {
	            get { return m_fiv.Depth; }
	        }
	
	        public int FingerPosition
	        {
	            get { return m_fiv.FingerPosition; }
	        }
	
	        public string ImpressionType
	        {
	            get { return m_fiv.ImpressionType.ToString(); }
	        }
	
	        public int ViewCount
	        {
	            get { return m_fiv.ViewCount; }
	        }
	
	        public int ViewNumber
	        {
	            get { return m_fiv.ViewNumber; }
	        }
	        #endregion
	
	        public XFiv(DPUruNet.Fid.Fiv fiv)
	        {
	            m_fiv = fiv;
	        }
	
	        /// <summary>
	        /// Returns the view as Base64-encoded PNG bytes. A sizeRatio below 1 shrinks the image,
	        /// and 1 or more keeps the original size. The bitmap and the stream are both disposed
	        /// before the text is returned.
	        /// </summary>
	        public string Bitmap(double sizeRatio = 1.0)
	        {
	            using (System.Drawing.Bitmap image = CreateBitmap(m_fiv.RawImage, m_fiv.Width, m_fiv.Height, sizeRatio))
	            {
	                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
	                {
	                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
	                    return System.Convert.ToBase64String(ms.ToArray());
	                }
	            }
	        }

            private static System.Drawing.Bitmap CreateBitmap(byte[] bytes, int width, int height, double sizeRatio)
	        {
	            // Each grayscale byte becomes three equal colour bytes, so a 2x2 view with 4 bytes
	            // gives 12.
	            byte[] rgbBytes = new byte[bytes.Length * 3];
	
	            for (int i = 0; i <= bytes.Length - 1; i++)
	            {
	                rgbBytes[i * 3] = bytes[i];
	                rgbBytes[(i * 3) + 1] = bytes[i];
	                rgbBytes[(i * 3) + 2] = bytes[i];
	            }

                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
	
	            // Rows are copied one at a time because GDI+ pads each row to a multiple of 4
	            // bytes. For width 250 a source row is 750 bytes but Stride is 752, so one block
	            // copy would shift every later row.
	            for (int i = 0; i <= bmp.Height - 1; i++)
	            {
                    IntPtr p = new IntPtr(bmpData.Scan0.ToInt64() + (bmpData.Stride * i));
	                System.Runtime.InteropServices.Marshal.Copy(rgbBytes, i * bmp.Width * 3, p, bmp.Width * 3);
	            }
	
	            // The pixels must be unlocked before the bitmap is returned, drawn or saved.
	            bmp.UnlockBits(bmpData);

                if (sizeRatio >= 1)
                {
                    return bmp;
                }

                // For sizeRatio 0.5 and a 400x500 view the copy is 200x250. Convert.ToInt32 rounds
                // halves to the nearest even number.
                System.Drawing.Bitmap bmpCopy = new System.Drawing.Bitmap(System.Convert.ToInt32(bmp.Width * sizeRatio), System.Convert.ToInt32(bmp.Height * sizeRatio));
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmpCopy))
                {
                    g.DrawImage(bmp, 0, 0, bmpCopy.Width + 1, bmpCopy.Height + 1);
                }
                // The full-size original is disposed here, so only the scaled copy reaches the
                // caller.
                bmp.Dispose();
                return bmpCopy;
	        }
	    }
    }
}
