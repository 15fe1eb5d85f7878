namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Enum to express data sources
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Get data from the cache if it exists, otherwise read from the
        /// network.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Always read from the network.
        /// </summary>
        ReadNetworkOnly = 1
    }
}
