// Stand-in for the program's data-writing tool, which is not part of DALFS: it writes the
// record, index, offset and table files that DALFS reads, in the formats of FORMATS.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DALFS.Stubs
{
    public static class DataWriter
    {
        /// <summary>
        /// Writes a .tbx record file and returns the offset of each record
        /// </summary>
        public static int[] WriteRecords(string tbxPath, IList<string> records)
        {
            int[] offsets = new int[records.Count];
            using (BinaryWriter bw = new BinaryWriter(File.Create(tbxPath), Encoding.UTF8))
            {
                for (int i = 0; i < records.Count; i++)
                {
                    offsets[i] = (int)bw.BaseStream.Position;
                    bw.Write(records[i]);
                }
            }
            return offsets;
        }

        /// <summary>
        /// Writes name.tbx in the folder and, where indexName is given, an index of the records by the field; returns the offsets
        /// </summary>
        public static int[] WriteRecordsAndIndex(string folder, string name, string indexName, int fieldIndex, bool multi, params string[] records)
        {
            int[] offsets = WriteRecords(Path.Combine(folder, name + ".tbx"), records);
            if (indexName == null) return offsets;
            string[] keys = records.Select(record => record.Split('\t')[fieldIndex]).ToArray();
            if (multi)
                WriteMultiIndex(Path.Combine(folder, indexName + ".ind"), keys, offsets);
            else
                WriteSingleIndex(Path.Combine(folder, indexName + ".ind"), keys, offsets);
            return offsets;
        }

        /// <summary>
        /// Writes a single-level index: each key to its record's offset
        /// </summary>
        public static void WriteSingleIndex(string indPath, IList<string> keys, IList<int> offsets)
        {
            WriteIndex(indPath, keys.Select((key, i) => new KeyValuePair<string, string>(key, offsets[i].ToString())));
        }

        /// <summary>
        /// Writes a multi-level index and its .ofk: each distinct key to the offsets of all its records
        /// </summary>
        public static void WriteMultiIndex(string indPath, IList<string> keys, IList<int> offsets)
        {
            using (BinaryWriter bw = new BinaryWriter(File.Create(Path.ChangeExtension(indPath, ".ofk")), Encoding.UTF8))
                WriteIndex(indPath, WriteGroups(bw, keys, offsets, offset => bw.Write(offset.ToString())));
        }

        /// <summary>
        /// Writes a .tbl of rows padded with \0 to one length, its .inf, and an .ind with an Int32 .ofk of row numbers by the field
        /// </summary>
        public static void WriteTable(string tblPath, IList<string> rows, int fieldIndex)
        {
            int rowLength = rows.Max(row => Encoding.UTF8.GetByteCount(row));
            using (FileStream tbl = File.Create(tblPath))
            using (BinaryWriter ofk = new BinaryWriter(File.Create(Path.ChangeExtension(tblPath, ".ofk"))))
            {
                foreach (string row in rows)
                {
                    byte[] bytes = new byte[rowLength];
                    Encoding.UTF8.GetBytes(row, 0, row.Length, bytes, 0);
                    tbl.Write(bytes, 0, rowLength);
                }
                string[] keys = rows.Select(row => row.Split('\t')[fieldIndex]).ToArray();
                WriteIndex(Path.ChangeExtension(tblPath, ".ind"), WriteGroups(ofk, keys, Enumerable.Range(0, rows.Count).ToList(), rowNumber => ofk.Write(rowNumber)));
            }
            File.WriteAllText(Path.ChangeExtension(tblPath, ".inf"), rowLength + "\n");
        }

        // writes the values of each distinct key to the .ofk, and returns the index lines: key to "<position>,<count>"
        private static List<KeyValuePair<string, string>> WriteGroups(BinaryWriter ofk, IList<string> keys, IList<int> values, Action<int> write)
        {
            var lines = new List<KeyValuePair<string, string>>();
            var groups = keys.Select((key, i) => new KeyValuePair<string, int>(key, values[i])).GroupBy(pair => pair.Key, pair => pair.Value);
            foreach (var group in groups)
            {
                lines.Add(new KeyValuePair<string, string>(group.Key, ofk.BaseStream.Position + "," + group.Count()));
                foreach (int value in group)
                    write(value);
            }
            return lines;
        }

        // the header "<lines>\t<width>" at byte 0, then line i at byte i * width, padded with spaces
        private static void WriteIndex(string indPath, IEnumerable<KeyValuePair<string, string>> pairs)
        {
            List<string> lines = pairs.OrderBy(pair => pair.Key, StringComparer.Ordinal)
                .Select(pair => pair.Key + "\t" + pair.Value).ToList();
            int width = lines.Select(line => Encoding.UTF8.GetByteCount(line)).DefaultIfEmpty(0).Max() + 1;
            while (Encoding.UTF8.GetByteCount(lines.Count + "\t" + width) + 1 > width)
                width++;
            using (BinaryWriter bw = new BinaryWriter(File.Create(indPath), Encoding.UTF8))
            {
                bw.Write(lines.Count + "\t" + width);
                bw.Write(Enumerable.Repeat((byte)' ', width - (int)bw.BaseStream.Position).ToArray());
                foreach (string line in lines)
                {
                    byte[] bytes = Enumerable.Repeat((byte)' ', width).ToArray();
                    Encoding.UTF8.GetBytes(line, 0, line.Length, bytes, 0);
                    bw.Write(bytes);
                }
            }
        }
    }
}
