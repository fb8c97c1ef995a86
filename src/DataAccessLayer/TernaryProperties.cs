/*
 * Carries the settings of one ternary search: the file to read, the fixed byte width and number of
 * its lines, a column index, and the pattern to find.
 */
using System.Text;

namespace DALFS
{
    public class TernaryProperties
    {
        private string _filePath;
        /// <summary>
        /// Stays 0 until set, and line n is read at byte n*LineLength, so TernarySearch fills it
        /// from the header before searching.
        /// </summary>
        private int _lineLength = 0;
        private int _lineCount;
        private int _columnIndex;
        private string _searchPattern = null;
        private Encoding _fileEncoding = Encoding.UTF8;

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        public int LineLength
        {
            get { return _lineLength; }
            set { _lineLength = value; }
        }

        public int LineCount
        {
            get { return _lineCount; }
            set { _lineCount = value; }
        }

        public int ColumnIndex
        {
            get { return _columnIndex; }
            set { _columnIndex = value; }
        }

        public string SearchPattern
        {
            get { return _searchPattern; }
            set { _searchPattern = value; }
        }
    }
}
