namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Enum to indicate different leaderboard collections
    /// </summary>
    public enum LeaderboardCollection
    {
#pragma warning disable 1591
        /// <summary>
        /// The values start at 1 and are explicit, so zero is not a valid member.
        /// </summary>
        Public = 1,

        Social = 2
#pragma warning restore 1591
    }
}
