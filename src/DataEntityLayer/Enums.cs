using System;

namespace DataEntityLayer
{
    /// <summary>
    /// How an index file maps a key: to one record offset, or to a block of offsets in its .ofk file
    /// </summary>
    public enum IndexingLevel
    {
        Single,
        Multi
    }

    /// <summary>
    /// How a key is looked up; ExactMatch, EqualsAny, ContainsMatch and StartsWith are other names of the same lookups
    /// </summary>
    public enum FileLookupType
    {
        Exact,
        Contains,
        Start,
        Greater,
        Lesser,
        Range,
        ExactMatch = Exact,
        EqualsAny = Exact,
        ContainsMatch = Contains,
        StartsWith = Start
    }

    public enum BlockType
    {
        MarfoTaraf,
        MawkofTaraf,
        MaktoTaraf,
        OutsideTaraf
    }

    public enum SonaType
    {
        Musnad,
        Mursal,
        Moallaq,
        Moudal
    }

    public enum HokmType
    {
        Saheeh,
        Hasan,
        Daqeeq,
        Bateel,
        HasanDaqeeq,
        Gharieb
    }

    public enum HadithType
    {
        Marfoo3,
        Mawqoof
    }

    public enum TorokRowaya
    {
        UnKnown,
        Sa7aba,
        Ta3een,
        Solb
    }

    // The *Attributes enums choose the fields a record is read with; All asks for the whole record

    public enum AlemAttributes
    {
        All,
        AlemID,
        Name,
        Shohra,
        Rotba,
        Tabaka,
        DeathDate,
        RawyID,
        AqwalCount,
        WasfRotba,
        Offset
    }

    public enum AlemQawlAttributes
    {
        All,
        AlemID,
        RawyID,
        Qawl,
        Offset
    }

    public enum QuranAttributes
    {
        All,
        IDStr,
        AyaText,
        Offset,
        AllID,
        SoraDetails,
        AyaNoDetails
    }

    public enum Mo3gamWordAttributes
    {
        All,
        Root,
        ElMo7eetData,
        ElFaaqData,
        ElSa7a7,
        ElNehay,
        Lesan,
        Tahzeeb,
        Offset
    }

    public enum ClusterAttributes
    {
        All,
        ID,
        HadithType,
        SonaType,
        HokmType,
        TorokRowaya,
        MokararatCount,
        BHID,
        BookID,
        Offset
    }

    [Flags]
    public enum WordAttributes
    {
        Word = 1,
        Root = 2,
        Sabeka = 4,
        Wazn = 8,
        Laheka = 16,
        Note = 32,
        Offset = 64,
        All = Word | Root | Sabeka | Wazn | Laheka | Note | Offset
    }

    [Flags]
    public enum SanadMixedAttributes
    {
        SanadID = 1,
        BHID = 2,
        Sanad = 4,
        ClusterID = 8,
        Hokm = 16,
        Offset = 32,
        All = SanadID | BHID | Sanad | ClusterID | Hokm | Offset
    }
}
