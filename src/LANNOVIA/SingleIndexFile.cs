/*
 * Maps a key to a data-file offset through a single-level index. The search returns the matching
 * line's second field, which is parsed as Int32, and any miss, parse error or exception yields -1.
 */
using System;
using DataEntityLayer;
namespace DALFS{
    public static class SingleIndexFile
    {
        /// <summary>
        /// Ternary Search in index file to find offset
        /// </summary>
        public static int OffsetOfKey(string searchPattern, string indexFilePath)
        {
            try
            {
                string compareStr = TernarySearch.CompareStringTernary(searchPattern, 0, indexFilePath).Replace("\0", "");//0=BHID     
                if (String.IsNullOrEmpty(compareStr))
                    return -1;
                else
                    return Int32.Parse(compareStr);
            }
            catch { }
            return -1;
        }
    }
}
