namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Enum to indicate the different time spans.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
#pragma warning disable 1591
        /// <summary>
        /// The explicit values run from 1 to 3, and zero is unused.
        /// </summary>
        Daily = 1,

        Weekly = 2,

        AllTime = 3
#pragma warning restore 1591
    }
}
