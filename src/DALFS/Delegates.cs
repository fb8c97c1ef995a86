/*
 * Callback signatures invoked once per item found. Each takes a single data-layer entity such as
 * Alem, Aya, Hadith or Sanad, except DelNotifyLine, which receives a raw record string.
 */
using DataEntityLayer;

namespace DALFS
{
    public delegate void DelNotifyAlem(Alem alem);
    public delegate void DelNotifyAyaDetails(Aya aya);
    public delegate void DelNotifyAyaID(Aya aya);
    public delegate void DelNotifyWordDetails(WordDetails wordDetails);
    public delegate void DelNotifyAlemAqwal(AlemQawlDetails alemQawlDetails);
    public delegate void DelNotifyCluster(Cluster cluster);
    public delegate void DelNotifyBookCluster(Cluster bookCluster);
    public delegate void DelNotifyBook(Book book);
    public delegate void DelNotifyHadith(Hadith hadith);
    public delegate void DelNotifyMa5tot(Ma5tot ma5tot);
    public delegate void DelNotifyMo3gamWord(Mo3gamWord mo3gamWord);
    public delegate void DelNotifyRawy(Rawy rawy);
    public delegate void DelNotifySanad(Sanad sanad);
    public delegate void DelNotifySanadMixed(SanadMixed sanadMixed);
    /// <summary>
    /// Has the same signature as TBLOperations.del_Notify: it takes the decoded record text.
    /// </summary>
    public delegate void DelNotifyLine(string record);
}
