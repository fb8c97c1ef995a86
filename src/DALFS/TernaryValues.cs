namespace DALFS
{
    /// <summary>
    /// contains the value of the ternary search
    /// </summary>
    public struct TernaryValues
    {
        /// <summary>
        /// is found the searched item in the Ternary Search
        /// </summary>
        public bool Found;

        /// <summary>
        /// what is the found Index, if found=false, this will be ignored
        /// </summary>
        public int FoundIndex;

        /// <summary>
        /// the search is going upwards or downwards
        /// this is used when using the lokoup method ASTERN
        /// </summary>
        public bool FindUpwards;
    }
}
