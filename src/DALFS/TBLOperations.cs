/*
 * Looks up and streams rows of fixed-width UTF-8 tables kept as a .tbl file beside a .inf file of
 * widths. A key lookup reads the header of a sorted .ind index file, ternary-searches its rows for
 * an exact ordinal match, and takes the "offset,count" field of that row. It then reads count
 * Int32 row numbers from the .ofk file at that offset and sorts them. FindRecords seeks each row
 * number times the row width in the .tbl, strips NUL padding and hands the text to the caller's
 * callback. OpenTBL skips the index and streams every row.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace DALFS
{
    public static class TBLOperations
    {
        /// <summary>
        /// Receives each decoded row as a string with NUL padding removed, once per row, in read
        /// order.
        /// </summary>
        public delegate void del_Notify(string record);

        /// <summary>
        /// fieldIndex only travels into TernaryProperties.ColumnIndex; the search compares the
        /// first tab field of each index row whatever its value. When the key is not in the index,
        /// no callback fires.
        /// </summary>
        public static void FindRecords(string TBLFileName, string searchPattern, string indexFileName, int fieldIndex, del_Notify delNotify)
        {
            using (BinaryReader reader = new BinaryReader(new FileStream(TBLFileName, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
            {
            System.Collections.SortedList Lens = new System.Collections.SortedList();
            // the array to hold the length of each row of the array
            int rowLength = 1;

            // the encoding to convert from bytes to unicode string
            UTF8Encoding encoding = new UTF8Encoding();

            // The .inf path is the .tbl path with every occurrence of ".tbl" replaced by ".inf".
            using (StreamReader infoReader = new StreamReader(TBLFileName.Replace(".tbl", ".inf"), System.Text.Encoding.UTF8))
            {
                int i = 0;
                // Each line is a width stored under a running key that grows by width + 1, so
                // lines "10", "20", "35" give keys 0, 11 and 32. Because keys rise, the
                // SortedList's last entry is the last line, so the last line must hold the full
                // row width; here rowLength becomes 35. An empty .inf makes GetByIndex(-1) throw.
                while (infoReader.Peek() != -1)
                {
                    // Read all lines at the info file
                    Lens.Add(i, null);
                    string info = infoReader.ReadLine();
                    Lens[i] = int.Parse(info);
                    i += int.Parse(info) + 1;
                }
                rowLength = (int)Lens.GetByIndex(Lens.Count - 1);
            }
            int[] indeceis = GetIdecies(searchPattern, fieldIndex, indexFileName);
            if (indeceis == null)
                return;

            for (int i = 0; i < indeceis.Length; i++)
            {
                // Row numbers times rowLength give byte offsets, so row 0 starts at byte 0.
                reader.BaseStream.Position = indeceis[i] * rowLength;

                // Get the row's bytes
                byte[] bytes = reader.ReadBytes(rowLength);

                // Convert the bytes in to string and remove all null characters
                string record = encoding.GetString(bytes).Replace("\0", "");
                // The callback runs while the .tbl reader is still open, and rows arrive in
                // ascending row order because GetIdecies returns them sorted.
                delNotify(record);
            }
            }
        }

        /// <summary>
        /// Follows the same steps as FindRecords with the given fieldIndex.
        /// </summary>
        public static void FindRecordBySingleLevel(string TBLFileName, string searchPattern, string indexFileName, int fieldIndex, del_Notify delNotify)
        {
            using (BinaryReader reader = new BinaryReader(new FileStream(TBLFileName, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
            {
            System.Collections.SortedList Lens = new System.Collections.SortedList();
            // the array to hold the length of each row of the array
            int rowLength = 1;

            // the encoding to convert from bytes to unicode string
            UTF8Encoding encoding = new UTF8Encoding();

            using (StreamReader infoReader = new StreamReader(TBLFileName.Replace(".tbl", ".inf"), System.Text.Encoding.UTF8))
            {
                int i = 0;
                while (infoReader.Peek() != -1)
                {
                    // Read all lines at the info file
                    Lens.Add(i, null);
                    string info = infoReader.ReadLine();
                    Lens[i] = int.Parse(info);
                    i += int.Parse(info) + 1;
                }
                rowLength = (int)Lens.GetByIndex(Lens.Count - 1);
            }
            int[] indecies = GetIdecies(searchPattern, fieldIndex, indexFileName);
            if (indecies == null)
                return;

            for (int i = 0; i < indecies.Length; i++)
            {
                reader.BaseStream.Position = indecies[i] * rowLength;

                // Get the row's bytes
                byte[] bytes = reader.ReadBytes(rowLength);

                // Convert the bytes in to string and remove all null characters
                string record = encoding.GetString(bytes).Replace("\0", "");
                delNotify(record);
            }
            }
        }



        /// <summary>
        /// Overload that passes fieldIndex 0.
        /// </summary>
        public static void FindRecords(string TBLFileName, string searchPattern, string indexFileName, del_Notify delNotify)
        {
            FindRecords(TBLFileName, searchPattern, indexFileName, 0, delNotify);
        }


        /// <summary>
        /// Returns false only when the .tbl file is missing; a missing .inf still throws from the
        /// StreamReader. rowLength must be positive because the loop advances by it.
        /// </summary>
        public static bool OpenTBL(string TBLFileName, del_Notify delNotify)
        {
            if (!File.Exists(TBLFileName))
                return false;

            int rowLength = 0;
            SortedList Lens = new SortedList();
            using (StreamReader infoReader = new StreamReader(TBLFileName.Replace(".tbl", ".inf"), System.Text.Encoding.UTF8))
            {
                int i = 0;
                while (infoReader.Peek() != -1)
                {
                    // Read all lines at the info file
                    Lens.Add(i, null);
                    string info = infoReader.ReadLine();
                    Lens[i] = int.Parse(info);
                    i += int.Parse(info) + 1;
                }
                rowLength = (int)Lens.GetByIndex(Lens.Count - 1);
            }

            UTF8Encoding encoding = new UTF8Encoding();
            using (BinaryReader reader = new BinaryReader(new FileStream(TBLFileName, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
            {
                // recieves the bytes
                byte[] bytes = new byte[rowLength];
                long fileLength = reader.BaseStream.Length;
                // j counts bytes, so 100 bytes at width 35 give rows at 0, 35 and 70, the last one
                // only 30 bytes long.
                for (int j = 0; j < fileLength; j += rowLength)
                {
                    bytes = reader.ReadBytes(rowLength);
                    delNotify(encoding.GetString(bytes).Replace("\0", ""));
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the indecies of the first col in the Table File by ParamConstraint
        /// </summary>
        /// <param name="searchPattern"></param>
        /// <param name="fieldIndex"></param>
        /// <param name="indexFilePath"></param>
        /// <returns>Indecies List of Type Integer</returns>
        public static int[] GetIdecies(string searchPattern, int fieldIndex, string indexFilePath)
        {
            // The .ofk path is the index path with ".ind" replaced by ".ofk"; null means the key
            // is absent from the index.
            string offsetFilePath = indexFilePath.Replace(".ind", ".ofk");
            string resultStringLoc = CompareStringTernary(searchPattern, fieldIndex, indexFilePath);      //by using Ternary Search 31-08-2017
            if (resultStringLoc == "")
            {
                return null;
            }
            // The index row's second field reads "offset,count", so "1200,3" reads 3 row numbers
            // starting at byte 1200 of the .ofk file.
            int rowCount = Convert.ToInt32(resultStringLoc.Substring(resultStringLoc.IndexOf(",") + 1), 10);
            string resultOffset = resultStringLoc.Substring(0, resultStringLoc.IndexOf(","));
            return ExtractTBLOffsets(offsetFilePath, int.Parse(resultOffset), rowCount);
        }

        /// <summary>
        /// Returns the Int32 values read at offset as comma-separated text in file order; the final
        /// ToString drops the trailing comma.
        /// </summary>
        private static string ExtractTBLOffsets(string CompressedFilePath, string offset, int rowCount)
        {
            BinaryReader br = new BinaryReader(new FileStream(CompressedFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8);
            StringBuilder offsetCSV = new StringBuilder();
            br.BaseStream.Position = int.Parse(offset);
            byte[] bytes = new byte[rowCount * 32];

            bytes = br.ReadBytes(rowCount * 32);
            MemoryStream stream = new MemoryStream(bytes);
            br.Close();

            br = new BinaryReader(stream, Encoding.UTF8);
            for(int i = 0; i < rowCount; ++i)
            {
                offsetCSV.Append(br.ReadInt32().ToString() + ",");
            }
            

            return offsetCSV.ToString(0, offsetCSV.Length - 1);
        }

        private static int[] ExtractTBLOffsets(string CompressedFilePath, int offset, int rowCount)
        {
            // Reads rowCount * 32 bytes, though ReadInt32 consumes only rowCount * 4. ReadBytes
            // returns fewer bytes near the end of the file without throwing, but ReadInt32 throws
            // EndOfStreamException if fewer than rowCount * 4 arrived.
            byte[] bytes = new byte[rowCount * 32];
            using (BinaryReader br = new BinaryReader(new FileStream(CompressedFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8, false))
            {
                br.BaseStream.Position = offset;
                bytes = br.ReadBytes(rowCount * 32);
            }

            BinaryReader br2 = new BinaryReader(new MemoryStream(bytes), Encoding.UTF8);
            int[] index = new int[rowCount];

            for (int i = 0; i < rowCount; ++i)
            {
                index[i] = br2.ReadInt32();
            }
            // Sorted ascending so FindRecords seeks forward through the .tbl file.
            Array.Sort<int>(index);
            
            return index;
        }

        /// <summary>
        /// Scans the whole index file for keys containing Pattern anywhere and collects the trimmed
        /// text after each key's first tab. The first line's second tab field gives lineWidth, and
        /// each read takes lineWidth * LinesPerBlock chars, with BUFFER_SIZE being 7,864,320.
        /// </summary>
        private static StringCollection CompareAPartOfStringOrdinary(string FilePath, string Pattern)
        {
            int BUFFER_SIZE = 1024 * 1024 * 15 / 2;
            StringCollection ret = new StringCollection();
            int lineWidth = 0;

            // Latin-1 reads each byte as one char, so that a block turns back into the same bytes below
            StreamReader BR = new StreamReader(FilePath, Encoding.GetEncoding(28591));
            string Width = BR.ReadLine();
            string[] arrWidth = Width.Split('\t');
            lineWidth = int.Parse(arrWidth[1]);

            int LinesPerBlock = BUFFER_SIZE / lineWidth;
            int LinesCounter = 0;
            string LN = "";
            int found = 0;
            int readCount = 0;

            while (!(BR.Peek() == -1)) //Get Each Line then verify it
            {
                // An exception anywhere in a block, such as a line with no tab making Substring
                // fail, abandons the rest of that block, and the loop reads the next one.
                try
                {
                    Char[] Blocks = null;
                    Blocks = new Char[lineWidth * LinesPerBlock];

                    readCount = BR.ReadBlock(Blocks, 0, lineWidth * LinesPerBlock);

                    Byte[] B_Array = null;
                    B_Array = new Byte[readCount];

                    //fill all bytes into Buffer
                    for (int i = 0; i < readCount; i++)
                        B_Array[i] = Convert.ToByte(Blocks[i]);

                    MemoryStream MS = new MemoryStream(B_Array);
                    StreamReader m_streamReader = new StreamReader(MS, Encoding.UTF8);
                    String LineN = "";
                    String Key = "";

                    while (!(m_streamReader.Peek() == -1))
                    {
                        //Read Line From Buffer
                        LN = m_streamReader.ReadLine();

                        //Get the Key of the Line
                        Key = LN.Substring(0, LN.IndexOf("\t")); //just return the key part 

                        // IndexOf(string) with no comparison type compares using the current
                        // culture, unlike the ordinal comparisons of the ternary search.
                        if (Key.IndexOf(Pattern) != -1)
                        {
                            LineN = LN.Substring(LN.IndexOf("\t") + 1).Trim();
                            ret.Add(LineN);
                            found++;
                        }

                        LinesCounter++;
                    }
                    m_streamReader.Close();
                }
                catch
                {
                }
            }

            BR.Close();
            return ret;
        }


        /// <summary>
        /// Recursive searching Method for ternary search
        /// </summary>
        /// <param name="Start">Starting limit of search</param>
        /// <param name="End">Ending limit of search</param>
        /// <param name="prop">The search pattern, file path and line width to process</param>
        /// <returns>position of the row of the key</returns>
        private static int Ternary_Search(int Start, int End, TernaryProperties prop)
        {
            string target = "";
            int parts = 0;
            int upperPart = 0;
            int lowerPart = 0;
            // Searches rows Start through End inclusive of a file sorted ascending by ordinal
            // order of each row's first tab field. Each pass reads the row one third in; if the
            // pattern is not greater, the range ends there, otherwise the two-thirds row decides
            // between the middle and upper third. With Start 1 and End 10, parts is 3 and row 4 is
            // read; a larger pattern then reads row 7 and moves to 5..7 or 8..10. With fewer than
            // three rows left parts is 0, so each pass closes the range at Start or advances Start
            // by one.
            while (Start < End)
            {
                parts = (End - Start) / 3;
                lowerPart = Start + parts;
                target = Get_Position(lowerPart, prop.FilePath, prop.LineLength).Trim();

                if (!(string.CompareOrdinal(prop.SearchPattern, target) > 0))
                {
                    End = lowerPart;
                    continue;
                }
                else
                {
                    upperPart = lowerPart + parts;
                    target = Get_Position(upperPart, prop.FilePath, prop.LineLength).Trim();
                    if (!(string.CompareOrdinal(prop.SearchPattern, target) > 0))
                    {
                        Start = lowerPart + 1;
                        End = upperPart;
                        continue;
                    }
                    else
                    {
                        Start = upperPart + 1;
                        continue;
                    }
                }
            }
            // When the range starts non-empty, no step moves Start past End, so the loop ends with
            // Start equal to End and this reads the one remaining candidate; -1 means no key
            // equals the pattern exactly.
            if (Start == End)
                target = Get_Position(Start, prop.FilePath, prop.LineLength).Trim();

            if (string.CompareOrdinal(prop.SearchPattern, target) == 0)
                return Start;
            else
                return -1;
        }

        /// <summary>
        /// Returns Index at certain Location reserved
        /// </summary>
        /// <param name="position"></param>
        /// <param name="FilePath"></param>
        /// <param name="Line_Width"></param>
        /// <returns></returns>
        private static string Get_Position(int position, string FilePath, int Line_Width)
        {
            // Opens the index file on every call, seeks to position * Line_Width and returns the
            // first non-empty tab field of that row; a missing file yields an empty string.
            if (!File.Exists(FilePath))
                return string.Empty;

            UTF8Encoding utf8Encode = new UTF8Encoding();
            BinaryReader br = new BinaryReader(new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8);
            br.BaseStream.Position = position * Line_Width;
            string[] rec = utf8Encode.GetString(br.ReadBytes(Line_Width)).Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
            br.Close();
            return rec[0];
        }

        #region Compare using Ternary
        /// <summary>
        /// Compare two STrings Using Ternary Search Algorithm
        /// </summary>
        /// <param name="searchPattern"></param>
        /// <param name="columnIndex"></param>
        /// <param name="indexFilePath"></param>
        /// <returns></returns>
        private static string CompareStringTernary(string searchPattern, int columnIndex, string indexFilePath)
        {
            int Line_Width = 0;
            int lineCount = 0;
            int tabInd = -1;  // the first ind of the table

            //Reading the First line of the file that contain Width and LineCount
            BinaryReader br = new BinaryReader(new FileStream(indexFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8);
            // The header is a length-prefixed string from BinaryReader.ReadString, holding the
            // line count and row width separated by a tab. Rows are addressed as index *
            // Line_Width, so row 0 holds the header and the search covers rows 1 to lineCount.
            string[] arr = br.ReadString().Trim().Split('\t');
            lineCount = int.Parse(arr[0].Trim());
            Line_Width = int.Parse(arr[1].Trim());
            br.Close();

            TernaryProperties tProp = new TernaryProperties()
            {
                ColumnIndex = columnIndex,
                FilePath = indexFilePath,
                LineLength = Line_Width,
                SearchPattern = searchPattern,
                LineCount = lineCount
            };


            tabInd = Ternary_Search(1, tProp);

            if (tabInd < 0)
                return "";

            if (!File.Exists(indexFilePath))
                return string.Empty;

            using (FileStream fileStream = new FileStream(indexFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                UTF8Encoding utf8Encode = new UTF8Encoding();

                BinaryReader streamReader = new BinaryReader(fileStream, Encoding.UTF8);
                fileStream.Position = tabInd * Line_Width;
                string TheItem = utf8Encode.GetString(streamReader.ReadBytes(Line_Width)).Trim();
                string[] resLine = TheItem.Split('\t');

                fileStream.Close();
                streamReader.Close();
                // The second tab field, with NUL padding removed, is the "offset,count" text that
                // GetIdecies splits.
                return resLine[1].Replace("\0", "");
            }

        }

        /// <summary>
        /// the Global Ternary Search to excute the recursive session
        /// with True Value
        /// </summary>
        /// <param name="StartIndex"></param>
        /// <param name="Tprop"></param>
        /// <returns></returns>
        private static int Ternary_Search(int StartIndex, TernaryProperties Tprop)
        {
            // Searches from StartIndex through LineCount inclusive.
            return Ternary_Search(StartIndex, Tprop.LineCount, Tprop);
        }
        #endregion
    }
}
