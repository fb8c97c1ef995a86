/*
 * Checks the rules that the lookups keep at their edges: what missing keys give, how Greater,
 * Lesser, Range, Contains and StartsWith choose keys, which fields each attributes value fills,
 * how short or empty fields read, and where the prefix and sorted searches put their results. Most
 * record checks use ByOffsets, which writes exact record text to a file with no index and reads it
 * back at its offsets. As in the job tests, the constructor sets the static DataPath.DataFolder
 * before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataEntityLayer;
using Xunit;

namespace DALFS.Tests
{
    /// <summary>
    /// The rules and branches that the jobs rest on
    /// </summary>
    public class RuleTests
    {
        public RuleTests()
        {
            DataPath.DataFolder = TestData.Folder;
        }

        /// <summary>
        /// notify turns the list into a delegate of the record type wanted. The caller casts
        /// list.Add, for example to DelNotifyAlem, because a method group does not convert to a
        /// plain Delegate, and the delegate type decides which record type is built.
        /// </summary>
        private static List<T> ByOffsets<T>(string name, Enum attributes, Func<List<T>, Delegate> notify, params string[] records)
        {
            // Because the index name is null, only name.tbx is written, and the offsets of its
            // records come back in order.
            int[] offsets = TestData.Write(name, null, 0, false, records);
            var items = new List<T>();
            DataFile.ReadTBXRecordsByOffsets(TestData.File(name + ".tbx"), offsets, attributes, notify(items));
            return items;
        }

        [Fact]
        public void MissingKeyGivesEmptyOrMinusOne()
        {
            // A missing key gives an empty string from record lookups and -1 from OffsetOfKey, not
            // an exception.
            Assert.Equal("", Helper.FindRecordByKey(DataPath.BooksTBX, "9", DataPath.Books_IDIndexFile));
            Assert.Equal(-1, SingleIndexFile.OffsetOfKey("0", DataPath.Books_IDIndexFile));
            Assert.Equal("", Helper.FindRecordByKey(DataPath.TarafTBX, "12", DataPath.Taraf_IDIndexFile, 1, IndexingLevel.Multi));
            // Prefix, exact and key-list lookups give empty lists for missing keys.
            Assert.Empty(MultiIndexFile.ValueOfKeyStart("2", DataPath.Taraf_IDIndexFile));
            Assert.Empty(Helper.OffsetsByIndexKey(DataPath.Taraf_IDIndexFile, "12", FileLookupType.ExactMatch, IndexingLevel.Multi));
            Assert.Empty(Helper.OffsetsByIndexKey(DataPath.Books_IDIndexFile, "9", FileLookupType.ExactMatch, IndexingLevel.Single));
            // In a key list, a missing key adds nothing, and the keys that are found still return
            // their offsets: "9" is missing and "1" gives one offset.
            Assert.Single(Helper.OffsetsByIndexKeys(DataPath.Books_IDIndexFile, new[] { "9", "1" }, FileLookupType.ExactMatch, IndexingLevel.Single));
            // Lookups that join files give an empty string when any step finds nothing.
            Assert.Equal("", Helper.TarafHadithMarfo3ByBHID("9_1"));
            Assert.Equal("", Helper.HokmTextBySanadID("2"));
            Assert.Equal("", Helper.TarafBookByBHID("1_2", BlockType.MarfoTaraf));
            // GetIdecies gives null for a missing key, while the OffsetsByIndexKey calls above
            // give empty lists.
            Assert.Null(TBLOperations.GetIdecies("9", 0, TestData.File("Hadith_BHID.ind")));
        }

        [Fact]
        public void GreaterLesserAndRange()
        {
            string books = DataPath.Books_IDIndexFile, clusters = TestData.File("Hadith_Cluster.ind");
            int one = SingleIndexFile.OffsetOfKey("1", books), two = SingleIndexFile.OffsetOfKey("2", books), three = SingleIndexFile.OffsetOfKey("3", books);
            // Greater and Lesser compare with the given key and leave it out: the keys after 1 are
            // 2 and 3, the key before 2 is 1, and nothing comes before 1.
            Assert.Equal(new[] { two, three }, Helper.OffsetsByIndexKey(books, "1", FileLookupType.Greater, IndexingLevel.Single));
            Assert.Equal(new[] { one }, Helper.OffsetsByIndexKey(books, "2", FileLookupType.Lesser, IndexingLevel.Single));
            Assert.Empty(Helper.OffsetsByIndexKey(books, "1", FileLookupType.Lesser, IndexingLevel.Single));
            // Range takes two bounds, and 0 to 5 covers keys 1, 2 and 3, although neither bound is
            // itself a key; with three keys, or with one key at 536, the result is null.
            Assert.Equal(new[] { one, two, three }, Helper.OffsetsByIndexKeys(books, new[] { "0", "5" }, FileLookupType.Range, IndexingLevel.Single));
            Assert.Null(Helper.OffsetsByIndexKeys(books, new[] { "0", "1", "5" }, FileLookupType.Range, IndexingLevel.Single));

            // In the multi-level index, each key adds all the offsets in its block: only 101, with
            // one record, lies after 100, and only 100, with two records, lies before 101.
            Assert.Single(Helper.OffsetsByIndexKey(clusters, "100", FileLookupType.Greater, IndexingLevel.Multi));
            Assert.Equal(2, Helper.OffsetsByIndexKey(clusters, "101", FileLookupType.Lesser, IndexingLevel.Multi).Count);
            Assert.Empty(Helper.OffsetsByIndexKey(clusters, "100", FileLookupType.Lesser, IndexingLevel.Multi));
            Assert.Null(Helper.OffsetsByIndexKeys(clusters, new[] { "100" }, FileLookupType.Range, IndexingLevel.Multi));
        }

        [Fact]
        public void ContainsAndStartsWithLookUps()
        {
            string books = DataPath.Books_IDIndexFile, clusters = TestData.File("Hadith_Cluster.ind");
            // Among the keys 100 and 101, only 101 contains "01", so Contains and the exact lookup
            // of 101 agree.
            Assert.Equal(Helper.OffsetsByIndexKey(clusters, "101", FileLookupType.ExactMatch, IndexingLevel.Multi),
                Helper.OffsetsByIndexKey(clusters, "01", FileLookupType.ContainsMatch, IndexingLevel.Multi));
            Assert.Equal(new[] { SingleIndexFile.OffsetOfKey("2", books) }, Helper.OffsetsByIndexKey(books, "2", FileLookupType.StartsWith, IndexingLevel.Single));
            // An empty pattern is contained in every key, so all three Books offsets are returned.
            Assert.Equal(3, Helper.OffsetsByIndexKey(books, "", FileLookupType.ContainsMatch, IndexingLevel.Single).Count);
            Assert.Single(Helper.OffsetsByIndexKeys(books, new[] { "9", "2" }, FileLookupType.ContainsMatch, IndexingLevel.Single));
            // "0" is in both cluster keys, so the two offsets of 100 and the one of 101 are
            // returned.
            Assert.Equal(3, Helper.OffsetsByIndexKeys(clusters, new[] { "0" }, FileLookupType.ContainsMatch, IndexingLevel.Multi).Count);
            // StartsWith of several keys keeps the index keys that one of them starts with
            Assert.Single(Helper.OffsetsByIndexKeys(books, new[] { "25" }, FileLookupType.StartsWith, IndexingLevel.Single));
            // "1012" starts with 101 but not with 100, so only the single record of 101 is
            // returned.
            Assert.Single(Helper.OffsetsByIndexKeys(clusters, new[] { "1012" }, FileLookupType.StartsWith, IndexingLevel.Multi));
        }

        [Fact]
        public void AttributesChooseFieldsAndAllReadsWholeRecord()
        {
            // Name reads only field 1, so ID stays null.
            Alem alem = ByOffsets<Alem>("AlemName", AlemAttributes.Name, list => (DelNotifyAlem)list.Add, "7\tأحمد\tابن حنبل\t2\tالعاشرة\t241\t9\t3\tثقة")[0];
            Assert.Equal(new[] { null, "أحمد" }, new[] { alem.ID, alem.Name });

            var qawls = ByOffsets<AlemQawlDetails>("Qawl", AlemQawlAttributes.Qawl, list => (DelNotifyAlemAqwal)list.Add, "7\t9\tقول", "8\t2");
            // AlemID keeps its default 0 when only Qawl is read, and the record "8\t2", which has
            // no field 2, gives a null item instead of a record.
            Assert.Equal(new object[] { 0, "قول", null }, new object[] { qawls[0].AlemID, qawls[0].Qawl, qawls[1] });

            string word = "كتبوا\tكتب\t\tفعلوا\tوا\tملاحظة";
            // The flags pick fields 0 and 3; Root, in field 1, is not read and stays null.
            WordDetails some = ByOffsets<WordDetails>("Word", WordAttributes.Word | WordAttributes.Wazn, list => (DelNotifyWordDetails)list.Add, word)[0];
            WordDetails all = ByOffsets<WordDetails>("Word", WordAttributes.All, list => (DelNotifyWordDetails)list.Add, word)[0];
            Assert.Equal(new[] { "كتبوا", null, "فعلوا" }, new[] { some.Word, some.Root, some.Wazn });
            Assert.Equal(new[] { "كتب", "ملاحظة" }, new[] { all.Root, all.Note });

            string mo3gam = "كتب\tمحيط\tفائق\tصحاح\tنهاية\tلسان\tتهذيب";
            // One chosen field reads a full seven-field record, while All on a record of only six
            // fields gives a null item.
            Assert.Equal("لسان", ByOffsets<Mo3gamWord>("Mo3gam", Mo3gamWordAttributes.Lesan, list => (DelNotifyMo3gamWord)list.Add, mo3gam)[0].Lesan);
            Assert.Equal("تهذيب", ByOffsets<Mo3gamWord>("Mo3gam", Mo3gamWordAttributes.All, list => (DelNotifyMo3gamWord)list.Add, mo3gam)[0].Tahzeeb);
            Assert.Null(ByOffsets<Mo3gamWord>("Mo3gam", Mo3gamWordAttributes.All, list => (DelNotifyMo3gamWord)list.Add, "كتب\tمحيط\tفائق\tصحاح\tنهاية\tلسان")[0]);

            SanadMixed mixed = ByOffsets<SanadMixed>("Mixed", SanadMixedAttributes.BHID | SanadMixedAttributes.Hokm, list => (DelNotifySanadMixed)list.Add, "3\t1_1\t2,1\t100\t1")[0];
            // Only BHID and Hokm are set: SanadID stays null, and field 4 "1" gives HokmType value
            // 1, Hasan.
            Assert.Equal(new object[] { null, "1_1", HokmType.Hasan }, new object[] { mixed.SanadID, mixed.BHID, mixed.Hokm });

            string clusterLine = "100\t1\t2\t3\t2\t4\t1_1";
            Cluster count = ByOffsets<Cluster>("Cluster", ClusterAttributes.MokararatCount, list => (DelNotifyCluster)list.Add, clusterLine)[0];
            Cluster cluster = ByOffsets<Cluster>("Cluster", ClusterAttributes.All, list => (DelNotifyCluster)list.Add, clusterLine)[0];
            Assert.Equal(new object[] { null, 4 }, new object[] { count.ID, count.MokararatCount });
            // Fields 1 to 4 parse as enum values: "1" is HadithType.Mawqoof, "2" is
            // SonaType.Moallaq, "3" is HokmType.Bateel and "2" is TorokRowaya.Ta3een.
            Assert.Equal(new object[] { "100", HadithType.Mawqoof, SonaType.Moallaq, HokmType.Bateel, TorokRowaya.Ta3een, "1_1" },
                new object[] { cluster.ID, cluster.HadithType, cluster.SonaType, cluster.HokmType, cluster.TorokRowaya, cluster.BHID });

            var bookClusters = ByOffsets<Cluster>("BookCluster", ClusterAttributes.All, list => (DelNotifyBookCluster)list.Add, "1\t100\t3\t1_1\t5", "1\t101\t2\t1_2");
            // A fifth field is added to the cluster ID with an underscore, giving 100_5; without
            // it, TarafID is just 101.
            Assert.Equal(new[] { "100_5", "101" }, bookClusters.Select(item => item.TarafID));
            // BookID comes from field 0 and BHID from field 3 of a book-cluster record.
            Assert.Equal("1", ByOffsets<Cluster>("BookCluster", ClusterAttributes.BookID, list => (DelNotifyBookCluster)list.Add, "1\t100\t3\t1_1")[0].BookID);
            Assert.Equal("1_1", ByOffsets<Cluster>("BookCluster", ClusterAttributes.BHID, list => (DelNotifyBookCluster)list.Add, "1\t100\t3\t1_1")[0].BHID);
        }

        [Fact]
        public void OtherRecordTypesByOffsets()
        {
            // When attributes are null, a line delegate receives the raw record.
            Assert.Equal(new[] { "سطر" }, ByOffsets<string>("Line", null, list => (DelNotifyLine)list.Add, "سطر"));
            Rawy rawy = ByOffsets<Rawy>("Rawy2", null, list => (DelNotifyRawy)list.Add, TestData.Rawy("3", "نافع"))[0];
            Assert.Equal(new object[] { 3, "نافع" }, new object[] { rawy.ID, rawy.Name });
            // Ma5totName comes from field 1.
            Assert.Equal("مخطوطة", ByOffsets<Ma5tot>("Ma5tot", null, list => (DelNotifyMa5tot)list.Add, "1\tمخطوطة\tمؤلف\t300\t20\tمصدر\tناسخ")[0].Ma5totName);

            // an empty Sa7aby field reads as 30002, an empty hokm as -1
            var hadiths = ByOffsets<Hadith>("Hadith2", null, list => (DelNotifyHadith)list.Add, "1_2\t11\t101\t\t\t", "2_1\t10\t100\t7\tإحالة\t2");
            // The taraf is not in the Hadith record, yet it is filled in, the same text that
            // record 1_2 gave through ToSanadHadith.
            Assert.Equal(new object[] { "30002", -1, "بني الإسلام على خمس" }, new object[] { hadiths[0].Sa7abyID, hadiths[0].Hokm, hadiths[0].Taraf });
            // Book 2 gives PrintFormat "مخطوط", and field 4 becomes Ehala.
            Assert.Equal(new object[] { "7", 2, "مخطوط", "إحالة" }, new object[] { hadiths[1].Sa7abyID, hadiths[1].Hokm, hadiths[1].PrintFormat, hadiths[1].Ehala });

            // a hokm that is not a number reads as -1; the narrators come last to first
            Sanad sanad = ByOffsets<Sanad>("Sanad2", null, list => (DelNotifySanad)list.Add, "2\t1_2\t1,2\t\tx\t")[0];
            Assert.Equal(new object[] { 2, -1, "علقمة بن وقاص" }, new object[] { sanad.SanadID, sanad.Hokm, sanad.Rowah[0].Name });
        }

        [Fact]
        public void HadithFromSanadMixedAndBooks()
        {
            Hadith hadith = new SanadMixed { BHID = "2_1", Sanad = "2,1" }.ToHadith();
            // Book 2 gives the author, and the part of BHID 2_1 after the underscore gives
            // HadithID 1.
            Assert.Equal(new[] { "الشافعي", "1", "إنما الأعمال بالنيات", "2,1" }, new[] { hadith.Author, hadith.HadithID, hadith.Taraf, hadith.Sanad });
            Book book = Helper.FindRecordByKey(DataPath.BooksTBX, "2", DataPath.Books_IDIndexFile).ToBook('\t');
            // Book 2 reads as not printed, with a HadithCount of 0.
            Assert.Equal(new object[] { "مخطوط", 0 }, new object[] { book.IsPrinted, book.HadithCount });
            // a record shorter than the fields that are read
            Assert.Null(Helper.FindRecordByKey(DataPath.BooksTBX, "3", DataPath.Books_IDIndexFile).ToBook('\t'));
            // A BHID whose book record is short leaves BookName null, and a Hadith record with too
            // few fields leaves BookID null.
            Assert.Null("3_1".ToSanadHadith().BookName);
            Assert.Null("1_1\t10\t100\t5\t".ToHadith('\t', 0).BookID);
            // Taraf ID 10 and hokm ID 1 give the same texts as the lookups by BHID and by sanad.
            Assert.Equal("إنما الأعمال بالنيات", Helper.TarafHadithMarfo3ByID("10"));
            Assert.Equal("صحيح", Helper.HokmTextByHokmID("1"));
        }

        [Fact]
        public void EachBlockTypeReadsItsFile()
        {
            // For the same BHID, each BlockType returns a different text, so each one reads a
            // different file.
            Assert.Equal(new[] { "مرفوع", "موقوف", "مقطوع", "خارج" },
                new[] { BlockType.MarfoTaraf, BlockType.MawkofTaraf, BlockType.MaktoTaraf, BlockType.OutsideTaraf }.Select(type => Helper.TarafBookByBHID("1_1", type)));
        }

        [Fact]
        public void ScansByKeysExactContainsAndFirstRecordOnly()
        {
            string alems = TestData.File("Alems.tbx");
            // Column 1 holds the names; the other fields are left empty.
            TestData.Write("Alems", null, 0, false, "7\tأحمد\t\t\t\t\t\t\t", "8\tمحمد\t\t\t\t\t\t\t", "9\tعلي\t\t\t\t\t\t\t");
            var found = new List<Alem>();
            // Exact needs the whole field to equal the key, so "حمد" matches no name, while
            // Contains matches names 7 and 8.
            DataFile.ReadTBXRecordsByKeys(alems, 1, new[] { "حمد" }, FileLookupType.Exact, AlemAttributes.All, false, (DelNotifyAlem)found.Add);
            Assert.Empty(found);
            DataFile.ReadTBXRecordsByKeys(alems, 1, new[] { "حمد" }, FileLookupType.Contains, AlemAttributes.All, false, (DelNotifyAlem)found.Add);
            Assert.Equal(new[] { "7", "8" }, found.Select(alem => alem.ID));
            found.Clear();
            // With the first-only flag set, the scan stops after one match.
            DataFile.ReadTBXRecordsByKeys(alems, 1, new[] { "حمد" }, FileLookupType.Contains, AlemAttributes.All, true, (DelNotifyAlem)found.Add);
            Assert.Single(found);

            var lines = new List<string>();
            // Two keys in column 0 each match one record.
            DataFile.ReadTBXRecordsByKeys(alems, 0, new[] { "9", "8" }, FileLookupType.Exact, null, false, (DelNotifyLine)lines.Add);
            Assert.Equal(2, lines.Count);

            string qawls = TestData.File("Qawls.tbx");
            TestData.Write("Qawls", null, 0, false, "7\t9\tقول أول", "8\t9\tقول ثان");
            var all = new List<AlemQawlDetails>();
            Assert.True(DataFile.ReadAllTBXRecords(qawls, AlemQawlAttributes.All, (DelNotifyAlemAqwal)all.Add));
            DataFile.ReadTBXRecordsByKeys(qawls, 2, new[] { "ثان" }, FileLookupType.Contains, AlemQawlAttributes.All, false, (DelNotifyAlemAqwal)all.Add);
            // ReadAllTBXRecords adds 7 and 8, and the Contains scan on column 2 then adds 8 again.
            Assert.Equal(new[] { 7, 8, 8 }, all.Select(qawl => qawl.AlemID));

            string ayat = TestData.File("Ayat.tbx");
            TestData.Write("Ayat", null, 0, false, "1\tبِسْمِ اللَّهِ", "الفاتحة\t1\t1");
            var ayas = new List<Aya>();
            // The key has no diacritics while the stored text has them, yet the Exact lookup
            // matches and returns the record as written.
            DataFile.ReadTBXRecordsByKeys(ayat, 1, new[] { "بسم الله" }, FileLookupType.Exact, QuranAttributes.AllID, true, (DelNotifyAyaID)ayas.Add);
            DataFile.ReadTBXRecordsByKeys(ayat, 1, new[] { "1\tبسم الله" }, FileLookupType.Exact, QuranAttributes.All, true, (DelNotifyAyaDetails)ayas.Add);
            Assert.Equal("1\tبِسْمِ اللَّهِ", ayas[0].AyaIdTabText);
            // The expected AyaText is the text without diacritics.
            Assert.Equal(new object[] { "الفاتحة", 1, "بسم الله" }, new object[] { ayas[1].Sora, ayas[1].AyaNo, ayas[1].AyaText });
        }

        [Fact]
        public void FirstLineMatchingByLookUp()
        {
            int[] offsets = TestData.HadithOffsets;
            // Each lookup type returns the first record in offset order: Start on column 0 finds
            // 2_1, and Contains "01" on column 2 finds cluster 101 in record 1_2.
            Assert.StartsWith("2_1", DataFile.FirstLineMatching(DataPath.HadithTBX, 0, "2_", FileLookupType.Start, offsets));
            Assert.StartsWith("1_2", DataFile.FirstLineMatching(DataPath.HadithTBX, 2, "01", FileLookupType.Contains, offsets));
            // No cluster ID equals 10, so Exact gives an empty string.
            Assert.Equal("", DataFile.FirstLineMatching(DataPath.HadithTBX, 2, "10", FileLookupType.Exact, offsets));
        }

        [Fact]
        public void TablesBySingleLevelAndMissing()
        {
            // Table2 is keyed on field 1, so the letters are its keys.
            DALFS.Stubs.DataWriter.WriteTable(TestData.File("Table2.tbl"), new[] { "1\tأ", "2\tب" }, 1);
            var rows = new List<string>();
            TBLOperations.FindRecordBySingleLevel(TestData.File("Table2.tbl"), "ب", TestData.File("Table2.ind"), 0, rows.Add);
            TBLOperations.FindRecords(TestData.File("Table2.tbl"), "أ", TestData.File("Table2.ind"), 0, rows.Add);
            Assert.Equal(new[] { "2\tب", "1\tأ" }, rows);
            // Writing the table again must succeed after both searches.
            DALFS.Stubs.DataWriter.WriteTable(TestData.File("Table2.tbl"), new[] { "1\tأ", "2\tب" }, 1);
            // A table file that does not exist gives false rather than an exception.
            Assert.False(TBLOperations.OpenTBL(TestData.File("Missing.tbl"), rows.Add));
        }

        // Prefix searches: the first line that starts with the pattern, and every line after it that does
        [Fact]
        public void PrefixSearchFindsFirstLineWhereverItLies()
        {
            string letters = TestData.KeyIndex("Letters", "aa", "ab", "ac", "ad", "ae", "af", "ag");
            Assert.Equal(4, TernarySearch.CompareStringFirstTernary("ad", 0, letters));
            Assert.Equal(7, TernarySearch.CompareStringFirstTernary("ag", 0, letters));
            string arabic = TestData.WordsIndex;
            Assert.Equal(5, TernarySearch.CompareStringFirstTernary("كتب", 0, arabic));
            Assert.Equal(2, TernarySearch.CompareStringFirstTernary("b", 0, TestData.KeyIndex("Three", "a", "b", "c")));
        }

        [Fact]
        public void PrefixSearchReachesLastLine()
        {
            // The prefix gathering must include the last index line: both 10 and 11 start with 1.
            Assert.Equal(2, MultiIndexFile.ValueOfKeyStart("1", TestData.KeyIndex("Numbers", "10", "11")).Count);
            string arabic = TestData.WordsIndex;
            Assert.Single(MultiIndexFile.ValueOfKeyStart("ن", arabic));
        }

        [Fact]
        public void SortedRecordSearchGoesRightPastShorterField()
        {
            int[] offsets = TestData.SortedOffsets;
            string path = TestData.File("Sorted.tbx");
            // The patterns are placed at positions 2, 5 and 6 of the offsets array, and "bb" gives
            // -1.
            Assert.Equal(new[] { 2, 5, 6 }, new[] { "acb", "bab", "bcb" }.Select(pattern => TernarySearchForTBX.CompareStringTernary(pattern, offsets, 1, path)));
            Assert.Equal(-1, TernarySearchForTBX.CompareStringTernary("bb", offsets, 1, path));
        }
    }
}
