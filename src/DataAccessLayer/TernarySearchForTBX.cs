using System;
using System.Windows.Forms;
namespace DALFS
{
    /// <summary>
    /// Provides a Ternary Search Algorithm for rapid searches in large index data files
    /// </summary>
    public static class TernarySearchForTBX
    {
        /// <summary>
        /// offsets must be ordered so the chosen column ascends in the order CompareMika uses.
        /// Returns an index into offsets, or -1.
        /// </summary>
        public static int CompareStringTernary(string searchPattern, int[] offsets, int columnIndex, string dataFilePath)
        {
            TernaryProperties p = new TernaryProperties() 
            {
                ColumnIndex = columnIndex,
                FilePath = dataFilePath,
                SearchPattern= searchPattern
            };
            return Search(p, offsets);
        }        
        private static int Search(TernaryProperties prop, int[] offsets)
        {
            // For an empty offsets array the loop is skipped, and a non-empty pattern yields -1.
            return Search(0, offsets.Length - 1, prop, offsets);
        }

        /// <summary>
        /// Ternary Search in file
        /// </summary>
        public static int Search(int Start, int End, TernaryProperties prop, int[] offsets)
        {
            string target = "";
            int parts = 0;
            int lowerPart = 0;
            int upperPart = 0;

            while (Start < End)
            {
                // For example, Start=0 and End=9 probe indexes 3 and 6. Below three elements parts
                // is 0, so both probes hit Start and the range still shrinks by at least one.
                parts = (End - Start) / 3;
                lowerPart = Start + parts;
                //شروع محاسبه موقعیت سمت چپ
                target = Helper.FindRecordByOffset(prop.FilePath, offsets[lowerPart]);

                // A record with fewer tab fields than ColumnIndex+1 throws here.
                target = target.Split('\t')[prop.ColumnIndex];

                // CompareMika treats a column that begins with the pattern as equal, so a match
                // means a prefix match.
                if (CompareMika(prop.SearchPattern, target) < 0)
                    End = lowerPart;  // تعیین پیمایش پایان
                else if (CompareMika(prop.SearchPattern, target) > 0)
                {
                    upperPart = lowerPart + parts;
                    //شروع محاسبه موقعیت سمت راست
                    target = Helper.FindRecordByOffset(prop.FilePath, offsets[upperPart]);
                    target = target.Split('\t')[prop.ColumnIndex];

                    // The pattern lies in (lowerPart, upperPart], so both bounds move inward.
                    if (CompareMika(prop.SearchPattern, target) <= 0)
                    {
                        Start = lowerPart + 1;  // تعیین پیمایش آغاز
                        End = upperPart;    // تعیین پیمایش پایان
                    }
                    else  // مقایسه نباشد
                        Start = upperPart + 1; // تعیین پیمایش آغاز
                }
                else
                {
                    // Returns whichever matching record was hit first, not necessarily the lowest
                    // one.
                    Start = End = lowerPart;  // تعیین پیمایش آغاز و پایان
                }
            }
            // If Start passes End, target still holds the last probe, which compared greater, so
            // the result is -1.
            if (Start == End)
            {
                // شروع فبت فایل
                target = Helper.FindRecordByOffset(prop.FilePath, offsets[Start]);
                target = target.Split('\t')[prop.ColumnIndex];
            }
            if (CompareMika(prop.SearchPattern, target) == 0) return Start;
            else return -1;
        }
        /// <summary>
        /// Ternary Search in file
        /// </summary>
        public static int SearchFirstOccurance(int Start, int End, TernaryProperties prop, int[] offsets)
        {
            string target = "";
            int parts = 0;
            int lowerPart = 0;
            int upperPart = 0;

            while (Start < End)
            {
                parts = (End - Start) / 3;
                lowerPart = Start + parts;
                //شروع محاسبه موقعیت سمت چپ
                target = Helper.FindRecordByOffset(prop.FilePath, offsets[lowerPart]);

                target = target.Split('\t')[prop.ColumnIndex];

                if (CompareMika(prop.SearchPattern, target) < 0)
                    End = lowerPart;  // تعیین پیمایش پایان
                else if (CompareMika(prop.SearchPattern, target) > 0)
                {
                    upperPart = lowerPart + parts;
                    //شروع محاسبه موقعیت سمت راست
                    target = Helper.FindRecordByOffset(prop.FilePath, offsets[upperPart]);
                    target = target.Split('\t')[prop.ColumnIndex];

                    if (CompareMika(prop.SearchPattern, target) <= 0)
                    {
                        Start = lowerPart + 1;  // تعیین پیمایش آغاز
                        End = upperPart;    // تعیین پیمایش پایان
                    }
                    else  // مقایسه نباشد
                        Start = upperPart + 1; // تعیین پیمایش آغاز
                }
                else
                {
                    End = lowerPart;  // تعیین پیمایش پایان: an earlier record may match too
                }
            }
            if (Start == End)
            {
                // شروع فبت فایل
                target = Helper.FindRecordByOffset(prop.FilePath, offsets[Start]);
                target = target.Split('\t')[prop.ColumnIndex];
            }
            if (CompareMika(prop.SearchPattern, target) == 0) return Start;
            else return -1;
        }
        /// <summary>
        /// Compares value1 with the first value1.Length characters of value2. For example,
        /// ("ab","abz") gives 0, and ("abc","ab") falls back to a full ordinal compare.
        /// </summary>
        public static int CompareMika(string value1, string value2)
        {
            if (value2.Length < value1.Length) return String.CompareOrdinal(value1, value2);
            string subStr = value2.Substring(0, value1.Length);
            return String.CompareOrdinal(value1, subStr);
        }
    }
}
