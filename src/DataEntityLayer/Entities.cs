/*
 * Defines plain property classes with no logic of their own; each holds the fields of one kind of
 * record, and most also carry an Offset. Nothing is initialised, so strings and Rowah start as
 * null, numbers as zero and enum properties as their first member. The same key is typed
 * differently across classes, such as an int Rawy.ID but a string Alem.RawyID, so joining records
 * needs a conversion.
 */
using System.Collections.Generic;

namespace DataEntityLayer
{
    // The records that the parsers of DALWords.cs build, with the members they set and read

    public class Alem
    {
        /// <summary>
        /// Alem keeps its ID as a string while AlemQawlDetails.AlemID is an int, so matching an
        /// AlemQawlDetails to its Alem needs a parse or a ToString.
        /// </summary>
        public string ID { get; set; }
        public string Name { get; set; }
        public string Shohra { get; set; }
        public int Rotba { get; set; }
        public string Tabaka { get; set; }
        public string DeathDate { get; set; }
        public string RawyID { get; set; }
        public int AqwalCount { get; set; }
        public string WasfRotba { get; set; }
        public int Offset { get; set; }
    }

    public class AlemQawlDetails
    {
        public int AlemID { get; set; }
        public int RawyID { get; set; }
        public string Qawl { get; set; }
        public int Offset { get; set; }
    }

    public class Aya
    {
        public string ID { get; set; }
        public string Sora { get; set; }
        public int AyaNo { get; set; }
        public string AyaText { get; set; }
        public string AyaIdTabText { get; set; }
        public int Offset { get; set; }
    }

    public class Word
    {
        public int Frequency { get; set; }
    }

    public class WordDetails
    {
        public string Word { get; set; }
        public string Root { get; set; }
        public string Sabeka { get; set; }
        public string Wazn { get; set; }
        public string Laheka { get; set; }
        public string Note { get; set; }
        public int Offset { get; set; }
    }

    public class Mo3gamWord
    {
        public string Root { get; set; }
        public string ElMo7eetData { get; set; }
        public string ElFaaqData { get; set; }
        public string ElSa7a7 { get; set; }
        public string ElNehay { get; set; }
        public string Lesan { get; set; }
        public string Tahzeeb { get; set; }
        public int Offset { get; set; }
    }

    public class Rawy
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Shohra { get; set; }
        public string Badeel { get; set; }
        public string Konya { get; set; }
        public string Lakab { get; set; }
        public string San3a { get; set; }
        public string Wasf { get; set; }
        public string Mazhab { get; set; }
        public string Nasab { get; set; }
        public int Rotba { get; set; }
        public string WasfRotba { get; set; }
        /// <summary>
        /// Tabaka is a byte here, holding 0 to 255, while Alem.Tabaka is a string.
        /// </summary>
        public byte Tabaka { get; set; }
        public bool E5telat { get; set; }
        public bool Tadleese { get; set; }
        public string DateOfBirth { get; set; }
        public string DeathYear { get; set; }
        /// <summary>
        /// Age is a short, so values above 32767 cannot be held.
        /// </summary>
        public short Age { get; set; }
        public string BaladEkama { get; set; }
        public string BaladWafa { get; set; }
        public string Mawaaly { get; set; }
        public string Karaba { get; set; }
        public int Marweyaat { get; set; }
        public bool Bokhary { get; set; }
        public bool Moslem { get; set; }
    }

    public class Sanad
    {
        public int SanadID { get; set; }
        /// <summary>
        /// Rowah starts as null, so it must be set before a caller such as the example reads it
        /// with Select; the example prints the names in list order.
        /// </summary>
        public List<Rawy> Rowah { get; set; }
        /// <summary>
        /// Hokm is a plain int here and in Hadith, while SanadMixed and Cluster use HokmType, so
        /// moving a value between them needs a cast; 0 casts to Saheeh.
        /// </summary>
        public int Hokm { get; set; }
        public int Offset { get; set; }
    }

    public class SanadMixed
    {
        /// <summary>
        /// SanadID is a string here but an int in Sanad.
        /// </summary>
        public string SanadID { get; set; }
        public string BHID { get; set; }
        public string Sanad { get; set; }
        public string ClusterID { get; set; }
        public HokmType Hokm { get; set; }
        public int Offset { get; set; }
    }

    public class Book
    {
        public string BookID { get; set; }
        public string BookName { get; set; }
        public string Author { get; set; }
        public string DeathDate { get; set; }
        public string CategoryID { get; set; }
        public string IsPrinted { get; set; }
        /// <summary>
        /// HadithCount is the only number in Book; the other fields, years and dates included, are
        /// kept as strings.
        /// </summary>
        public int HadithCount { get; set; }
        public string Parts { get; set; }
        public string Dar_Nashr { get; set; }
        public string Country { get; set; }
        public string Year_Pub { get; set; }
        public string Edition { get; set; }
        public string Invest { get; set; }
        public string Takhreeg { get; set; }
    }

    public class Ma5tot
    {
        public string Ma5totID { get; set; }
        public string Ma5totName { get; set; }
        public string Author { get; set; }
        public string DeathDate { get; set; }
        public string NumOfPapers { get; set; }
        public string MasdarElMa5tot { get; set; }
        public string NameOFNase5 { get; set; }
    }

    public class Hadith
    {
        /// <summary>
        /// Hadith carries its book's ID, name, author and death date beside its own fields, and the
        /// example prints BookName and Author from a Hadith looked up by key.
        /// </summary>
        public string BookID { get; set; }
        public string BookName { get; set; }
        public string Author { get; set; }
        public string DeathDate { get; set; }
        public string PrintFormat { get; set; }
        public string HadithID { get; set; }
        public string Taraf { get; set; }
        public string ClusterID { get; set; }
        public string Sa7abyID { get; set; }
        public string Ehala { get; set; }
        public int Hokm { get; set; }
        public string Sanad { get; set; }
        public int Offset { get; set; }
    }

    public class Cluster
    {
        public string ID { get; set; }
        public string BookID { get; set; }
        public string BHID { get; set; }
        public string TarafID { get; set; }
        /// <summary>
        /// An unset Cluster reads as Marfoo3, Musnad, Saheeh and UnKnown, the first member of each
        /// enum, and a reader cannot tell this from a record that set those values.
        /// </summary>
        public HadithType HadithType { get; set; }
        public SonaType SonaType { get; set; }
        public HokmType HokmType { get; set; }
        public TorokRowaya TorokRowaya { get; set; }
        public int Sa7abaCount { get; set; }
        public int MokararatCount { get; set; }
        public int Offset { get; set; }
    }
}
