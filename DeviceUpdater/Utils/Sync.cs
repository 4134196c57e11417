namespace DeviceUpdater.Utils
{
    /// <summary>
    /// Locks shared between the threads of the program.
    /// </summary>
    internal static class Sync
    {
        /// <summary>
        /// Pulsed when an asynchronous ScanAndConnect has finished; the package and dump threads
        /// wait on it.
        /// </summary>
        public static readonly object ScanAndConnectFinishMutex = new object();
    }
}
