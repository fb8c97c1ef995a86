/*
 * Resolves keys to byte offsets through fixed-width index files, then reads length-prefixed UTF-8
 * records from data files at those offsets. A single-level index maps a key to one record offset.
 * A multi-level index maps it to a "position,count" pair that locates a block of offsets in a
 * companion file, whose path is the index path with ".ind" replaced by ".ofk". Exact matches use
 * the sorted-index searches, while contains, starts-with, greater, lesser and range lookups read
 * the index line by line. The Taraf, Hokm and Mosanef helpers chain lookups over fixed DataPath
 * files and return one tab-separated field.
 */
using System.IO;
using System.Text;
using DataEntityLayer;
using System.Collections.Generic;
using System;

namespace DALFS
{
    public static class Helper
    {

        /// <summary>
        /// Returns the record stored under searchPattern, or "" when the key is not indexed. In the
        /// Single branch the index value is the record offset itself. Otherwise fieldIndex must be
        /// non-null, since reading .Value on null throws, and only the first offset of the key's
        /// .ofk block is read.
        /// </summary>
        public static string FindRecordByKey(string dataFilePath, string searchPattern, string indexFileName, int? fieldIndex = 0, IndexingLevel level = IndexingLevel.Single) {
            //شروع جستجو
            if(level == IndexingLevel.Single) {
                int offset = SingleIndexFile.OffsetOfKey(searchPattern, indexFileName);
                if(offset == -1)
                    return string.Empty;
                // A missing data file yields "" here, after the index has already been searched.
                if(!File.Exists(dataFilePath))
                    return string.Empty;
                using(BinaryReader reader = new BinaryReader(new FileStream(dataFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8)) {
                    // The offset must point at the 7-bit length prefix that
                    // BinaryWriter.Write(string) emits; ReadString reads that prefix and then that
                    // many UTF-8 bytes.
                    reader.BaseStream.Position = offset;
                    return reader.ReadString();
                }
            } else {
                // This branch opens the data file before the lookup and does not check that it
                // exists, so a missing file throws FileNotFoundException instead of returning "".
                using(BinaryReader reader = new BinaryReader(new FileStream(dataFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8)) {
                    int[] offsets = OffokOffsetsByIndexKey(searchPattern, fieldIndex.Value, indexFileName);
                    if(offsets == null || offsets.Length == 0)
                        return string.Empty;
                    reader.BaseStream.Position = offsets[0];
                    return reader.ReadString();
                }
            }
        }

        /// <summary>
        /// شروع مطلب پیدا کردن
        /// </summary>    
        public static string FindRecordByOffset(string dataFilePath, int offset) {

            // Reads one record at a raw byte offset with no index; TernarySearchForTBX uses it for
            // each probe. An offset that is not a record start makes ReadString take the wrong
            // bytes as the length prefix.
            using(BinaryReader reader = new BinaryReader(new FileStream(dataFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8)) {
                reader.BaseStream.Position = offset;
                return reader.ReadString();
            }
        }

        public static void FindRecordsByKey(string dataFilePath, string searchPattern, string indexFileName, int fieldIndex, DelNotifyLine delNotify) {
            // Every offset in the key's .ofk block is handed to DataFile.ReadTBXRecordsByOffsets
            // with no content enum; a failed or empty lookup passes an empty array.
            int[] offsets = OffokOffsetsByIndexKey(searchPattern, fieldIndex, indexFileName);
            DataFile.ReadTBXRecordsByOffsets(dataFilePath, offsets, null, delNotify);
        }
        public static void FindTypedRecordsByKey(string dataFilePath, string searchPattern, string indexFileName, FileLookupType fileType, IndexingLevel indexLevel,Enum objContents, Delegate del) {
            // Offsets come from OffsetsByIndexKey, so any FileLookupType and either index level
            // can select the records.
            int[] offsets = OffsetsByIndexKey(indexFileName, searchPattern, fileType,indexLevel).ToArray();
            DataFile.ReadTBXRecordsByOffsets(dataFilePath, offsets, objContents, del);
        }

       

        /// <summary>
        /// Looks up a key in a multi-level index and returns every offset in its .ofk block.
        /// </summary>
        public static int[] OffokOffsetsByIndexKey(string searchPattern, int fieldIndex, string indexFilePath) {

            // Any exception, from a missing file to a malformed pair, is swallowed, so an error
            // and an absent key both give an empty array.
            try {
                string offokFilePath = indexFilePath.Replace(".ind", ".ofk");
                // The hit is the second tab field of the matching index line; NUL characters left
                // in the fixed-width line are stripped before parsing.
                string offsetInfo = TernarySearch.CompareStringTernary(searchPattern, fieldIndex, indexFilePath).Replace("\0", "");

                if(offsetInfo == "") return new int[0];

                // The value has the form "position,count": "2048,3" gives position 2048 and count
                // 3, which OffokFile.ReadOffsetsAtPosition uses to read the block.
                string[] parts = offsetInfo.Split(',');
                long offsetOffset = int.Parse(parts[0]);
                int offsetCount = int.Parse(parts[1]);

                return OffokFile.ReadOffsetsAtPosition(offokFilePath, offsetOffset, offsetCount);
            } catch { }

            return new int[0];
        }

        /// <summary>
        /// باز گرداندن موقعیت آفست
        /// </summary>     
        public static List<int> OffsetsByIndexKey(string indexFilePath, string searchPattern, FileLookupType lookupType,IndexingLevel level)
        {
            // ExactMatch uses the sorted-index searches and never reads the header; every other
            // lookup type falls through to the line-by-line scan below.
            if (lookupType == FileLookupType.ExactMatch)
            {
                //Its a Morph-File- Multi Value Index
                if (level == IndexingLevel.Multi)
                {
                    // ValueOfKey returns "" for an absent key, otherwise the "position,count" pair
                    // of the key's .ofk block.
                    string byteInfo = MultiIndexFile.ValueOfKey(searchPattern, indexFilePath);
                    if (byteInfo == "") return new List<int>();


                    string[] parts = byteInfo.Split(',');
                    string offokFilePath = indexFilePath.Replace(".ind", ".ofk");
                    long read_position = Int64.Parse(parts[0]);
                    int blockLength = Int32.Parse(parts[1]);
                    int[] Offsets = OffokFile.ReadOffsetsAtPosition(offokFilePath, read_position, blockLength);

                    return new List<int>(Offsets);
                }
                else { //Its a TDB-File- Single Value Index
                    int offset = SingleIndexFile.OffsetOfKey(searchPattern, indexFilePath);
                    if(offset == -1) return new List<int>();
                    return new List<int>(new int[] { offset });
                }   
            }
            using (BinaryReader sr = new BinaryReader(new FileStream(indexFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
            {
            string init = sr.ReadString().Trim();
            string[] headerParts = init.Split('\t');
            int lines = Int32.Parse(headerParts[0].Trim());
            int lineWidth = Int32.Parse(headerParts[1].Trim());
            UTF8Encoding encoding = new UTF8Encoding();

            string[] strParts = null;
            string[] offsetParts = null;
            bool breakForLoop = false;
            if (level==IndexingLevel.Single)
            { //Its a TDB-File- Single Value Index
                List<int> Offsets = new List<int>();
                for (int i = 1; i <= lines; i++)
                {
                    sr.BaseStream.Position = i * lineWidth;
                    string str = encoding.GetString(sr.ReadBytes(lineWidth));

                    // strParts[0] is the key and strParts[1] the record offset; a line with fewer
                    // than two non-empty tab fields throws IndexOutOfRangeException.
                    strParts = str.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);

                    // A lookup type with no case here, such as Range, adds nothing, and the list
                    // comes back empty.
                    switch (lookupType)
                    {
                        case FileLookupType.ContainsMatch:
                            if (strParts[0].Contains(searchPattern))
                                Offsets.Add(Int32.Parse(strParts[1]));
                            break;
                        // Greater and Lesser parse the key and the pattern as Int32 on each line,
                        // so a non-numeric one throws FormatException. Greater has no early exit
                        // and reads every line.
                        case FileLookupType.Greater:
                            if (Int32.Parse(strParts[0]) > Int32.Parse(searchPattern))
                            {
                                Offsets.Add(Int32.Parse(strParts[1]));
                            }
                            break;
                        // Lesser assumes lines are in ascending numeric order of key: it collects
                        // lines while key < pattern and stops at the first that isn't. For
                        // example, keys 3, 7, 12 with pattern "10" collect 3 and 7 and stop at 12.
                        case FileLookupType.Lesser:
                            if (Int32.Parse(strParts[0]) < Int32.Parse(searchPattern))
                            {
                                Offsets.Add(Int32.Parse(strParts[1]));
                                break;
                            }
                            else if (i == 1) return Offsets;
                            // The flag is the only way out of the for loop from inside the switch,
                            // whose break exits just the switch.
                            breakForLoop = true;
                            break;
                        case FileLookupType.StartsWith:
                            if (strParts[0].StartsWith(searchPattern))
                                Offsets.Add(Int32.Parse(strParts[1]));
                            break;
                    }

                    if (breakForLoop)
                    {
                        break;
                    }
                }
                return Offsets;
            }
            //it's a DBREC Multi-index file
            Dictionary<int, int> byteInfo = new Dictionary<int, int>();         
            // Here strParts[1] is a "position,count" pair. byteInfo is keyed by position, so two
            // matching lines with the same position make Dictionary.Add throw ArgumentException.
            for (int i = 1; i <= lines; i++)
            {
                sr.BaseStream.Position = i * lineWidth;
                string str = encoding.GetString(sr.ReadBytes(lineWidth));

                strParts = str.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);

                switch (lookupType)
                {
                    case FileLookupType.ContainsMatch:
                        if (strParts[0].Contains(searchPattern))
                        {
                            offsetParts = strParts[1].Split(',');
                            byteInfo.Add(Int32.Parse(offsetParts[0]), Int32.Parse(offsetParts[1]));
                        }
                        break;
                    case FileLookupType.Greater:
                        if (Int32.Parse(strParts[0]) > Int32.Parse(searchPattern))
                        {
                            offsetParts = strParts[1].Split(',');
                            byteInfo.Add(Int32.Parse(offsetParts[0]), Int32.Parse(offsetParts[1]));
                        }
                        break;
                    case FileLookupType.Lesser:
                        if (Int32.Parse(strParts[0]) < Int32.Parse(searchPattern))
                        {
                            offsetParts = strParts[1].Split(',');
                            byteInfo.Add(Int32.Parse(offsetParts[0]), Int32.Parse(offsetParts[1]));
                            break;
                        }
                        else if (i == 1) return new List<int>();
                        breakForLoop = true;
                        break;
                    case FileLookupType.StartsWith:
                        if (strParts[0].StartsWith(searchPattern))
                        {
                            offsetParts = strParts[1].Split(',');
                            byteInfo.Add(Int32.Parse(offsetParts[0]), Int32.Parse(offsetParts[1]));
                        }
                        break;
                }
                if (breakForLoop)
                    break;
            }

            string offokFilePath = indexFilePath.Replace(".ind", ".ofk");
            return OffokFile.ReadOffsetsAtPositions(offokFilePath, byteInfo);
            }
        }

        /// <summary>
        /// باز گرداندن موقعیت آفست ها
        /// </summary>     
        public static List<int> OffsetsByIndexKeys(string indexFilePath, IList<string> keys, FileLookupType lookupType,IndexingLevel level)
        {
            // For ExactMatch, results are appended in key order, and an offset reached by several
            // keys appears once per key.
            List<int> list = new List<int>();

            if (lookupType == FileLookupType.ExactMatch)
            {
                foreach (string searchPattern in keys)
                {
                    //It's a Morph-File- Multi Value Index
                    if (level == IndexingLevel.Multi)
                    {
                        string byteInfo = MultiIndexFile.ValueOfKey(searchPattern, indexFilePath);
                        if (byteInfo == "") continue;

                        string[] parts = byteInfo.Split(',');
                        string offokFilePath = indexFilePath.Replace(".ind", ".ofk");
                        long read_position = Int32.Parse(parts[0]);
                        int blockLength = Int32.Parse(parts[1]);
                        int[] Offsets = OffokFile.ReadOffsetsAtPosition(offokFilePath, read_position, blockLength);

                        list.AddRange(Offsets);
                        continue;
                    }
                    //Its a TDB-File- Single Value Index
                    int offset = SingleIndexFile.OffsetOfKey(searchPattern, indexFilePath);
                    if (offset == -1) continue;
                    list.Add(offset);
                }

                return list;
            }

            using (BinaryReader sr = new BinaryReader(new FileStream(indexFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
            {
            string init = sr.ReadString().Trim();
            string[] headerParts = init.Split('\t');
            int lines = Int32.Parse(headerParts[0].Trim());
            int lineWidth = Int32.Parse(headerParts[1].Trim());
            UTF8Encoding encoding = new UTF8Encoding();

            string[] strParts = null;
            string[] offsetParts = null;
            int matchIndex = 0;
            if (level == IndexingLevel.Single)
            {    //Its a TDB-File- Single Value Index        
                for (int i = 1; i <= lines; i++)
                {
                    sr.BaseStream.Position = i * lineWidth;
                    string str = encoding.GetString(sr.ReadBytes(lineWidth));

                    strParts = str.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);

                    switch (lookupType)
                    {
                        case FileLookupType.ContainsMatch:
                            // A line matches when Extensions.ContainsAny reports a hit for its key
                            // among keys.
                            if (Extensions.ContainsAny(strParts[0], keys, out matchIndex))
                                     list.Add(Int32.Parse(strParts[1]));
                            break;
                        case FileLookupType.Range:
                            // Range needs exactly two keys, the lower and upper bound, both
                            // inclusive: {"10","20"} selects keys 10 through 20. Any other count
                            // returns null rather than an empty list, but only once a line is
                            // read, so an index with no lines gives an empty list.
                            if (keys.Count != 2)
                                return null;
                            if (Int32.Parse(strParts[0]) >= Int32.Parse(keys[0]) &&
                                Int32.Parse(strParts[0]) <= Int32.Parse(keys[1]))
                                     list.Add(Int32.Parse(strParts[1]));
                            break;
                        case FileLookupType.StartsWith:
                            if (keys.StartsWithPartially(strParts[0]))
                                     list.Add(Int32.Parse(strParts[1]));
                            break;
                    }
                }
                return list;
            }

            //it's a DBREC Multi-value file
            Dictionary<int, int> byteInfo = new Dictionary<int, int>();          
            // Multi-level lines carry "position,count" pairs gathered into byteInfo as above;
            // there is no early exit here, so every line is read.
            for (int i = 1; i <= lines; i++)
            {
                sr.BaseStream.Position = i * lineWidth;
                string str = encoding.GetString(sr.ReadBytes(lineWidth));

                strParts = str.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
 
                switch (lookupType)
                {
                    case FileLookupType.ContainsMatch:
                        if (Extensions.ContainsAny(strParts[0], keys, out matchIndex))
                        {
                            offsetParts = strParts[1].Split(',');
                            byteInfo.Add(Int32.Parse(offsetParts[0]), Int32.Parse(offsetParts[1]));
                        }
                        break;
                    case FileLookupType.Range:
                        if (keys.Count != 2)
                            return null;
                        if (Int32.Parse(strParts[0]) >= Int32.Parse(keys[0]) &&
                            Int32.Parse(strParts[0]) <= Int32.Parse(keys[1]))
                        {
                            offsetParts = strParts[1].Split(',');
                            byteInfo.Add(Int32.Parse(offsetParts[0]), Int32.Parse(offsetParts[1]));
                        }
                        break;
                    case FileLookupType.StartsWith:
                        if (keys.StartsWithPartially(strParts[0]))
                        {
                            offsetParts = strParts[1].Split(',');
                            byteInfo.Add(Int32.Parse(offsetParts[0]), Int32.Parse(offsetParts[1]));
                        }
                        break;
                }
            }

            string offokFilePath = indexFilePath.Replace(".ind", ".ofk");
            return OffokFile.ReadOffsetsAtPositions(offokFilePath, byteInfo);
            }
        }


        /// <summary>
        /// Field 1 of the hadith record found by BHID is the Taraf ID, which TarafHadithMarfo3ByID
        /// resolves. A record with no tab throws IndexOutOfRangeException.
        /// </summary>
        public static string TarafHadithMarfo3ByBHID(string BHID) {
            string hadithRecord = Helper.FindRecordByKey(DataPath.HadithTBX, BHID, DataPath.Hadith_BHIDIndexFile, 0, IndexingLevel.Single);
            if (hadithRecord == "") return "";

            string taraf_MarfoID = hadithRecord.Split('\t')[1];
            if (taraf_MarfoID == "") return "";

            return TarafHadithMarfo3ByID(taraf_MarfoID);
        }

        /// <summary>
        /// Uses the multi-level index, so only the first record for tarafID is read; its field 1 is
        /// returned.
        /// </summary>
        public static string TarafHadithMarfo3ByID(string tarafID) {
            string info = Helper.FindRecordByKey(DataPath.TarafTBX, tarafID, DataPath.Taraf_IDIndexFile, 1, IndexingLevel.Multi);//1 as MarfoID column-number
            if (info == "") return "";

            return info.Split('\t')[1];
        }

        /// <summary>
        /// Each block type has its own data file and BHID index, and OutsideTaraf uses the
        /// multi-level one. Any other block type returns "" without a lookup. The result is field
        /// 3, or "" when the record has fewer than four fields.
        /// </summary>
        public static string TarafBookByBHID(string BHID,BlockType blockType) {
            string record = "";
            switch (blockType)
            {
                case BlockType.MarfoTaraf:   
                    record = FindRecordByKey(DataPath.BookMarfo3TBX, BHID, DataPath.BookMarfo3_BHIDIndexFile, 0, IndexingLevel.Single);
                    break;
                case BlockType.MawkofTaraf: 
                    record = FindRecordByKey(DataPath.BookMawkofTBX, BHID, DataPath.BookMawkof_BHIDIndexFile, 0, IndexingLevel.Single);
                    break;
                case BlockType.MaktoTaraf: 
                    record = FindRecordByKey(DataPath.BookMakto3TBX, BHID, DataPath.BookMakto3_BHIDIndexFile, 0, IndexingLevel.Single);
                    break;
                case BlockType.OutsideTaraf:
                    record = FindRecordByKey(DataPath.BookOutHadithTBX, BHID, DataPath.BookOutHadith_BHIDIndexFile, 0, IndexingLevel.Multi);
                    break;
                default:
                    return "";
            }

            if (record == "") return "";

            string[] parts = record.Split('\t');
            if (parts.Length < 4) return "";

            return parts[3];
        }

        public static string HokmTextBySanadID(string sanadID) {
            string info = Helper.FindRecordByKey(
                DataPath.SanadTBX, sanadID, DataPath.Sanad_IDIndexFile,0, IndexingLevel.Single);
            if (info == "") return "";

            // Field 5 of the Sanad record is the hokm ID; a record with fewer than six tab fields
            // throws IndexOutOfRangeException.
            string hokmID = info.Split('\t')[5];
            if (hokmID == "") return "";

            return HokmTextByHokmID(hokmID);
        }
        public static string HokmTextByHokmID(string hokmID) {
            string info = Helper.FindRecordByKey(
                DataPath.HokmTextTBX, hokmID, DataPath.HokmText_IDIndexFile,0,IndexingLevel.Single);
            if (info == "") return "";

            return info.Split('\t')[1];
        }

        public static string MosanefByBookID(string bookID) {
            string info = Helper.FindRecordByKey(
                DataPath.BooksTBX, bookID, DataPath.Books_IDIndexFile, 0, IndexingLevel.Single);
            if (info == "") return "";

            // Field 2 of the book record; fewer than three fields throws IndexOutOfRangeException.
            return info.Split('\t')[2];
        }
    }
}
