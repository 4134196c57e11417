using log4net;
using Calrefen.SwipeReaderDevAPI;

namespace DeviceUpdater.Controller
{
    /// <summary>
    /// Class adapts the Log Interface of the swipe reader's vendor-mode API
    /// (Calrefen.SwipeReaderDevAPI)
    /// </summary>
    internal class MPR8200DevApiLogAdapter : DebugHandler
    {
        /// <param name="log4net.ILog">Usage of the log4net framework</param>
        private static readonly ILog log = LogManager.GetLogger(typeof(MPR8200DevApiLogAdapter));

        private static MPR8200DevApiLogAdapter _handler;

        /// <summary>
        /// Registers the handler with the API for messages up to level 2 (Info).
        /// </summary>
        public static void Initialize()
        {
            _handler = new MPR8200DevApiLogAdapter();
            ApiIntf.SetupDebugHandler(_handler, 2);
        }

        /// <summary>
        /// Levels: 0 error, 1 warning, 2 info, higher debug.
        /// </summary>
        public override void OnEvent(int nTimestamp, string cDomain, int nLevel, string cFunction, string cTemp)
        {
            LogAdapterLevels.Write(log, nLevel, cDomain + " " + cFunction + ": " + cTemp);
        }
    }
}
