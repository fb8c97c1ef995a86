/*
 * Creates a temporary data folder once, on first use of the class, and points DataPath at it so
 * every test reads the same tab-separated record files and indexes. The static constructor deletes
 * and recreates the folder before Build writes everything, so files from an earlier run never mix
 * in. Helpers pass through to DataWriter, and some returned record offsets are kept in fields so
 * tests can check lookups against them.
 */
using System.IO;
using System.Linq;
using DALFS;
using DALFS.Stubs;

namespace DALFS.Tests
{
    /// <summary>
    /// One data folder, written once with the stand-in writer, that DataPath points at
    /// </summary>
    public static class TestData
    {
        public static readonly string Folder;
        /// <summary>
        /// Offsets of the three Hadith records in write order, also used as the targets of the
        /// Hadith_Cluster multi-index.
        /// </summary>
        public static int[] HadithOffsets;
        // Sorted.tbx: records sorted by field 1; Words.ind: a multi-level index of Arabic keys
        public static int[] SortedOffsets;
        public static string WordsIndex;

        static TestData()
        {
            Folder = Path.Combine(Path.GetTempPath(), "DALFS-tests");
            // Deleting first keeps each run starting from an empty folder.
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            Directory.CreateDirectory(Folder);
            DataPath.DataFolder = Folder;
            Build();
        }

        public static string File(string name)
        {
            return Path.Combine(Folder, name);
        }

        public static int[] Write(string name, string indexName, int fieldIndex, bool multi, params string[] records)
        {
            return DataWriter.WriteRecordsAndIndex(Folder, name, indexName, fieldIndex, multi, records);
        }

        /// <summary>
        /// A multi-level index with one record for each key
        /// </summary>
        public static string KeyIndex(string name, params string[] keys)
        {
            // Field 0 of each record is the key, and the file name is reused as the index name.
            Write(name, name, 0, true, keys);
            return File(name + ".ind");
        }

        public static string Rawy(string id, string name)
        {
            // Yields 27 fields: the id, an empty second field, the name, then 24 empty fields from
            // the trailing tabs.
            return id + "\t\t" + name + string.Concat(Enumerable.Repeat("\t", 24));
        }

        private static void Build()
        {
            Write("Books", "Books_ID", 0, false,
                "1\tصحيح البخاري\tالبخاري\t256\t1\t1\t\t9\tدار طوق النجاة\tبيروت\t1\t\t\t1422",
                "2\tمسند الشافعي\tالشافعي\t204\t0\t2\t\t1\t\t\t\t\t\t", "3\tكتاب\tمؤلف\t300\t1");
            DataWriter.WriteSingleIndex(DataPath.Book_HadithPageNumberFile("1"), new[] { "1_1", "1_2" }, new[] { 0, 0 });
            HadithOffsets = Write("Hadith", "Hadith_BHID", 0, false, "1_1\t10\t100\t5\t\t0", "1_2\t11\t101\t\t\t", "2_1\t10\t100\t7\tإحالة\t2");
            // Keys pair with offsets in order, so key 100 points at two records, matching field 2
            // of records 1_1 and 2_1.
            DataWriter.WriteMultiIndex(File("Hadith_Cluster.ind"), new[] { "100", "101", "100" }, HadithOffsets);
            Write("Taraf", "Taraf_ID", 0, true, "10\tإنما الأعمال بالنيات", "11\tبني الإسلام على خمس");
            Write("Rawy", "Rawy_ID", 0, false, Rawy("1", "عمر بن الخطاب"), Rawy("2", "علقمة بن وقاص"));
            Write("Sanad", "Sanad_ID", 0, false, "1\t1_1\t2,1\t\t0\t1", "2\t1_2\t1\t\tx\t");
            Write("HokmText", "HokmText_ID", 0, false, "1\tصحيح");
            Write("BookMarfo3", "BookMarfo3_BHID", 0, false, "1_1\t\t\tمرفوع");
            Write("BookMawkof", "BookMawkof_BHID", 0, false, "1_1\t\t\tموقوف");
            Write("BookMakto3", "BookMakto3_BHID", 0, false, "1_1\t\t\tمقطوع");
            Write("BookOutHadith", "BookOutHadith_BHID", 0, true, "1_1\t\t\tخارج", "1_1\t\t\tخارج آخر");
            // Field 1 values are in ascending ordinal order: "a" < "ac" < "acb" < "acc" < "b".
            SortedOffsets = Write("Sorted", null, 0, false, "1\ta", "2\tac", "3\tacb", "4\tacc", "5\tb", "6\tbab", "7\tbcb", "8\tc", "9\tcaa", "10\tcb");
            // Keys are listed in order, and several share leading letters.
            WordsIndex = KeyIndex("Words", "ك", "كاتب", "كت", "كتاب", "كتب", "مكتب", "مكتوب", "ن");
        }
    }
}
