namespace CrusaderBlade.CBModule.CBData
{
    /// <summary>
    /// One unit's counts, in the strategy game's thousands (CkCount) or in tactical soldiers
    /// (MbCount).
    /// </summary>
    internal struct CountTable
    {
        public int InitialCount { get; set; }
        public int CurrentCount { get; set; }
        public int SoftCasualties { get; set; }
        public int Dead { get; set; }
        public int Kills { get; set; }
    }
}
