/*
 * Finds keys in sorted fixed-width index files by narrowing a range of line numbers.
 * IndexFile.ReadBinaryHeader gives the line count and width. Lines are fetched through
 * IndexFile.GetLineAtOffset and compared by their first tab field in ordinal order, so the file
 * must be sorted that way. CompareStringTernary turns an exact hit into the line's second field.
 * CompareStringFirstTernary returns the number of a line whose key starts with the pattern, using
 * CompareMika.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
namespace DALFS {
    /// <summary>
    /// Provides a Ternary Search Algorithm for rapid searches in large index data files
    /// </summary>
    public static class TernarySearch {
        /// <summary>
        /// Returns the second tab field of the line whose first field equals searchPattern
        /// ordinally, or "" when none does.
        /// </summary>
        public static string CompareStringTernary(string searchPattern, int columnIndex, string indexFilePath) {
            int lineLength = 0;
            int Result = -1;

            int totalLines = IndexFile.ReadBinaryHeader(indexFilePath, ref lineLength);  // مشخص کردن طول خط و تعداد خطوط

            TernaryProperties p = new TernaryProperties()
            {
                ColumnIndex = columnIndex,
                FilePath = indexFilePath,
                LineLength = lineLength,
                SearchPattern = searchPattern,
                LineCount = totalLines
            };

            Result = Search(1, p);

            if(Result >= 0) {
                if(!File.Exists(indexFilePath)) {
                    MessageBox.Show("File Not Found :" + Path.GetFileName(indexFilePath));
                    return string.Empty;
                }
                FileStream files = new FileStream(indexFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                try {
                    UTF8Encoding encoding = new UTF8Encoding();
                    BinaryReader reader = new BinaryReader(files, Encoding.UTF8);
                    files.Position = (Result) * lineLength; //محل قرار گیری موقعیت خطما در فایل را مشخص میکند
                    string foundLine = encoding.GetString(reader.ReadBytes(lineLength)).Trim(); //متن یک خط را به گونه واجد آغاز به پایان می خواند
                    string[] Parts = foundLine.Split('\t');
                    files.Close();
                    reader.Close();
                    return Parts[1];
                } finally {
                    if(files != null) files.Dispose();
                }
            } else {
                return "";
            }
        }


        /// <summary>
        /// Returns the number of a line whose key starts with searchPattern, or -1.
        /// </summary>
        public static int CompareStringFirstTernary(string searchPattern, int columnIndex, string indexFilePath) {
            int lineLength = 0;

            int totalLines = IndexFile.ReadBinaryHeader(indexFilePath, ref lineLength);

            TernaryProperties p = new TernaryProperties() {
                ColumnIndex = columnIndex,
                FilePath = indexFilePath,
                LineLength = lineLength,
                SearchPattern = searchPattern,
                LineCount = totalLines
            };

            return SearchStartingWith(1, p.LineCount, new TernaryValues(), p);
        }


        /// <summary>
        /// Ternary Search in file
        /// </summary>
        public static int Search(int Start, int End, TernaryProperties prop) {
            string target = "";
            int parts = 0;
            int lowerPart = 0;
            int upperPart = 0;

            while(Start < End)
            {
                parts = (End - Start) / 3;
                lowerPart = Start + parts;
                target = IndexFile.GetLineAtOffset(lowerPart, prop.FilePath, prop.LineLength).Trim();
                target = target.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries)[0];

                if(String.CompareOrdinal(prop.SearchPattern, target) < 0)
                    End = lowerPart;  // تعیین پیمایش پایان
                else if(String.CompareOrdinal(prop.SearchPattern, target) > 0)
                {
                    upperPart = lowerPart + parts;
                    // شروع محاسبه موقعیت سمت راست
                    target = IndexFile.GetLineAtOffset(upperPart, prop.FilePath, prop.LineLength).Trim();
                    target = target.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries)[0];

                    if(String.CompareOrdinal(prop.SearchPattern, target) <= 0)
                    {
                        Start = lowerPart + 1;  // تعیین پیمایش آغاز
                        End = upperPart;    // تعیین پیمایش پایان
                    } else  // مقایسه نباشد
                        Start = upperPart + 1; // تعیین پیمایش آغاز
                } else  
                    Start = End = lowerPart;  // تعیین پیمایش آغاز و پایان
            }
            // Start equals End after the loop unless the range was empty from the outset; then
            // target stays "" and any non-empty pattern gives -1.
            if(Start == End) {
                // شروع فبت فایل
                target = IndexFile.GetLineAtOffset(Start, prop.FilePath, prop.LineLength).Trim();
                target = target.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries)[0];
            }
            if(String.CompareOrdinal(prop.SearchPattern, target) == 0) return Start;
            else return -1;
        }

        /// <summary>
        /// Ternary Search in file
        /// </summary>
        public static int SearchStartingWith(int Start, int End, TernaryValues currentValues, TernaryProperties prop) {
            string target = "";
            int parts = 0;
            int lowerPart = 0;

            while(Start + 1 < End)
            {
                parts = (End - Start) / 3;
                if(parts == 0) {
                    parts = 1;  // End - Start is 2: probe the middle line
                }
                lowerPart = Start + parts;
                target = IndexFile.GetLineAtOffset(lowerPart, prop.FilePath, prop.LineLength).Trim();
                target = target.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries)[0];

                if(String.CompareOrdinal(target, prop.SearchPattern) == 0) {
                    Start = End = lowerPart;
                } else {
                    int cmpRes = CompareMika(target, prop.SearchPattern);
                    if(cmpRes == 1)
                        End = lowerPart;  // تعیین پیمایش پایان
                    else  // -1, or 0 for a key that is a proper prefix of the pattern: both sort before it
                        Start = lowerPart; // تعیین پیمایش آغاز
                }
            }
            // Start is tested before End, so when both lines start with the pattern the lower one
            // is returned.
            target = IndexFile.GetLineAtOffset(Start, prop.FilePath, prop.LineLength).Trim();
            target = target.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries)[0];

            if(target.StartsWith(prop.SearchPattern))
                return Start;
            else {
                target = IndexFile.GetLineAtOffset(End, prop.FilePath, prop.LineLength).Trim();
                target = target.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries)[0];

                if(target.StartsWith(prop.SearchPattern))
                    return End;
                else
                    return -1;
            }
        }

        public static int Search(int StartIndex, TernaryProperties Tprop) {
            // Searches from StartIndex through the last line.
            return Search(StartIndex, Tprop.LineCount, Tprop);
        }

        /// <summary>
        /// Compares only over value1's length. It returns 1 once value2 runs out, the sign of the
        /// first differing UTF-16 unit otherwise, and 0 when value1 is a prefix of or equal to
        /// value2. So ("ab","abc") gives 0, ("abc","ab") gives 1, and ("ac","ab") gives 1.
        /// </summary>
        public static int CompareMika(string value1, string value2) {
            for(int i = 0; i < value1.Length; i++) {
                if(i >= value2.Length) return 1;
                if(value1[i] > value2[i]) return 1;
                if(value1[i] < value2[i]) return -1;
            }

            return 0;
        }
    }
}
