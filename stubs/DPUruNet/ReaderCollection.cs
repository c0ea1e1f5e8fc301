// Stand-in for the fingerprint reader SDK's .NET assembly, which no package registry serves.

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DPUruNet
{
    /// <summary>
    /// The attached readers: one for each sub-folder of the folder that the environment variable DPURUNET_READERS names.
    /// </summary>
    public class ReaderCollection : IEnumerable<Reader>, IDisposable
    {
        private readonly List<Reader> m_readers = new List<Reader>();

        /// <summary>
        /// Lists the attached readers, by name.
        /// </summary>
        public static ReaderCollection GetReaders()
        {
            ReaderCollection readers = new ReaderCollection();
            string folder = Environment.GetEnvironmentVariable("DPURUNET_READERS");
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                string[] subFolders = Directory.GetDirectories(folder);
                Array.Sort(subFolders, StringComparer.Ordinal);
                foreach (string subFolder in subFolders)
                {
                    readers.m_readers.Add(new Reader(subFolder));
                }
            }

            return readers;
        }

        /// <summary>
        /// Closes every reader.
        /// </summary>
        public void Dispose()
        {
            foreach (Reader reader in m_readers)
            {
                reader.Dispose();
            }
        }

        /// <summary>
        /// Enumerates the readers.
        /// </summary>
        public IEnumerator<Reader> GetEnumerator()
        {
            return m_readers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
