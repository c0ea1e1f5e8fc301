/*
 * Enumerates the attached fingerprint readers through DPUruNet and hands each one to COM clients
 * wrapped in a new XReader. The underlying collection is kept in a field so Dispose can release it
 * later. Calling Dispose before GetReaders does nothing.
 */
using System;
using System.Collections;
using DPUruNet;
using System.Runtime.InteropServices;

namespace DPXUru
{
    [Guid("CAC5592F-EBA5-487C-AF8A-F35A70FAA33B")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class XReaderCollection : ObjectSafety
    {
        #region Private Members

        private DPUruNet.ReaderCollection m_readers;
        #endregion

        #region Creation & Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="XReaderCollection"/> class.
        /// </summary>
        public XReaderCollection() { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets all available readers.
        /// </summary>
        /// <returns>An ArrayList of XReader objects.</returns>
        public ArrayList GetReaders()
        {
            // Each call enumerates afresh and replaces the field, so Dispose reaches only the
            // collection from the latest call.
            m_readers = DPUruNet.ReaderCollection.GetReaders();
            ArrayList al = new ArrayList();
            foreach (DPUruNet.Reader item in m_readers)
            {
                // The result is a plain ArrayList of XReader objects that COM clients can index.
                al.Add(new XReader(item));
            }

            return al;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            if (m_readers != null)
            {
                m_readers.Dispose();
            }
        }
        #endregion

    }
}
