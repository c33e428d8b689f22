using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Without a connection both values block until one exists. They differ only while already
    /// connected.
    /// </summary>
    public enum DataSource
    {
        /// If connected to the server, returns data from cache.
        /// Otherwise, block until connection to the server is
        /// established and return latest version of the data.
        ReadCacheOrNetwork,

        /// If connected to the server, block until updated and
        /// return the latest version of the data. Otherwise,
        /// block until connection to the server is established
        /// and then return the latest version of data.
        ReadNetworkOnly,
    }
}
