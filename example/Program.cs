/*
 * Builds a small data set in a temporary folder, points DALFS at it, then prints the results of
 * several lookups against it. DataWriter writes each table as tab-separated records plus a key
 * index. The Taraf offsets it returns feed a second index keyed by text. DataPath.DataFolder is
 * set before any lookup, because every DALFS path is built from it when read.
 */
using System;
using System.IO;
using System.Linq;
using DALFS;
using DALFS.Stubs;
using DataEntityLayer;

namespace Example
{
    /// <summary>
    /// Writes a few records with the stand-in writer, then reads them back through DALFS
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            string folder = Path.Combine(Path.GetTempPath(), "DALFS-example");
            Directory.CreateDirectory(folder);
            // Set before the first lookup: the DataPath properties read this folder on every
            // access, so a lookup made earlier would go to the default folder.
            DataPath.DataFolder = folder;

            // Twenty-four tabs, appended to each Rawy line so that its record carries that many
            // empty fields after the name.
            string rawyTail = string.Concat(Enumerable.Repeat("\t", 24));
            DataWriter.WriteRecordsAndIndex(folder, "Books", "Books_ID", 0, false,
                "1\tصحيح البخاري\tالبخاري\t256\t1\t1\t\t9\tدار طوق النجاة\tبيروت\t1\t\t\t1422",
                "2\tصحيح مسلم\tمسلم\t261\t1\t1\t\t5\tدار إحياء التراث\tبيروت\t1\t\t\t1374");
            DataWriter.WriteRecordsAndIndex(folder, "Hadith", "Hadith_BHID", 0, false, "1_1\t10\t100\t5\t\t0", "1_2\t11\t101\t\t\t", "2_1\t10\t100\t5\t\t0");
            int[] tarafOffsets = DataWriter.WriteRecordsAndIndex(folder, "Taraf", "Taraf_ID", 0, true, "10\tإنما الأعمال بالنيات", "11\tبني الإسلام على خمس");
            // The key texts are listed in the same order as the Taraf records written above, and
            // the offsets that write returned are passed beside them.
            DataWriter.WriteMultiIndex(Path.Combine(folder, "Taraf_Text.ind"), new[] { "إنما الأعمال بالنيات", "بني الإسلام على خمس" }, tarafOffsets);
            DataWriter.WriteRecordsAndIndex(folder, "Rawy", "Rawy_ID", 0, false, "1\t\tعمر بن الخطاب" + rawyTail, "2\t\tعلقمة بن وقاص" + rawyTail);
            DataWriter.WriteRecordsAndIndex(folder, "Sanad", "Sanad_ID", 0, false, "1\t1_1\t2,1\t\t0\t1");
            DataWriter.WriteRecordsAndIndex(folder, "HokmText", "HokmText_ID", 0, false, "1\tصحيح");

            Console.WriteLine("MosanefByBookID(\"2\"): " + Helper.MosanefByBookID("2"));
            Hadith hadith = "1_1".ToSanadHadith();
            Console.WriteLine("\"1_1\".ToSanadHadith(): " + hadith.BookName + " / " + hadith.Author + " / " + hadith.Taraf);
            Console.WriteLine("HokmTextBySanadID(\"1\"): " + Helper.HokmTextBySanadID("1"));
            Helper.FindTypedRecordsByKey(DataPath.SanadTBX, "1", DataPath.Sanad_IDIndexFile, FileLookupType.ExactMatch, IndexingLevel.Single, null,
                (DelNotifySanad)delegate(Sanad sanad)
                {
                    Console.WriteLine("Sanad 1: " + string.Join(" <- ", sanad.Rowah.Select(rawy => rawy.Name)));
                });
            foreach (int offset in MultiIndexFile.ValueOfKeyStart("إنما", Path.Combine(folder, "Taraf_Text.ind")))
                Console.WriteLine("Taraf starting with \"إنما\": " + Helper.FindRecordByOffset(DataPath.TarafTBX, offset));
            // ID 9 is not among the Books keys written above, and the quotes keep the result
            // visible even when it is empty.
            Console.WriteLine("MosanefByBookID(\"9\"): \"" + Helper.MosanefByBookID("9") + "\"");
        }
    }
}
