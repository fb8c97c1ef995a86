/*
 * Builds the full path of each data file from DataFolder, pairing a table file Name.tbx with its
 * key index Name_Key.ind. The properties recompute the path on every read and cache nothing, so a
 * change to DataFolder takes effect on the next access.
 */
using System.IO;

namespace DALFS
{
    /// <summary>
    /// The paths of the data files; all lie in DataFolder, which the host program sets
    /// </summary>
    public static class DataPath
    {
        /// <summary>
        /// By default this is a Data folder beside the assembly file that holds DataPath; a host
        /// that keeps its data elsewhere must replace it before reading any path.
        /// </summary>
        public static string DataFolder { get; set; } = Path.Combine(Path.GetDirectoryName(typeof(DataPath).Assembly.Location), "Data");

        /// <summary>
        /// Path.Combine joins the folder and the name; if DataFolder were set to null, Combine
        /// would throw ArgumentNullException on each property read.
        /// </summary>
        private static string InData(string fileName)
        {
            return Path.Combine(DataFolder, fileName);
        }

        public static string RawyTBX { get { return InData("Rawy.tbx"); } }
        public static string Rawy_IDIndexFile { get { return InData("Rawy_ID.ind"); } }
        public static string BooksTBX { get { return InData("Books.tbx"); } }
        public static string Books_IDIndexFile { get { return InData("Books_ID.ind"); } }
        public static string HadithTBX { get { return InData("Hadith.tbx"); } }
        public static string Hadith_BHIDIndexFile { get { return InData("Hadith_BHID.ind"); } }
        public static string TarafTBX { get { return InData("Taraf.tbx"); } }
        public static string Taraf_IDIndexFile { get { return InData("Taraf_ID.ind"); } }
        public static string BookMarfo3TBX { get { return InData("BookMarfo3.tbx"); } }
        public static string BookMarfo3_BHIDIndexFile { get { return InData("BookMarfo3_BHID.ind"); } }
        public static string BookMawkofTBX { get { return InData("BookMawkof.tbx"); } }
        public static string BookMawkof_BHIDIndexFile { get { return InData("BookMawkof_BHID.ind"); } }
        public static string BookMakto3TBX { get { return InData("BookMakto3.tbx"); } }
        public static string BookMakto3_BHIDIndexFile { get { return InData("BookMakto3_BHID.ind"); } }
        public static string BookOutHadithTBX { get { return InData("BookOutHadith.tbx"); } }
        public static string BookOutHadith_BHIDIndexFile { get { return InData("BookOutHadith_BHID.ind"); } }
        public static string SanadTBX { get { return InData("Sanad.tbx"); } }
        public static string Sanad_IDIndexFile { get { return InData("Sanad_ID.ind"); } }
        public static string HokmTextTBX { get { return InData("HokmText.tbx"); } }
        public static string HokmText_IDIndexFile { get { return InData("HokmText_ID.ind"); } }

        /// <summary>
        /// The index of one book's hadiths, whose line count is the book's hadith count
        /// </summary>
        public static string Book_HadithPageNumberFile(string bookID)
        {
            // For book ID 2 this gives Book2_HadithPageNumber.ind in DataFolder; a null ID
            // concatenates as empty, giving Book_HadithPageNumber.ind.
            return InData("Book" + bookID + "_HadithPageNumber.ind");
        }
    }
}
