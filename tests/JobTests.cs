/*
 * Runs each lookup job against data files in TestData.Folder: single and multi-level index
 * lookups, prefix and lookup-type searches, typed record reads, record-file scans, lookups that
 * join hadith files, the sorted record-file search, fixed-width tables, the Arabic text helpers
 * and the DataSet helpers. Some tests first write their own files through TestData.Write or
 * DataWriter and then read them back in the same test, so what each file holds is plain from the
 * test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DataEntityLayer;
using LANNOVIA;
using Xunit;

namespace DALFS.Tests
{
    /// <summary>
    /// One test for each job of the library, on files that the stand-in writer wrote
    /// </summary>
    public class JobTests
    {
        public JobTests()
        {
            // xUnit builds a new instance for each test, so this runs before every test;
            // DataFolder is static and is shared by every class that sets it.
            DataPath.DataFolder = TestData.Folder;
        }

        [Fact]
        public void RecordByKeyThroughSingleIndex()
        {
            // Key 2 goes through the single-level index to one record offset, then to the
            // tab-separated record line, whose field 2 is checked.
            string record = Helper.FindRecordByKey(DataPath.BooksTBX, "2", DataPath.Books_IDIndexFile);
            Assert.Equal("الشافعي", record.Split('\t')[2]);
            Assert.Equal(record, Helper.FindRecordByKey(DataPath.BooksTBX, "2", DataPath.Books_IDIndexFile, 0));
            // Reading the record file at the offset that the index holds for key 2 must give the
            // same line as the one-step lookup.
            int offset = SingleIndexFile.OffsetOfKey("2", DataPath.Books_IDIndexFile);
            Assert.Equal(record, Helper.FindRecordByOffset(DataPath.BooksTBX, offset));
            // CompareStringTernary returns the value part of the matching index line, which is the
            // offset written as text by the single-level writer.
            Assert.Equal(offset.ToString(), TernarySearch.CompareStringTernary("2", 0, DataPath.Books_IDIndexFile));

            int width = 0;
            // The header "<lines>\t<width>" gives 3 for the three Books keys, and the line width
            // comes back through the ref parameter.
            Assert.Equal(3, IndexFile.ReadBinaryHeader(DataPath.Books_IDIndexFile, ref width));
            string[] lines = IndexFile.GetAllLine(DataPath.Books_IDIndexFile);
            Assert.Equal("2\t" + offset, lines[1].Trim());
            Assert.Equal(lines[1], IndexFile.GetLineAtOffset(2, DataPath.Books_IDIndexFile, width));
            var properties = new TernaryProperties { FilePath = DataPath.Books_IDIndexFile, LineLength = width, LineCount = 2, SearchPattern = "2" };
            Assert.Equal(2, TernarySearch.Search(1, properties));
        }

        [Fact]
        public void RecordsByKeyThroughMultiIndex()
        {
            string index = TestData.File("Hadith_Cluster.ind");
            var records = new List<string>();
            // The multi-level index maps key 100 to a block in Hadith_Cluster.ofk, and the
            // callback gets its two records, 1_1 then 2_1.
            Helper.FindRecordsByKey(DataPath.HadithTBX, "100", index, 0, records.Add);
            Assert.Equal(new[] { "1_1", "2_1" }, records.Select(record => record.Split('\t')[0]));
            // With IndexingLevel.Multi, the single-record lookup gives the first record of the
            // block.
            Assert.Equal(records[0], Helper.FindRecordByKey(DataPath.HadithTBX, "100", index, 0, IndexingLevel.Multi));

            int[] offsets = Helper.OffokOffsetsByIndexKey("100", 0, index);
            // ValueOfKey returns the raw "<position>,<count>" value, so reading that many offsets
            // from that byte of the .ofk must match OffokOffsetsByIndexKey.
            string[] value = MultiIndexFile.ValueOfKey("100", index).Split(',');
            string ofk = TestData.File("Hadith_Cluster.ofk");
            Assert.Equal(offsets, OffokFile.ReadOffsetsAtPosition(ofk, long.Parse(value[0]), int.Parse(value[1])));
            // The result is only the first offset, as a string, because the multi-level writer
            // stores each offset with BinaryWriter.Write(string).
            Assert.Equal(offsets[0].ToString(), OffokFile.ReadOffsetAtPosition(ofk, int.Parse(value[0])));
        }

        [Fact]
        public void RecordsWhoseKeyStartsWithPrefix()
        {
            string index = TestData.WordsIndex;
            Assert.Equal(3, TernarySearch.CompareStringFirstTernary("كت", 0, index));
            List<int> offsets = MultiIndexFile.ValueOfKeyStart("كت", index);
            // Sorting the records read back keeps the check apart from the order in which the
            // offsets are returned.
            Assert.Equal(new[] { "كت", "كتاب", "كتب" }, offsets.Select(offset => Helper.FindRecordByOffset(TestData.File("Words.tbx"), offset)).OrderBy(key => key, StringComparer.Ordinal));
        }

        [Fact]
        public void OffsetsByLookupType()
        {
            string index = TestData.File("Hadith_Cluster.ind");
            // Keys 100 and 101 both start with 10, so all three Hadith offsets come back: two for
            // 100 and one for 101.
            List<int> all = Helper.OffsetsByIndexKey(index, "10", FileLookupType.StartsWith, IndexingLevel.Multi);
            Assert.Equal(3, all.Count);
            // A Range with bounds 100 and 101 covers both keys and must give the same list, in the
            // same order.
            Assert.Equal(all, Helper.OffsetsByIndexKeys(index, new[] { "100", "101" }, FileLookupType.Range, IndexingLevel.Multi));
            string[] value = MultiIndexFile.ValueOfKey("101", index).Split(',');
            // ReadOffsetsAtPositions takes a map from .ofk position to offset count; the single
            // entry for key 101 must match the exact lookup.
            var positions = new Dictionary<int, int> { { int.Parse(value[0]), int.Parse(value[1]) } };
            Assert.Equal(Helper.OffsetsByIndexKey(index, "101", FileLookupType.ExactMatch, IndexingLevel.Multi),
                OffokFile.ReadOffsetsAtPositions(TestData.File("Hadith_Cluster.ofk"), positions));
        }

        [Fact]
        public void TypedRecordsByOffsets()
        {
            var books = new List<Book>();
            // The cast is needed because a method group does not convert to a plain Delegate, and
            // the delegate type is the only thing that differs between the calls that read Book,
            // Alem or Hadith records.
            Helper.FindTypedRecordsByKey(DataPath.BooksTBX, "1", DataPath.Books_IDIndexFile, FileLookupType.ExactMatch, IndexingLevel.Single, null, (DelNotifyBook)books.Add);
            Assert.Equal("صحيح البخاري", books.Single().BookName);
            Assert.Equal(2, books[0].HadithCount);
            // no key lesser than the first: nothing found, no crash
            Helper.FindTypedRecordsByKey(DataPath.BooksTBX, "1", DataPath.Books_IDIndexFile, FileLookupType.Lesser, IndexingLevel.Single, null, (DelNotifyBook)books.Add);
            Assert.Single(books);

            // With no index name, only Alem.tbx is written, and the start offset of each record is
            // returned.
            int[] offsets = TestData.Write("Alem", null, 0, false, "7\tأحمد\tابن حنبل\t2\tالعاشرة\t241\t9\t3\tثقة");
            var alems = new List<Alem>();
            DataFile.ReadTBXRecordsByOffsets(TestData.File("Alem.tbx"), offsets, AlemAttributes.All, (DelNotifyAlem)alems.Add);
            // The fields map in AlemAttributes order: field 3 "2" gives Rotba 2, field 7 "3" gives
            // AqwalCount 3, and Offset is the start of the record.
            Assert.Equal(new object[] { "7", "أحمد", 2, 3, offsets[0] }, new object[] { alems[0].ID, alems[0].Name, alems[0].Rotba, alems[0].AqwalCount, alems[0].Offset });
        }

        [Fact]
        public void ScansOfRecordFile()
        {
            var lines = new List<string>();
            // When attributes are null, a line callback receives each raw line, and all three
            // Hadith records arrive.
            Assert.True(DataFile.ReadAllTBXRecords(DataPath.HadithTBX, null, (DelNotifyLine)lines.Add));
            Assert.Equal(3, lines.Count);

            var hadiths = new List<Hadith>();
            // Column 2 holds the cluster ID, and the records of cluster 100 are 1_1 and 2_1, whose
            // books are 1 and 2.
            DataFile.ReadTBXRecordsByKeys(DataPath.HadithTBX, 2, new[] { "100" }, FileLookupType.Exact, null, false, (DelNotifyHadith)hadiths.Add);
            Assert.Equal(new[] { "1", "2" }, hadiths.Select(hadith => hadith.BookID));

            // FirstLineMatching reads the records at the given offsets and returns the first whose
            // column 2 equals 101, which is the second record.
            Assert.Equal(lines[1], DataFile.FirstLineMatching(DataPath.HadithTBX, 2, "101", FileLookupType.Exact, TestData.HadithOffsets));
        }

        [Fact]
        public void HadithLookUpsAcrossFiles()
        {
            // Each call starts from an ID in one file and returns text held in another file: the
            // taraf, the block text, the hokm name and the author.
            Assert.Equal("إنما الأعمال بالنيات", Helper.TarafHadithMarfo3ByBHID("1_1"));
            Assert.Equal("مرفوع", Helper.TarafBookByBHID("1_1", BlockType.MarfoTaraf));
            Assert.Equal("صحيح", Helper.HokmTextBySanadID("1"));
            Assert.Equal("البخاري", Helper.MosanefByBookID("1"));

            // A BHID on its own is enough to fill the book fields from Books and the taraf and
            // cluster ID of record 1_2.
            Hadith hadith = "1_2".ToSanadHadith();
            Assert.Equal(new[] { "1", "صحيح البخاري", "البخاري", "مطبوع", "2", "بني الإسلام على خمس", "101" },
                new[] { hadith.BookID, hadith.BookName, hadith.Author, hadith.PrintFormat, hadith.HadithID, hadith.Taraf, hadith.ClusterID });

            var sanads = new List<Sanad>();
            Helper.FindTypedRecordsByKey(DataPath.SanadTBX, "1", DataPath.Sanad_IDIndexFile, FileLookupType.ExactMatch, IndexingLevel.Single, null, (DelNotifySanad)sanads.Add);
            // Sanad 1 keeps its narrators as IDs, and Rowah holds them resolved to names in this
            // order.
            Assert.Equal(new[] { "عمر بن الخطاب", "علقمة بن وقاص" }, sanads.Single().Rowah.Select(rawy => rawy.Name));
        }

        [Fact]
        public void SearchOfSortedRecordFile()
        {
            int[] offsets = TestData.SortedOffsets;
            string path = TestData.File("Sorted.tbx");
            // These searches run over the offsets array of a file sorted on column 1, and they
            // return positions in that array, not byte offsets.
            Assert.Equal(3, TernarySearchForTBX.CompareStringTernary("acc", offsets, 1, path));
            var properties = new TernaryProperties { FilePath = path, ColumnIndex = 1, SearchPattern = "caa" };
            Assert.Equal(8, TernarySearchForTBX.Search(0, 9, properties, offsets));
            // For caa, Search and SearchFirstOccurance agree; for the one-letter pattern a, the
            // expected first position is 0.
            Assert.Equal(8, TernarySearchForTBX.SearchFirstOccurance(0, 9, properties, offsets));
            properties.SearchPattern = "a";
            Assert.Equal(0, TernarySearchForTBX.SearchFirstOccurance(0, 9, properties, offsets));
        }

        [Fact]
        public void FixedWidthTables()
        {
            // Rows 0 and 2 share key 1 in field 0, and the .ofk lists their row numbers, so
            // FindRecords returns both rows in file order with the \0 padding removed.
            DALFS.Stubs.DataWriter.WriteTable(TestData.File("Table.tbl"), new[] { "1\tأ", "2\tب", "1\tج" }, 0);
            var rows = new List<string>();
            TBLOperations.FindRecords(TestData.File("Table.tbl"), "1", TestData.File("Table.ind"), rows.Add);
            Assert.Equal(new[] { "1\tأ", "1\tج" }, rows);
            // the search has closed the table: it can be written again
            DALFS.Stubs.DataWriter.WriteTable(TestData.File("Table.tbl"), new[] { "1\tأ", "2\tب", "1\tج" }, 0);
            // the table's files are only read: another reader of the index does not stop the search
            using (new FileStream(TestData.File("Table.ind"), FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.Equal(new[] { 0, 2 }, TBLOperations.GetIdecies("1", 0, TestData.File("Table.ind")));
            rows.Clear();
            // rows is cleared first, so the count covers only the three rows that OpenTBL passes.
            Assert.True(TBLOperations.OpenTBL(TestData.File("Table.tbl"), rows.Add));
            Assert.Equal(3, rows.Count);
        }

        [Fact]
        public void ArabicText()
        {
            // Digits, punctuation and diacritics are dropped, and the double space collapses to
            // one.
            Assert.Equal("بسم الله", "1. بِسْمِ  اللهِ!".RemoveAll_ExceptArabicChars());
            Assert.Equal("بسم", "بِسْمِ".RemoveTshkeel());
            // The $12, M3 and * codes are removed together with the spaces they would leave
            // behind.
            Assert.Equal("قال حدثنا", "$12 قال M3 حدثنا*".RemoveTarmeez_LeaveTashkeel());
            // The tatweel stretch marks are removed.
            Assert.Equal("قال", Morphy.RemoveTashkel("قـــال"));
            // In this text, the taraf is the part after /20 up to /27, and the matn is the part
            // after that up to the next /27.
            Assert.Equal("إنما", "/20إنما/27الأعمال/27".GetTaraf());
            Assert.Equal("الأعمال", "/20إنما/27الأعمال/27".GetMatn());
            var items = new ArrayList { new Morphy { word = "ب" }, new Morphy { word = "أ" } };
            // Morphy acts as an IComparer on word, so the ArrayList sorts in ascending order of
            // word.
            items.Sort(new Morphy());
            Assert.Equal("أ", ((Morphy)items[0]).word);
        }

        [Fact]
        public void DataSetAndListHelpers()
        {
            var words = (DS_Main.HadithOrPageWordsDataTable)new DS_Main().Tables["HadithOrPageWords"];
            foreach (int block in new[] { 1, 2, 3 })
                words.Rows.Add(block);
            // DeleteBlocks keeps the rows whose BlockID is in the set and removes the others, so
            // only block 2 remains.
            words.DeleteBlocks(new HashSet<int> { 2 });
            Assert.Equal(new[] { 2 }, words.Rows.Cast<DS_Main.HadithOrPageWordsRow>().Select(row => row.BlockID));
            DataRow newRow = words.NewRow();
            // TryParse sets the column from 5 and leaves it as it is when the value is DBNull.
            newRow.TryParse(5, "BlockID");
            newRow.TryParse(DBNull.Value, "BlockID");
            Assert.Equal(5, newRow["BlockID"]);
            DS_Main.RawyRow[] rawyRows = { (DS_Main.RawyRow)new DS_Main().Tables["Rawy"].NewRow() };
            // Clear sets each element of the array to null and keeps its length.
            rawyRows.Clear();
            Assert.Null(rawyRows[0]);

            int index;
            // index names the word that was found: "إيمان" lies inside "الإيمان", so it is 1.
            Assert.True("كتاب الإيمان".ContainsAny(new[] { "صلاة", "إيمان" }, out index));
            Assert.Equal(1, index);
            Assert.True(new[] { "بخاري" }.StartsWithPartially("بخ"));
            // Each element is split on tab and field 0 is compared with "2", giving array index 1.
            Assert.Equal(1, new[] { "1\tأ", "2\tب" }.SplittedIndexOf('\t', 0, "2"));
            Assert.Equal(2, new[] { 1, 1, 2 }.ToHashSet().Count);
            // The second Word keeps the default Frequency of 0, so the result is true.
            Assert.True(new[] { new Word { Frequency = 3 }, new Word() }.HasZeroFrequency());
            Assert.Equal("12", "1_2".RemoveUnderScore());
        }
    }
}
