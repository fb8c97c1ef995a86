using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DALFS
{
    /// <summary>
    /// Contains methods for reading Offok file word by word
    /// </summary>
    public static class OffokFile
    {
        /// <summary>
        /// Reads one offset at the given position
        /// </summary>
        /// <param name="ofkFilePath"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static string ReadOffsetAtPosition(string ofkFilePath, int offset)
        {            

            // offset must point at a BinaryWriter string: a 7-bit encoded length prefix, then
            // UTF-8 bytes. The file is reopened on every call; FileShare.Read lets other readers
            // keep it open.
            using (BinaryReader br = new BinaryReader( new FileStream(ofkFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
            {
                br.BaseStream.Position = offset;
                return br.ReadString();
            }
        }

        public static int[] ReadOffsetsAtPosition(string ofkFilePath, long offset, int rowCount)
        {
            using (BinaryReader br = new BinaryReader(new FileStream(ofkFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
            {
                int[] arr = new int[rowCount];
                br.BaseStream.Position = offset;
                for (int i = 0; i < arr.Length; i++)
                {
                    // Each entry is a length-prefixed decimal string. Non-numbers throw
                    // FormatException, and reading past the end throws EndOfStreamException. A
                    // rowCount of 0 gives an empty array.
                    arr[i] = int.Parse(br.ReadString());
                }
                return arr;
            }
        }

        /// <summary>
        /// Reads the offsets stored at each offset key in the dictionary, as many as its value.
        /// eg. a dictionary with key 1002; value = 20 will return the 20 offsets stored from position 1002
        /// </summary>
        /// <param name="ofkFilePath"></param>
        /// <param name="dictOffsetCount"></param>
        /// <returns></returns>
        public static List<int> ReadOffsetsAtPositions(string ofkFilePath, Dictionary<int, int> dictOffsetCount)
        {
            List<int> newIndeces = new List<int>();
            using (BinaryReader br = new BinaryReader(new FileStream(ofkFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
            {
                // Results are appended in dictionary enumeration order, not offset order. One open
                // file serves all the seeks.
                foreach (int offset in dictOffsetCount.Keys)
                {
                    br.BaseStream.Position = offset;

                    for (int i = 0; i < dictOffsetCount[offset]; i++)
                    {
                        newIndeces.Add(int.Parse(br.ReadString()));
                    }
                }
                return newIndeces;
            }
        }
    }
}
