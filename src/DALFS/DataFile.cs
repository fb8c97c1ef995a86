/*
 * Reads data files in which each record is a tab-separated string stored in BinaryWriter's
 * length-prefixed UTF-8 format, and hands each parsed record to a caller-supplied delegate. The
 * delegate's runtime type selects both the parser extension (ToAlemDetails, ToHadith and so on)
 * and the callback, while objContents supplies the attribute enum that some parsers need. Records
 * are reached in three ways: a full sequential scan, a seek to each known byte offset, or a full
 * scan filtered on one field against a key list. FirstLineMatching instead returns the first
 * matching record among given offsets. Each method opens its own FileShare.Read stream and
 * disposes it before returning, and a missing file shows a message box and reads nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataEntityLayer;
using System.IO;
using System.Windows.Forms;

namespace DALFS
{

    /// <summary>
    /// Has no fields, so calls share nothing but the file on disk, which every method opens
    /// read-only with FileShare.Read.
    /// </summary>
    public static class DataFile
    {
        /// <summary>
        /// Walks the whole file front to back and calls back once per record, in file order. Only
        /// DelNotifyLine (raw text) and DelNotifyAlemAqwal are handled; any other delegate type
        /// opens the file but reads nothing, and the result is still true. Returns false only when
        /// the file does not exist.
        /// </summary>
        public static Boolean ReadAllTBXRecords(string dataFileName, Enum objContents, Delegate delGeneral)
        {

            // A missing file is reported to the user with a dialog rather than an exception, so
            // callers see only the false result.
            if (!File.Exists(dataFileName)) { MessageBox.Show("File Not Found :" + Path.GetFileName(dataFileName)); return false; }

            // ReadString expects each record to begin with a 7-bit encoded byte count. For
            // example, a 5-byte record is stored as the byte 5 followed by its 5 UTF-8 bytes, so
            // the next record starts 6 bytes later.
            using (BinaryReader br = new BinaryReader(new FileStream(dataFileName, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
            {
                // Length is read once and the loop stops when Position reaches it, so an empty
                // file yields no callbacks. A truncated last record makes ReadString throw
                // EndOfStreamException.
                Int64 fileLength = br.BaseStream.Length;
                if (delGeneral is DelNotifyLine)
                {
                    DelNotifyLine delLine = (DelNotifyLine)delGeneral;
                    while (br.BaseStream.Position < fileLength)
                    {
                        // The raw record text is handed on unparsed, tabs included.
                        delLine(br.ReadString());
                    }
                }
                else if (delGeneral is DelNotifyAlemAqwal)
                {
                    DelNotifyAlemAqwal delAlemAqwal = (DelNotifyAlemAqwal)delGeneral;
                    AlemQawlDetails drAlemQawl = null;

                    while (br.BaseStream.Position < fileLength)
                    {
                        // The position is captured before ReadString advances the stream, so each
                        // parsed record carries the offset of its own length prefix. That offset
                        // is the kind of value ReadTBXRecordsByOffsets and FirstLineMatching seek
                        // to.
                        int fileOffset = (int)br.BaseStream.Position;
                        // objContents must be an AlemQawlAttributes value here, otherwise the cast
                        // throws InvalidCastException on the first record.
                        AlemQawlAttributes enm = (AlemQawlAttributes)objContents;
                        drAlemQawl = br.ReadString().ToAlemQawlDetails('\t', fileOffset, enm);
                        delAlemAqwal(drAlemQawl);
                    }
                }                
            }
            return true;
        }

        /// <summary>
        /// Seeks to each offset in LocArrayInt and parses one record there, calling back in array
        /// order; a duplicate offset is read and reported again. Each offset must point at the
        /// start of a record's length prefix, as captured by the scans in this class, because an
        /// offset inside a record makes ReadString read a wrong length. A delegate type not listed
        /// below reads nothing.
        /// </summary>
        public static void ReadTBXRecordsByOffsets(string dataFilePath, int[] LocArrayInt, Enum objContents, Delegate delGeneral)
        {
            if (!File.Exists(dataFilePath)) { MessageBox.Show("File Not Found :" + Path.GetFileName(dataFilePath)); return; }

            using (BinaryReader br = new BinaryReader(new FileStream(dataFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
            {
                if (delGeneral is DelNotifyLine)
                {
                    DelNotifyLine delLine = (DelNotifyLine)delGeneral;

                    // An empty LocArrayInt still opens the file but makes no callbacks.
                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        delLine(str);
                    }
                }                
                else if (delGeneral is DelNotifyAlemAqwal)
                {
                    DelNotifyAlemAqwal delAlemAqwal = (DelNotifyAlemAqwal)delGeneral;
                    AlemQawlDetails drAlemQawl = null;

                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        // The cast sits inside the loop, so a wrong enum type in objContents fails
                        // only once at least one offset is supplied.
                        AlemQawlAttributes enm = (AlemQawlAttributes)objContents;
                        // The offset i is passed as the record's location, the same value the
                        // sequential scan reports for that record.
                        drAlemQawl = str.ToAlemQawlDetails('\t', i, enm);
                        delAlemAqwal(drAlemQawl);
                    }
                }
                else if (delGeneral is DelNotifyAlem)
                {
                    DelNotifyAlem delAlem = (DelNotifyAlem)delGeneral;
                    Alem rdAlemDetails = null;

                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        AlemAttributes atrAlem = (AlemAttributes)objContents;
                        rdAlemDetails = str.ToAlemDetails('\t', i, atrAlem);
                        delAlem(rdAlemDetails);
                    }
                }                
                else if (delGeneral is DelNotifyRawy)
                {
                    DelNotifyRawy delRawy = (DelNotifyRawy)delGeneral;
                    // The Rawy, Book and Ma5tot parsers receive no offset. These three, plus the
                    // Sanad and Hadith branches, ignore objContents.
                    Rawy RawyDetails = new Rawy();

                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        RawyDetails = str.ToRawy();
                        delRawy(RawyDetails);
                    }
                }
                else if (delGeneral is DelNotifyWordDetails)
                {
                    DelNotifyWordDetails delWord = (DelNotifyWordDetails)delGeneral;
                    // Cast once before the loop, unlike the Alem branches, so a mismatched
                    // objContents throws even for an empty offset list.
                    WordAttributes WordDetailsAtr = (WordAttributes)objContents;
                    WordDetails WordDetails = new WordDetails();

                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        WordDetails = str.ToWord('\t', i, WordDetailsAtr);
                        delWord(WordDetails);
                    }
                }
                else if (delGeneral is DelNotifyMo3gamWord)
                {
                    DelNotifyMo3gamWord delMo3gamWord = (DelNotifyMo3gamWord)delGeneral;
                    Mo3gamWordAttributes Mo3gamWordDetailsAtr = (Mo3gamWordAttributes)objContents;
                    Mo3gamWord Mo3gamWordDetails = new Mo3gamWord();

                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        Mo3gamWordDetails = str.ToMo3gamWord('\t', i, Mo3gamWordDetailsAtr);
                        delMo3gamWord(Mo3gamWordDetails);
                    }
                }
                else if (delGeneral is DelNotifySanad)
                {
                    DelNotifySanad delSanad = (DelNotifySanad)delGeneral;
                    Sanad SanadDetails = new Sanad();

                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        SanadDetails = str.ToSanad('\t', i);
                        delSanad(SanadDetails);
                    }
                }
                else if (delGeneral is DelNotifySanadMixed)
                {
                    DelNotifySanadMixed delSanadMixed = (DelNotifySanadMixed)delGeneral;
                    SanadMixed SanadMixedDetails = new SanadMixed();
                    SanadMixedAttributes MSanadMixedAtr = (SanadMixedAttributes)objContents;

                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        SanadMixedDetails = str.ToSanadMixed('\t', i, MSanadMixedAtr);
                        delSanadMixed(SanadMixedDetails);
                    }
                }
                else if (delGeneral is DelNotifyBook)
                {
                    DelNotifyBook delBook = (DelNotifyBook)delGeneral;
                    Book Book = new Book();

                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        Book = str.ToBook('\t');
                        delBook(Book);
                    }
                }
                else if (delGeneral is DelNotifyMa5tot)
                {
                    DelNotifyMa5tot delMa5tot= (DelNotifyMa5tot)delGeneral;
                    Ma5tot ma5tot = new Ma5tot();

                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        ma5tot = str.ToMa5tot('\t');
                        delMa5tot(ma5tot);
                    }
                }
                else if (delGeneral is DelNotifyHadith)
                {
                    DelNotifyHadith delHadith = (DelNotifyHadith)delGeneral;
                    Hadith Hadith = new Hadith();

                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        Hadith = str.ToHadith('\t', i);
                        delHadith(Hadith);
                    }
                }
                else if (delGeneral is DelNotifyCluster)
                {
                    DelNotifyCluster delCluster = (DelNotifyCluster)delGeneral;
                    Cluster Cluster = new Cluster();
                    ClusterAttributes clusterAtr = (ClusterAttributes)objContents;

                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        Cluster = str.ToCluster('\t', i, clusterAtr);
                        delCluster(Cluster);
                    }
                }                
                else if (delGeneral is DelNotifyBookCluster)
                {
                    // Same as the DelNotifyCluster branch, except that records go through
                    // ToBookCluster.
                    DelNotifyBookCluster delBookCluster = (DelNotifyBookCluster)delGeneral;
                    Cluster Cluster = new Cluster();
                    ClusterAttributes clusterAtr = (ClusterAttributes)objContents;

                    string str = "";
                    foreach (int i in LocArrayInt)
                    {
                        br.BaseStream.Position = i;
                        str = br.ReadString();
                        Cluster = str.ToBookCluster('\t', i, clusterAtr);
                        delBookCluster(Cluster);
                    }
                }



            }
        }

        /// <summary>
        /// Scans the whole file and passes on only records whose field at fieldIdx (zero-based,
        /// after splitting on tabs) matches keys according to lookup. Every record must have at
        /// least fieldIdx + 1 fields, or the Split index throws. With firstRecordOnly the method
        /// returns right after the first callback, and the using block still closes the file. A
        /// delegate of a type not handled below reads nothing.
        /// </summary>
        public static void ReadTBXRecordsByKeys(string dataFilePath, int fieldIdx, IList<string> keys, FileLookupType lookup, Enum objContents, Boolean firstRecordOnly, Delegate delGeneral)
        {
            if (!File.Exists(dataFilePath)) { MessageBox.Show("File Not Found :" + Path.GetFileName(dataFilePath)); return; }                       

            using (BinaryReader br = new BinaryReader(new FileStream(dataFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
            {
                string str = "";
                int fileOffset;
                Int64 fileLength = br.BaseStream.Length;
                
                if (delGeneral is DelNotifyLine)
                {
                    DelNotifyLine delLine = (DelNotifyLine)delGeneral;

                    while (br.BaseStream.Position < fileLength)
                    {
                        str = br.ReadString();
                        // This branch ignores lookup and always needs an exact ordinal match
                        // through IList.Contains.
                        if(!keys.Contains(str.Split('\t')[fieldIdx])) 
                            continue;
                        delLine(str);
                        if (firstRecordOnly) return;
                    }
                }
                else if (delGeneral is DelNotifyAlemAqwal)
                {
                    DelNotifyAlemAqwal delAlemAqwal = (DelNotifyAlemAqwal)delGeneral;
                    AlemQawlDetails drAlemQawl = null;
                    int lookIdx = -1;

                    while (br.BaseStream.Position < fileLength)
                    {
                        fileOffset = (int)br.BaseStream.Position;
                        str = br.ReadString();

                        // In this branch only Exact and Contains filter; for any other
                        // FileLookupType, such as Start, no check runs and every record is passed
                        // on. The Alem, AyaID and Hadith branches behave the same way.
                        if(FileLookupType.Exact == lookup)
                        {
                            // For example, with fieldIdx 1 and the record "12\tabc\tx", the field
                            // is "abc"; keys ["xyz","abc"] give lookIdx 1 and the record is kept.
                            if( (lookIdx = keys.IndexOf(str.Split('\t')[fieldIdx])) < 0 ) 
                                continue;
                        }
                        else if (FileLookupType.Contains == lookup)
                        {
                            // A false result from the ContainsAny extension skips the record; its
                            // out value lands in lookIdx.
                            if ( !str.Split('\t')[fieldIdx].ContainsAny(keys, out lookIdx)) 
                                continue;                            
                        }

                        // The cast runs only after a record passes the filter, so a mismatched
                        // objContents goes unnoticed when nothing matches.
                        AlemQawlAttributes enm = (AlemQawlAttributes)objContents;
                        drAlemQawl = str.ToAlemQawlDetails('\t', fileOffset, enm);
                        delAlemAqwal(drAlemQawl);
                        if (firstRecordOnly) return;
                    }
                }
                else if (delGeneral is DelNotifyAlem)
                {
                    DelNotifyAlem delAlem = (DelNotifyAlem)delGeneral;
                    Alem rdAlem = null;
                    int lookIdx = -1;

                    while (br.BaseStream.Position < fileLength)
                    {
                        fileOffset = (int)br.BaseStream.Position;
                        str = br.ReadString();

                        if (FileLookupType.Exact == lookup)
                        {
                            if ((lookIdx = keys.IndexOf(str.Split('\t')[fieldIdx])) < 0)
                                continue;
                        }
                        else if (FileLookupType.Contains == lookup)
                        {
                            if (!str.Split('\t')[fieldIdx].ContainsAny(keys, out lookIdx))
                                continue;
                        }

                        AlemAttributes enm = (AlemAttributes)objContents;
                        rdAlem = str.ToAlemDetails('\t', fileOffset, enm);
                        delAlem(rdAlem);
                        if (firstRecordOnly) return;
                    }
                }                
                else if (delGeneral is DelNotifyAyaID)
                {
                    DelNotifyAyaID delAyaID = (DelNotifyAyaID)delGeneral;
                    Aya ayaItem = null;
                    int lookIdx = -1;

                    while (br.BaseStream.Position < fileLength)
                    {
                        fileOffset = (int)br.BaseStream.Position;
                        str = br.ReadString();

                        if (FileLookupType.Exact == lookup)
                        {
                            // The field passes through ArabicText.RemoveTshkeel before comparison,
                            // so keys must already be in that stripped form. The Contains check
                            // below uses the same stripped field.
                            if ((lookIdx = keys.IndexOf(ArabicText.RemoveTshkeel(str.Split('\t')[fieldIdx]))) < 0)
                                continue;
                        }
                        else if (FileLookupType.Contains == lookup)
                        {
                            if (!ArabicText.RemoveTshkeel(str.Split('\t')[fieldIdx]).ContainsAny(keys, out lookIdx))
                                continue;
                        }

                        // Both Aya branches expect objContents to be a QuranAttributes value.
                        QuranAttributes enm = (QuranAttributes)objContents;
                        ayaItem = str.ToAyaID('\t', fileOffset ,enm);
                        delAyaID(ayaItem);
                        if (firstRecordOnly) return;
                    }
                }                
                else if (delGeneral is DelNotifyAyaDetails)
                {
                    DelNotifyAyaDetails delAyaDetails = (DelNotifyAyaDetails)delGeneral;
                    Aya ayaItem = null;
                    int lookIdx = -1;

                    while (br.BaseStream.Position < fileLength)
                    {
                        fileOffset = (int)br.BaseStream.Position;
                        str = br.ReadString();

                        if (FileLookupType.Exact == lookup)
                        {
                            // Keys here are themselves tab-separated strings. SplittedIndexOf is
                            // called with the tab, 0 and the record's field, and the key it finds
                            // supplies its part at index 1 to ToAyaDetails below, so every key
                            // needs at least two parts.
                            if ((lookIdx = keys.SplittedIndexOf('\t', 0, str.Split('\t')[fieldIdx]) ) < 0)
                                continue;
                        }
                        else if (FileLookupType.Contains == lookup)
                        {
                            if (!str.Split('\t')[fieldIdx].ContainsAny(keys, out lookIdx))
                                continue;
                        }

                        QuranAttributes enm = (QuranAttributes)objContents;
                        // keys[lookIdx] depends on the match found just above. The second
                        // tab-separated part of that key is passed to ToAyaDetails together with
                        // the record and its offset.
                        ayaItem = str.ToAyaDetails('\t', keys[lookIdx].Split('\t')[1], fileOffset, enm);
                        delAyaDetails(ayaItem);
                        if (firstRecordOnly) return;                                                
                    }
                }                
                else if (delGeneral is DelNotifyHadith)
                {
                    DelNotifyHadith delHadith = (DelNotifyHadith)delGeneral;
                    Hadith oHadith = null;
                    int lookIdx = -1;

                    while (br.BaseStream.Position < fileLength)
                    {
                        fileOffset = (int)br.BaseStream.Position;
                        str = br.ReadString();

                        if (FileLookupType.Exact == lookup)
                        {
                            // Uses the same SplittedIndexOf match as the AyaDetails branch, but no
                            // part of the key is passed on, and objContents is ignored.
                            if ((lookIdx = keys.SplittedIndexOf('\t',0,str.Split('\t')[fieldIdx])) < 0)
                                continue;
                        }
                        else if (FileLookupType.Contains == lookup)
                        {
                            if (!str.Split('\t')[fieldIdx].ContainsAny(keys, out lookIdx))
                                continue;
                        }

                        oHadith = str.ToHadith('\t', fileOffset);
                        delHadith(oHadith);
                        if (firstRecordOnly) return;                        
                    }
                }                        
            }
        }

        /// <summary>
        /// Returns the first record, in arrOffsets order, whose field at fieldIdx equals, starts
        /// with or contains searchPattern, depending on lookupType. Only records at the given
        /// offsets are examined, not the whole file. Returns an empty string when the file is
        /// missing, arrOffsets is empty, nothing matches, or lookupType is none of Exact, Start and
        /// Contains.
        /// </summary>
        public static string FirstLineMatching(string dataFilePath, int fieldIdx, string searchPattern, FileLookupType lookupType, int[] arrOffsets)
        {
            if (!File.Exists(dataFilePath)) { MessageBox.Show("File Not Found :" + Path.GetFileName(dataFilePath)); return string.Empty; }

            // At most one of the three blocks runs because each tests a different lookupType; a
            // block that finds nothing falls through to the final empty return.
            if (lookupType == FileLookupType.Exact)
            {
                using (BinaryReader br = new BinaryReader(new FileStream(dataFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
                {
                    string result = "";
                    foreach (int offset in arrOffsets)
                    {
                        br.BaseStream.Position = offset;
                        result = br.ReadString();
                        // String == compares ordinally, so case and every character must match
                        // exactly.
                        if(result.Split('\t')[fieldIdx] == searchPattern)
                            return result;
                    }
                }
            }

            if (lookupType == FileLookupType.Start)
            {
                using (BinaryReader br = new BinaryReader(new FileStream(dataFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
                {
                    string result = "";
                    foreach (int offset in arrOffsets)
                    {
                        br.BaseStream.Position = offset;
                        result = br.ReadString();
                        // StartsWith(string) without a comparison argument uses the current
                        // culture, unlike the ordinal == and Contains in the other two blocks.
                        if (result.Split('\t')[fieldIdx].StartsWith(searchPattern))
                            return result;
                    }
                }
            }

            if (lookupType == FileLookupType.Contains)
            {
                using (BinaryReader br = new BinaryReader(new FileStream(dataFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
                {
                    string result = "";
                    foreach (int offset in arrOffsets)
                    {
                        br.BaseStream.Position = offset;
                        result = br.ReadString();
                        // string.Contains is ordinal; an empty searchPattern matches the record at
                        // the first offset, as it also does for StartsWith.
                        if (result.Split('\t')[fieldIdx].Contains(searchPattern))
                            return result;
                    }
                }
            }
            return "";
        }

    }

    
}
