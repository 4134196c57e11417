using log4net;
using Calrefen.FullPage;

namespace DeviceUpdater.Controller
{
    /// <summary>
    /// Class adapts the Log Interface of the PageScanApi library (Calrefen.FullPage)
    /// </summary>
    internal class PageScanApiLogAdapter : DebugHandler
    {
        /// <param name="log4net.ILog">Usage of the log4net framework</param>
        private static readonly ILog log = LogManager.GetLogger(typeof(PageScanApiLogAdapter));

        /// <summary>
        /// The registered handler; held here so that the library can call it for the whole run.
        /// </summary>
        private static PageScanApiLogAdapter _handler;

        /// <summary>
        /// Registers the handler with the library for messages up to Info level.
        /// </summary>
        public static void Initialize()
        {
            _handler = new PageScanApiLogAdapter();
            PageScanApi.SetupDebugHandler(_handler, PageScanApi.logInfo);
        }

        /// <summary>
        /// Writes a library message at the matching log4net level; Debug and Trace go to Debug.
        /// </summary>
        public override void OnEvent(int Timestamp, string Thread, string Domain, int Level, string Function, string Message)
        {
            string text = Domain + " " + Function + ": " + Message;
            if (Level == PageScanApi.logFatal)
            {
                log.Fatal(text);
            }
            else if (Level == PageScanApi.logError)
            {
                log.Error(text);
            }
            else if (Level == PageScanApi.logWarn)
            {
                log.Warn(text);
            }
            else if (Level == PageScanApi.logInfo)
            {
                log.Info(text);
            }
            else
            {
                log.Debug(text);
            }
        }
    }
}
