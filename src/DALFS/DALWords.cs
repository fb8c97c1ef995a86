/*
 * Reads fixed-width binary index files and turns separator-delimited text records into entity
 * objects. IndexFile reads a header from the start of a file that gives the record count and
 * record width, then seeks to record n at byte n × width, so data records are numbered from 1
 * after the header slot. MultiIndexFile uses TernarySearch to find an exact key or the first key
 * with a given prefix. It then walks the records that follow and gathers offsets from a companion
 * .ofk file. Extensions holds the parsers (ToBook, ToHadith, ToRawy and others) that map columns
 * by position, some calling Helper lookups for related books and narrators, plus small collection
 * and DataTable helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using DataEntityLayer;
using System.Data;

namespace DALFS
{
    /// <summary>
    /// Static readers for files whose slot 0 holds a header and whose later slots are fixed-width
    /// records, each lineWidth bytes long.
    /// </summary>
    public class IndexFile
    {
        // reads the storage format at index file header like[0\20]different indexfile have different storage details like line size and lines count
        public static int ReadBinaryHeader(string indexFilePath, ref int lineWidth)
        {
            // A missing file gives -1, the same value as an empty file, so callers cannot tell the
            // two cases apart.
            if (!File.Exists(indexFilePath)) return -1;

            BinaryReader sr = new BinaryReader(new FileStream(indexFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8);
            try
            {
                if (sr.BaseStream.Length > 0)
                {
                    // BinaryReader.ReadString reads a length-prefixed string, so the header must
                    // have been written the same way, holding "count<TAB>width". For example,
                    // "3\t64" returns 3 and sets lineWidth to 64.
                    string[] arrHeader = sr.ReadString().Trim().Split('\t');
                    // A malformed header makes int.Parse throw; the finally block still closes the
                    // file and the exception reaches the caller.
                    int linesCount = int.Parse(arrHeader[0].Trim());
                    lineWidth = int.Parse(arrHeader[1].Trim());
                    return linesCount;
                }  
            }
            finally
            {
                sr.Dispose();
            }
            return -1;  // empty file
        }

        // reads a line using the position of the current index
        public static string GetLineAtOffset(int lineNumber, string filePath, int lineWidth)
        {
            if (!File.Exists(filePath))
            {
                // A missing file shows a message box and returns an empty string rather than
                // throwing, so callers see the same result as a blank record.
                MessageBox.Show("File Not Found :" + Path.GetFileName(filePath)); 
                return string.Empty;
            }

            UTF8Encoding enc = new UTF8Encoding();

            BinaryReader sr = new BinaryReader(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8);
            try
            {
                // Record positions are absolute byte offsets, with slot 0 taken by the header. For
                // example, with a width of 64, record 2 starts at byte 128.
                sr.BaseStream.Position = lineNumber * lineWidth;
                // Exactly lineWidth raw bytes are decoded as UTF-8, so any padding inside the
                // record comes back as part of the string.
                return enc.GetString(sr.ReadBytes(lineWidth));                
            }
            finally
            {
                sr.Dispose();
            }
        }

        // reads all lines by reading each record based on lineWidth
        public static string[] GetAllLine(string filePath)
        {
            if (!File.Exists(filePath))
            {
                MessageBox.Show("File Not Found :" + Path.GetFileName(filePath));
                return new string[] { };
            }

            UTF8Encoding enc = new UTF8Encoding();
            // The header is read through a second, separate stream inside ReadBinaryHeader, while
            // this reader stays open for the records; both streams are opened with FileShare.Read.
            BinaryReader sr = new BinaryReader(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8);
            try
            {
                int lineWidth = 0;
                int linesCount = ReadBinaryHeader(filePath, ref lineWidth);
                // An empty or headerless file gives -1, which is clamped to 0 so the result is an
                // empty array instead of an exception.
                if (linesCount < 0) linesCount = 0;
                string[] Result = new string[linesCount];
                for (int i = 1; i <= linesCount; i++)
                {
                    // The loop runs from 1 to count because slot 0 is the header; Result[i - 1]
                    // shifts the output back to a zero-based array. For example, with count 2 and
                    // width 64, it reads bytes 64 to 127 and 128 to 191.
                    sr.BaseStream.Position = (i) * lineWidth;
                    Result[i - 1] = (enc.GetString(sr.ReadBytes(lineWidth))); 
                }
                return Result;
            }
            finally
            {
                sr.Dispose();
            }            
        }
    }

    /// <summary>
    /// Lookups over sorted index files, done through TernarySearch.
    /// </summary>
    public static class MultiIndexFile
    {
        // Find relevant value by search pattern
        public static string ValueOfKey(string searchPattern, string indexFilePath)
        {
            try
            {
                // NUL characters are stripped from the matched line. Any exception from the search
                // or the file read is swallowed, and an empty string is returned instead.
                return TernarySearch.CompareStringTernary(searchPattern, 0, indexFilePath).Replace("\0", "");
            }
            catch { }
            return "";
        }

        // Find relevant values for each search pattern
        public static List<int> ValueOfKeyStart(string searchPattern, string indexFilePath)
        {
            // A set is used so that offsets shared by several matching keys appear only once. The
            // returned list follows the set's enumeration order, not file order.
            HashSet<int> setFilterOffsets = new HashSet<int>();

            try
            {
                // This returns the record number of the first key that starts with searchPattern,
                // or -1 when none does; the scan below relies on the index being sorted so all
                // matches are contiguous.
                int searchIndex = TernarySearch.CompareStringFirstTernary(searchPattern, 0, indexFilePath);
                if (searchIndex == -1)
                {
                    return new List<int>();
                }
                int recordSize = -1;
                int recordsCount = IndexFile.ReadBinaryHeader(indexFilePath, ref recordSize);

                // Getting Matching Offsets
                for (int i = searchIndex; i <= recordsCount; i++)
                {
                    // The offsets file is found by renaming the index path, with ".ind" becoming
                    // ".ofk" and "_IM." becoming "_MM.". For example, "X_IM.ind" becomes
                    // "X_MM.ofk".
                    string ofkFilePath = indexFilePath.Replace(".ind", ".ofk").Replace("_IM.", "_MM.");
                    string currentLine = IndexFile.GetLineAtOffset(i, indexFilePath, recordSize).Trim();
                    string[] arrLine = currentLine.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    // The first record whose key no longer has the prefix ends the scan. A blank
                    // record makes arrLine[0] throw, which the catch below turns into an empty
                    // result.
                    if (!arrLine[0].StartsWith(searchPattern)) break;

                    // The second column holds "position,count", for example "1024,3", meaning
                    // three offsets are read from byte 1024 of the .ofk file.
                    string[] linePosition = arrLine[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    long offsetPos = long.Parse(linePosition[0]);
                    int offsetsCount = int.Parse(linePosition[1]);
                    setFilterOffsets.UnionWith(OffokFile.ReadOffsetsAtPosition(ofkFilePath, offsetPos, offsetsCount));
                }

                return setFilterOffsets.ToList();
            }
            catch { }
            // Any failure during the scan, whether parsing, a short record or file access,
            // discards the offsets gathered so far and returns an empty list.
            return new List<int>();
        }
    }

    /// <summary>
    /// Extension methods that parse delimited records into entities by column position, plus small
    /// collection and DataTable helpers.
    /// </summary>
    public static class Extensions
    {
        // Method to reset arrays of DataRow to Null (remove references)
        public static void Clear(this DS_Main.RawyRow[] ArrDrRawy)
        {
            // The array keeps its length; only each slot is set to null.
            for (int i = 0; i < ArrDrRawy.Length; i++)
            {
                ArrDrRawy[i] = null;
            }
        }

        // An extension method that fills the data column only when the reader value is neither null nor DBNull
        public static void TryParse(this DataRow dr, object readerValue, string ColumnName)
        {
            // Null or DBNull leaves the column's current value unchanged, whether that is its
            // default or an earlier assignment.
            if (readerValue != null && readerValue != DBNull.Value)
            {
                dr[ColumnName] = readerValue;
            }
        }

        /// <summary>
        /// Removes every row whose BlockID is NOT in setBlocks, so the set lists the blocks to
        /// keep.
        /// </summary>
        public static void DeleteBlocks(this DS_Main.HadithOrPageWordsDataTable tblWords, HashSet<int> setBlocks)
        {
            // two-trip deletion for table with records that will be deleted usally fewer than records stayed (Bigger-Faster-Better)
            List<DS_Main.HadithOrPageWordsRow> WordsToDel = new List<DS_Main.HadithOrPageWordsRow>();
            foreach (DS_Main.HadithOrPageWordsRow wordRow in tblWords.Rows)
            {
                // Rows are only collected in this pass because deleting them while enumerating
                // tblWords.Rows would change the collection during the foreach.
                if (!setBlocks.Contains(wordRow.BlockID)) WordsToDel.Add(wordRow);
            }
            foreach (DS_Main.HadithOrPageWordsRow dr in WordsToDel)
            {
                // DataRow.Delete marks a row as deleted (or removes it outright if it was newly
                // added), so changes may still need AcceptChanges to be final.
                dr.Delete();
            }
        }    

        // convert a list to set
        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> lst)
        {
            // Duplicate items collapse into one, using the default equality comparer for T.
            HashSet<T> set = new HashSet<T>();
            foreach (T item in lst)
            {
                set.Add(item);
            }
            return set;
        }

        public static bool HasZeroFrequency(this Word[] ArrWord)
        {
            foreach (Word word in ArrWord)
            {
                // Returns on the first zero-frequency word; an empty array gives false.
                if (word.Frequency == 0) return true;
            }
            return false;
        }

        // remove underscore from string
        public static object RemoveUnderScore(this object objStr)
        {
            // The result is a string boxed as object; a null argument throws on ToString.
            return objStr.ToString().Replace("_", "");
        }

        /// <summary>
        /// Checks whether the key contains any of the keywords stored in a list
        /// </summary>
        /// <param name="key">Single word to be Searched</param>
        /// <param name="list">List of Keywords</param>
        public static bool ContainsAny(this string key, IList<string> list, out int matchIdx)
        {
            // Each keyword is trimmed before the substring test, but the key itself is not. For
            // example, key "abcd" with list [" x ", "bc"] returns true with matchIdx 1.
            for (int i = 0; i < list.Count; i++)
            {
                matchIdx = i;
                if (key.Contains(list[i].Trim())) return true;
            }
            // matchIdx is -1 only when nothing matched, including when the list is empty.
            matchIdx = -1;
            return false;
        }

        // Returns the index of the first item whose split part exactly matches the key
        public static int SplittedIndexOf(this IList<string> list, char splitChar, int splitIdx, string key)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Comparison is exact and case-sensitive. For example, list ["a|1", "b|2"] with
                // '|', 1 and "2" returns 1. An item with fewer than splitIdx + 1 parts throws
                // IndexOutOfRangeException.
                if (list[i].Split(splitChar)[splitIdx] == key) return i;
            }
            return -1;
        }

        // Checks whether any item in the list starts with the key
        public static bool StartsWithPartially(this IList<string> list, string key)
        {
            foreach (string item in list)
            {
                // string.StartsWith(string) uses a culture-sensitive comparison; an empty key
                // matches any item, so a non-empty list returns true.
                if (item.StartsWith(key)) return true;
            }
            return false;
        }

        // Builds an Aya from a line holding its ID and text
        public static Aya ToAyaID(this string currentLine, char charSeparator, int offset, QuranAttributes quranAttrib)
        {
            // Column 0 is the ID and column 1 is the text. Each named attribute returns an Aya
            // with only that one field set, and any other value fills ID, text and offset
            // together.
            string[] arrLine = currentLine.Split(charSeparator);
            switch (quranAttrib)
            {
                case QuranAttributes.IDStr:
                    return new Aya() { ID = arrLine[0] };
                case QuranAttributes.AyaText:
                    return new Aya() { AyaText = arrLine[1] };
                case QuranAttributes.Offset:
                    return new Aya() { Offset = offset };
                case QuranAttributes.AllID:
                    // AllID keeps the whole unsplit line rather than one column.
                    return new Aya() { AyaIdTabText = currentLine };
                default:
                    return new Aya() { ID = arrLine[0], AyaText = arrLine[1], Offset = offset };
            }
        }

        // Builds an Aya from a line holding its sora, ID and number
        public static Aya ToAyaDetails(this string currentLine, char charSeparator, string ayaText, int offset, QuranAttributes quranAttrib)
        {
            // Columns are sora, ID and number in that order; the verse text comes from the ayaText
            // argument, not from the line.
            string[] arrLine = currentLine.Split(charSeparator);
            switch (quranAttrib)
            {
                case QuranAttributes.SoraDetails:
                    return new Aya() { Sora = arrLine[0] };
                case QuranAttributes.IDStr:
                    return new Aya() { ID = arrLine[1] };
                case QuranAttributes.AyaNoDetails:
                    // An empty number column becomes 0, while non-numeric text makes int.Parse
                    // throw.
                    return new Aya() { AyaNo = arrLine[2] == "" ? 0 : int.Parse(arrLine[2]) };
                case QuranAttributes.AyaText:
                    return new Aya() { AyaText = ayaText };
                case QuranAttributes.Offset:
                    return new Aya() { Offset = offset };
                default:
                    return new Aya() { Sora = arrLine[0], ID = arrLine[1], AyaNo = arrLine[2] == "" ? 0 : int.Parse(arrLine[2]), AyaText = ayaText, Offset = offset };
            }
        }

        // Builds an Alem from a line

        public static Alem ToAlemDetails(this string currentLine, char charSeparator, int offset, AlemAttributes alemAttributes)
        {
            // Columns run in this order: ID, name, shohra, rotba, tabaka, death date, rawy ID,
            // aqwal count, wasf rotba. No length check is made, so a line with too few columns
            // throws when a missing column is read.
            string[] arrLine = currentLine.Split(charSeparator);
            switch (alemAttributes)
            {
                case AlemAttributes.AlemID:
                    return new Alem() { ID = arrLine[0] };
                case AlemAttributes.Name:
                    return new Alem() { Name = arrLine[1] };
                case AlemAttributes.Shohra:
                    return new Alem() { Shohra = arrLine[2] };
                case AlemAttributes.Rotba:
                    return new Alem() { Rotba = arrLine[3] == "" ? 0 : int.Parse(arrLine[3]) };
                case AlemAttributes.Tabaka:
                    return new Alem() { Tabaka = arrLine[4] };
                case AlemAttributes.DeathDate:
                    return new Alem() { DeathDate = arrLine[5] };
                case AlemAttributes.RawyID:
                    return new Alem() { RawyID = arrLine[6] };
                case AlemAttributes.AqwalCount:
                    return new Alem() { AqwalCount = arrLine[7] == "" ? 0 : int.Parse(arrLine[7]) };
                case AlemAttributes.WasfRotba:
                    return new Alem() { WasfRotba = arrLine[8] };
                case AlemAttributes.Offset:
                    return new Alem() { Offset = offset };
            }
            // Reached for any attribute not matched above; it fills every field and needs all nine
            // columns.
            return new Alem() { ID = arrLine[0], Name = arrLine[1], Shohra = arrLine[2], Rotba = arrLine[3] == "" ? 0 : int.Parse(arrLine[3]), Tabaka = arrLine[4], DeathDate = arrLine[5], RawyID = arrLine[6], AqwalCount = arrLine[7] == "" ? 0 : int.Parse(arrLine[7]), WasfRotba = arrLine[8], Offset = offset };
        }

        // Builds an Alem saying from a line

        public static AlemQawlDetails ToAlemQawlDetails(this string currentLine, char charSeparator, int offset, AlemQawlAttributes alemAttributes)
        {
            string[] arrLine = currentLine.Split(charSeparator);
            // Lines with fewer than three columns give null, so callers must check for it.
            if (arrLine.Length < 3) return null;
            switch (alemAttributes)
            {
                case AlemQawlAttributes.AlemID:
                    // Empty ID columns become 0 and non-numeric text throws.
                    return new AlemQawlDetails() { AlemID = arrLine[0] == "" ? 0 : int.Parse(arrLine[0]) };
                case AlemQawlAttributes.RawyID:
                    return new AlemQawlDetails() { RawyID = arrLine[1] == "" ? 0 : int.Parse(arrLine[1]) };
                case AlemQawlAttributes.Qawl:
                    return new AlemQawlDetails() { Qawl = arrLine[2] };
                case AlemQawlAttributes.Offset:
                    return new AlemQawlDetails() { Offset = offset };
            }

            return new AlemQawlDetails() { AlemID = arrLine[0] == "" ? 0 : int.Parse(arrLine[0]), RawyID = arrLine[1] == "" ? 0 : int.Parse(arrLine[1]), Qawl = arrLine[2], Offset = offset };
        }


        public static WordDetails ToWord(this string currentLine, char charSeparator, int offset, WordAttributes wordAttributes)
        {
            string[] arrLine = currentLine.Split(charSeparator);
            // Lines with fewer than six columns give null. The attribute value is treated as bit
            // flags, so several fields can be requested at once.
            if (arrLine.Length < 6) return null;
            WordDetails details = new WordDetails();
            // Each flag copies one column. For example, Word | Offset fills only Word and Offset
            // and leaves the rest at their defaults.
            if ((wordAttributes & WordAttributes.Word) == WordAttributes.Word)details.Word = arrLine[0];
            if ((wordAttributes & WordAttributes.Root) == WordAttributes.Root) details.Root = arrLine[1];
            if ((wordAttributes & WordAttributes.Sabeka) == WordAttributes.Sabeka) details.Sabeka = arrLine[2];
            if ((wordAttributes & WordAttributes.Wazn) == WordAttributes.Wazn) details.Wazn = arrLine[3];
            if ((wordAttributes & WordAttributes.Laheka) == WordAttributes.Laheka) details.Laheka = arrLine[4];
            if ((wordAttributes & WordAttributes.Note) == WordAttributes.Note) details.Note = arrLine[5];
            if ((wordAttributes & WordAttributes.Offset) == WordAttributes.Offset)details.Offset = offset;

            // For All, a new fully filled object is returned instead of the one built above, with
            // the same contents.
            if (wordAttributes == WordAttributes.All) return new WordDetails() { Word = arrLine[0], Root = arrLine[1], Sabeka = arrLine[2], Wazn = arrLine[3], Laheka = arrLine[4], Note = arrLine[5], Offset = offset };
            return details;
            
        }
     

        public static Mo3gamWord ToMo3gamWord(this string currentLine, char charSeparator, int offset, Mo3gamWordAttributes Mo3gamWordAttributes)
        {
            string[] arrLine = currentLine.Split(charSeparator);
            // Lines with fewer than seven columns give null. Column 0 is the root, and columns 1
            // to 6 hold one entry each for six sources.
            if (arrLine.Length < 7) return null;
            switch (Mo3gamWordAttributes)
            {
                case Mo3gamWordAttributes.Root:
                    return new Mo3gamWord() { Root = arrLine[0] };
                case Mo3gamWordAttributes.ElMo7eetData:
                    return new Mo3gamWord() { ElMo7eetData = arrLine[1] };
                case Mo3gamWordAttributes.ElFaaqData:
                    return new Mo3gamWord() { ElFaaqData = arrLine[2] };
                case Mo3gamWordAttributes.ElSa7a7:
                    return new Mo3gamWord() { ElSa7a7 = arrLine[3] };
                case Mo3gamWordAttributes.ElNehay:
                    return new Mo3gamWord() { ElNehay = arrLine[4] };
                case Mo3gamWordAttributes.Lesan:
                    return new Mo3gamWord() { Lesan = arrLine[5] };
                case Mo3gamWordAttributes.Tahzeeb:
                    return new Mo3gamWord() { Tahzeeb = arrLine[6] };
                case Mo3gamWordAttributes.Offset:
                    return new Mo3gamWord() { Offset = offset };
            }

            // Any attribute not matched above fills every field from all seven columns.
            return new Mo3gamWord() { Root = arrLine[0], ElMo7eetData = arrLine[1], ElFaaqData = arrLine[2], ElSa7a7 = arrLine[3], ElNehay = arrLine[4], Lesan = arrLine[5], Tahzeeb = arrLine[6], Offset = offset };
        }

        public static Sanad ToSanad(this string currentLine, char charSeparator, int offset)
        {
            string[] arrLine = currentLine.Split(charSeparator);
            Rawy rawy;
            // Lines with fewer than five columns give null. Column 2 holds comma-separated
            // narrator IDs and column 4 the hokm.
            if (arrLine.Length < 5 ) return null;
            List<Rawy> lstRawy = new List<Rawy>();
            string[] arrRowah = arrLine[2].Split(',');
                string ID = "";
                // IDs are read from last to first, so Rowah holds the narrators in reverse column
                // order. For example, "10,20,30" gives narrators 30, 20, 10.
                for (int i = arrRowah.Length - 1; i >= 0; i--)
                { 
                 ID = arrRowah[i];
                // Each ID triggers an index lookup in the narrator data file, followed by ToRawy
                // on the matching line.
                rawy = Helper.FindRecordByKey(DataPath.RawyTBX, ID, DataPath.Rawy_IDIndexFile).ToRawy();
                lstRawy.Add(rawy);
                }
                int hokm = -1;
                // A non-numeric or empty hokm column becomes -1. The SanadID in column 0, by
                // contrast, must parse or int.Parse throws.
                if (!int.TryParse(arrLine[4], out hokm)) hokm = -1;
            
              
            return new Sanad() { SanadID = int.Parse(arrLine[0]), Rowah = lstRawy, Offset = offset, Hokm = hokm};
        }


        public static Hadith ToHadith(this SanadMixed sanadMixed)
        {
            // The hadith is built from the BHID, and then the raw sanad text is copied onto it.
            Hadith hadith = ToSanadHadith(sanadMixed.BHID);
            hadith.Sanad = sanadMixed.Sanad;
            return hadith;
        }

        public static Hadith ToSanadHadith(this string BHID)
        {
            // The BHID has the form "book_hadith". For example, "12_345" gives BookID "12" and
            // HadithID "345". A value with no '_' throws on arrBHID[1].
            string[] arrBHID = BHID.Split('_');

            Hadith hadith = new Hadith();
            if (!String.IsNullOrEmpty(arrBHID[0]))
            {
                hadith.BookID = arrBHID[0];

                // Book fields are set only inside the callback, and a null book is ignored, so
                // those fields stay unset when the lookup supplies nothing.
                Helper.FindTypedRecordsByKey(DataPath.BooksTBX, arrBHID[0], DataPath.Books_IDIndexFile, FileLookupType.EqualsAny, IndexingLevel.Single, null,
                    (DelNotifyBook)delegate(Book currentBook)
                    {
                        if (currentBook == null) return;
                        hadith.BookName = currentBook.BookName;
                        hadith.Author = currentBook.Author;
                        hadith.DeathDate = currentBook.DeathDate;
                        hadith.PrintFormat = currentBook.IsPrinted;
                    }
                    );
            }             
            hadith.HadithID = arrBHID[1];
            // The hadith record is looked up by the full BHID. ClusterID, Sa7abyID, Ehala and
            // Taraf are filled only when the callback runs.
            Helper.FindTypedRecordsByKey(DataPath.HadithTBX, BHID, DataPath.Hadith_BHIDIndexFile, FileLookupType.EqualsAny, IndexingLevel.Single, null,
                (DelNotifyHadith)delegate(Hadith currentHadith)
                {
                    hadith.Taraf = Helper.TarafHadithMarfo3ByBHID(BHID);
                    hadith.ClusterID = currentHadith.ClusterID;
                    hadith.Sa7abyID = currentHadith.Sa7abyID;
                    hadith.Ehala = currentHadith.Ehala;
                }
                );

            return hadith;
        }

        public static Hadith ToHadith(this string currentRecord, char charSeparator, int offset)
        {
            // A null or empty record gives null, while a record with fewer than six columns gives
            // an empty Hadith, so callers must handle both results.
            if (string.IsNullOrEmpty(currentRecord)) return null;
            string[] arrLine = currentRecord.Split(charSeparator);
            if (arrLine.Length < 6) return new Hadith();
            string bookID = arrLine[0];
            // Column 0 holds the BHID in the form "book_hadith"; the book part is used to fetch
            // book details.
            string[] arrBHID = bookID.Split('_');

            Hadith hadith = new Hadith();
            if (!String.IsNullOrEmpty(arrBHID[0]))
            {
                hadith.BookID = arrBHID[0];
                string line = Helper.FindRecordByKey(DataPath.BooksTBX, arrBHID[0], DataPath.Books_IDIndexFile, 0);
                // The book line is split on a tab whatever charSeparator is; ToBook returns null
                // for short lines, and then the book fields stay unset.
                Book currentBook = line.ToBook('\t');
                if (currentBook != null)
                {
                    hadith.BookName = currentBook.BookName;
                    hadith.Author = currentBook.Author;
                    hadith.DeathDate = currentBook.DeathDate;
                    hadith.PrintFormat = currentBook.IsPrinted;
                }
            }
            hadith.HadithID = arrBHID[1];
            hadith.Taraf = Helper.TarafHadithMarfo3ByID(arrLine[1]);
            hadith.ClusterID = arrLine[2];
            hadith.Sa7abyID = arrLine[3];
            // An empty column 3 is replaced by the fixed ID "30002".
            if (arrLine[3] == "") hadith.Sa7abyID = "30002";
            hadith.Ehala = arrLine[4];
            // An empty hokm column becomes -1, while non-numeric text throws.
            if (arrLine[5] != "") hadith.Hokm = int.Parse(arrLine[5]); else hadith.Hokm = -1;
            hadith.Offset = offset;

            return hadith;
        }

        public static Book ToBook(this string currentLine, char charSeparator)
        {
            string[] arrLine = currentLine.Split(charSeparator);
            // Lines with fewer than 14 columns give null; ToHadith relies on this null check.
            if (arrLine.Length < 14) return null;
            string IsPrinted = "";
            // Column 4 equal to "1" after trimming selects the first label; any other value,
            // including blank, selects the second.
            if (arrLine[4].Trim() == "1") IsPrinted = "مطبوع"; else IsPrinted = "مخطوط";

            int recordSize = 0;
            // HadithCount is not read from the line. It is the record count in the header of a
            // per-book index file, and a missing or empty file is treated as 0.
            int recordsCount = IndexFile.ReadBinaryHeader(DataPath.Book_HadithPageNumberFile(arrLine[0]), ref recordSize);
            if (recordsCount == -1) recordsCount = 0;

            // Column 6 is not read here, and the later columns map as follows: 10 edition, 11
            // invest, 12 takhreeg, 13 year.
            return new Book() { BookID = arrLine[0], BookName = arrLine[1], Author = arrLine[2], DeathDate = arrLine[3], CategoryID = arrLine[5], IsPrinted = IsPrinted, HadithCount = recordsCount, Parts = arrLine[7],
                Dar_Nashr = arrLine[8], Country = arrLine[9], Year_Pub = arrLine[13], Edition = arrLine[10], Invest = arrLine[11], Takhreeg = arrLine[12]};
        }

        public static Ma5tot ToMa5tot(this string currenline, char charSeparator)
        {
            // No length check is made, so a line with fewer than seven columns throws.
            string[] arrLine = currenline.Split(charSeparator);
            return new Ma5tot() { Ma5totID = arrLine[0], Ma5totName = arrLine[1], Author = arrLine[2], DeathDate = arrLine[3], NumOfPapers = arrLine[4], MasdarElMa5tot = arrLine[5], NameOFNase5 = arrLine[6] };
        }

        public static SanadMixed ToSanadMixed(this string currentLine, char charSeparator, int offset, SanadMixedAttributes sanadMixedAttrib)
        {
            string[] arrLine = currentLine.Split(charSeparator);
            // Lines with fewer than five columns give null; the field mapping is done in
            // InitSanadMixed.
            if (arrLine.Length < 5) return null;
            return InitSanadMixed(arrLine, offset, sanadMixedAttrib);
        }

        public static Cluster ToCluster(this string currentLine, char charSeparator, int offset, ClusterAttributes clusterAttrib)
        {
            string[] arrLine = currentLine.Split(charSeparator);

            // Lines with fewer than seven columns give null. Columns 1 to 4 hold numeric codes
            // that the private To...Type helpers convert.
            if (arrLine.Length < 7) return null;
            switch (clusterAttrib)
            {
                case ClusterAttributes.ID:
                    return new Cluster() { ID = arrLine[0] };
                case ClusterAttributes.HadithType:
                    return new Cluster() { HadithType = ToHadithType(arrLine[1]) };
                case ClusterAttributes.SonaType:
                    return new Cluster() { SonaType = ToSonaType(arrLine[2]) };
                case ClusterAttributes.HokmType:
                    return new Cluster() { HokmType = ToHokmType(arrLine[3]) };
                case ClusterAttributes.TorokRowaya:
                    return new Cluster() { TorokRowaya = ToTorokRowaya(arrLine[4]) };
                case ClusterAttributes.MokararatCount:
                    // An empty count becomes 0, while non-numeric text throws.
                    return new Cluster() { MokararatCount = arrLine[5] == "" ? 0 : int.Parse(arrLine[5]) };
                case ClusterAttributes.BHID:
                    return new Cluster() { BHID = arrLine[6] };
                case ClusterAttributes.Offset:
                    return new Cluster() { Offset = offset };
            }
            return new Cluster()
            {
                ID = arrLine[0],
                HadithType = ToHadithType(arrLine[1]),
                SonaType = ToSonaType(arrLine[2]),
                HokmType = ToHokmType(arrLine[3]),
                Sa7abaCount = arrLine[4] == "" ? 0 : int.Parse(arrLine[4]),
                TorokRowaya = ToTorokRowaya ( (arrLine[4])),
                MokararatCount = arrLine[5] == "" ? 0 : int.Parse(arrLine[5]),
                BHID = arrLine[6],
                Offset = offset
            };
        }


        public static Cluster ToBookCluster(this string currentLine, char charSeparator, int offset, ClusterAttributes clusterAttrib)
        {
            string[] arrLine = currentLine.Split(charSeparator);

            // Book cluster lines hold book ID, cluster ID, count, BHID, and optionally a fifth
            // taraf column.
            if (arrLine.Length < 4) return null;
            switch (clusterAttrib)
            {
                case ClusterAttributes.BookID:
                    return new Cluster() { BookID = arrLine[0] };
                case ClusterAttributes.ID:
                    return new Cluster() { ID = arrLine[1] };
                case ClusterAttributes.MokararatCount:
                    return new Cluster() { MokararatCount = arrLine[2] == "" ? 0 : int.Parse(arrLine[2]) };
                case ClusterAttributes.BHID:
                    return new Cluster() { BHID = arrLine[3] };
                case ClusterAttributes.Offset:
                    return new Cluster() { Offset = offset };
            }
            // With exactly five columns, TarafID joins cluster ID and column 4. For example,
            // "b\t12\t3\tX\t7" gives "12_7", and any other length gives just "12".
            if (arrLine.Length == 5) return new Cluster() { BookID = arrLine[0], ID = arrLine[1], MokararatCount = arrLine[2] == "" ? 0 : int.Parse(arrLine[2]), BHID = arrLine[3], Offset = offset, TarafID = arrLine[1] + "_" + arrLine[4] };
            else return new Cluster() { BookID = arrLine[0], ID = arrLine[1], MokararatCount = arrLine[2] == "" ? 0 : int.Parse(arrLine[2]), BHID = arrLine[3], Offset = offset, TarafID = arrLine[1] };
        }

        private static SonaType ToSonaType(this string sonaType)
        {
            // Unknown codes, including empty, fall back to Musnad, the same value as "0".
            switch (sonaType)
            {
                case "0":
                    return SonaType.Musnad;
                case "1":
                    return SonaType.Mursal;
                case "2":
                    return SonaType.Moallaq;
                case "3":
                    return SonaType.Moudal;
            }
            return SonaType.Musnad;
        }

        private static HokmType ToHokmType(this string hokmType)
        {
            // Codes "0" to "4" map to named rulings, and anything else, including empty, gives
            // Gharieb.
            switch (hokmType)
            {
                case "0":
                    return HokmType.Saheeh;
                case "1":
                    return HokmType.Hasan;
                case "2":
                    return HokmType.Daqeeq;
                case "3":
                    return HokmType.Bateel;
                case "4":
                    return HokmType.HasanDaqeeq;
            }
            return HokmType.Gharieb;
        }

        private static HadithType ToHadithType(this string hadithType)
        {
            // Only "1" gives Mawqoof; "2" and every other code give Marfoo3.
            switch (hadithType)
            {
                case "2":
                    return HadithType.Marfoo3;
                case "1":
                    return HadithType.Mawqoof;
            }
            return HadithType.Marfoo3;
        }

        private static TorokRowaya ToTorokRowaya(this string torokRowaya)
        {
            // Codes "1" to "3" map to named values, and anything else gives UnKnown.
            switch (torokRowaya)
            {
                case "1":
                    return TorokRowaya.Sa7aba;
                case "2":
                    return TorokRowaya.Ta3een;
                case "3":
                    return TorokRowaya.Solb;
            }
            return TorokRowaya.UnKnown;
        }

        private static string ToWasfRotba(this string rotba)
        {
            // Codes "1" to "5" map to fixed labels, and any other code gives a default label.
            switch (rotba)
            {
                case "1":
                    return "صحابي";
                case "2":
                    return "ثقة حافظ";
                case "3":
                    return "ثقة";
                case "4":
                    return "صدوق حسن الحديث";
                case "5":
                    return "صدوق يهم كثيراً";
            }
            return "مقبول";
        }

        /// <summary>
        /// This method intializes SanadMixed obj. with Attributes
        /// </summary>
        private static SanadMixed InitSanadMixed(string[] arrLineParts, int offset, SanadMixedAttributes sanadMixedAttrib)
        {
            // The attribute is treated as bit flags; each set flag copies one column and unset
            // fields keep their defaults. The caller must supply at least five parts.
            SanadMixed sanadMixed = new SanadMixed();

            if ((sanadMixedAttrib & SanadMixedAttributes.SanadID) == SanadMixedAttributes.SanadID)
            {
                sanadMixed.SanadID = arrLineParts[0];
            }

            if ((sanadMixedAttrib & SanadMixedAttributes.BHID) == SanadMixedAttributes.BHID)
            {
                sanadMixed.BHID = arrLineParts[1];
            }

            if ((sanadMixedAttrib & SanadMixedAttributes.Sanad) == SanadMixedAttributes.Sanad)
            {
                sanadMixed.Sanad = arrLineParts[2];
            }

            if ((sanadMixedAttrib & SanadMixedAttributes.ClusterID) == SanadMixedAttributes.ClusterID)
            {
                sanadMixed.ClusterID = arrLineParts[3];
            }

            if ((sanadMixedAttrib & SanadMixedAttributes.Hokm) == SanadMixedAttributes.Hokm)
            {
                sanadMixed.Hokm = ToHokmType(arrLineParts[4]);
            }

            if ((sanadMixedAttrib & SanadMixedAttributes.Offset) == SanadMixedAttributes.Offset)
            {
                sanadMixed.Offset = offset;
            }
            return sanadMixed;
        }

        /// <summary>
        /// The record is tab-separated and must have at least 27 columns; column 1 and column 25
        /// are not read.
        /// </summary>
        public static Rawy ToRawy(this string currentRecord)
        {
            string[] arrLine = currentRecord.Split('\t');
            Rawy rawy = new Rawy();
            // An empty ID column gives a blank Rawy with no other fields set.
            if (arrLine[0] != "") rawy.ID = int.Parse(arrLine[0]);
            else return new Rawy() ;

            rawy.Name = arrLine[2];
            rawy.Shohra = arrLine[3];
            rawy.Badeel = arrLine[4];
            rawy.Konya = arrLine[5];
            rawy.Lakab = arrLine[6];
            rawy.San3a = arrLine[7];
            rawy.Wasf = arrLine[8];
            rawy.Mazhab = arrLine[9];
            rawy.Nasab = arrLine[10];
            if (arrLine[11] != "") rawy.Rotba = int.Parse(arrLine[11]);
            rawy.WasfRotba = arrLine[12];
            // The value "2124" and empty both leave Tabaka unset, and other values must fit in a
            // byte.
            if (arrLine[13] != "" && arrLine[13] != "2124") rawy.Tabaka = byte.Parse(arrLine[13]);
            // The flag columns count as true whenever they are non-empty, whatever text they
            // contain.
            if (arrLine[14] != "") rawy.E5telat = true;
            if (arrLine[15] != "") rawy.Tadleese = true;
            rawy.DateOfBirth = arrLine[16];
            rawy.DeathYear = arrLine[17];
            // Only the part before '-' is parsed. For example, "63-65" gives Age 63.
            if (arrLine[18] != "") rawy.Age = short.Parse(arrLine[18].Split('-')[0]);
            rawy.BaladEkama = arrLine[19];
            rawy.BaladWafa = arrLine[20];
            rawy.Mawaaly = arrLine[21];
            rawy.Karaba = arrLine[22];
            // Marweyaat comes from column 26, after the flag columns 23 and 24 that are read next.
            if (arrLine[26] != "") rawy.Marweyaat = int.Parse(arrLine[26]);
            if (arrLine[23] != "") rawy.Bokhary = true;
            if (arrLine[24] != "") rawy.Moslem = true;

            return rawy;
        }

    }
}
