namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Enum to indicate the event visibility.
    /// </summary>
    public enum EventVisibility
    {
#pragma warning disable 1591
        /// <summary>
        /// The explicit values start at 1, and zero is unused.
        /// </summary>
        Hidden = 1,

        Revealed = 2
#pragma warning restore 1591
    }
}
