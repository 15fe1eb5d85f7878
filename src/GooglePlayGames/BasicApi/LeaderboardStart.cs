namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Enum to express the position you want to start retrieving data from.
    /// </summary>
    public enum LeaderboardStart
    {
#pragma warning disable 1591
        /// <summary>
        /// The values are explicit and start at 1, and are not ordinal.
        /// </summary>
        TopScores = 1,

        PlayerCentered = 2
#pragma warning restore 1591
    }
}
