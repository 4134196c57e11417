using DeviceUpdater.Utils;
using log4net;
using Calrefen.Scan;

namespace DeviceUpdater.Controller
{
    /// <summary>
    /// Class adapts the Log Interface of the PageScanApiDotNet framework
    /// </summary>
    internal class CalrefenScanApiLogAdapter
    {
        #region Class Data

        /// <param name="log4net.ILog">Usage of the log4net framework</param>
        private static readonly ILog log = LogManager.GetLogger(typeof(CalrefenScanApiLogAdapter));

        #endregion Class Data

        #region Class Constructors

        /// <summary>
        /// For the prevention of default construction usage
        /// </summary>
        protected CalrefenScanApiLogAdapter()
        {

        }

        #endregion Class Constructors

        #region Public Initialize

        /// <summary>
        /// Method Registers Api log handling - setting of log level and subscription 
        /// for receive log event handlers 'OnEvent(public void OnEvent(Calrefen.Scan.LogLevel logLevel, string message))'
        /// </summary>
        public static void Initialize()
        {
            // Only messages up to Info level are passed from the scanner library, so Debug and
            // Trace messages arrive only if this limit is raised.
            Runtime.MaxLogLevel = LogLevel.Info;
            // Assigning replaces any handler set earlier, so only one log sink is active at a
            // time.
            Runtime.OnLog = new LogHandler(CalrefenScanApiLogAdapter.OnEvent);
        }

        #endregion Public Initialize

        #region Public OnEvent

        /// <summary>
        /// Method Subscribe from PageScanApiDotNet framework for receive log event handlers
        /// </summary>
        /// <param name="logLevel">The currently log level for the message</param>
        /// <param name="message">The Log message, which shall be written</param>
        public static void OnEvent(LogLevel logLevel, string message)
        {
            // Levels not listed below are dropped without logging.
            switch (logLevel)
            {
                case LogLevel.Debug:
                    if(log.IsDebugEnabled)
                    {
                        log.Debug(message);
                    }
                    break;

                case LogLevel.Error:
                    if(log.IsErrorEnabled)
                    {
                        log.Error(message);
                    }
                    break;

                case LogLevel.Fatal:
                    if(log.IsFatalEnabled)
                    {
                        log.Fatal(message);
                    }
                    break;

                case LogLevel.Info:
                    if(log.IsInfoEnabled)
                    {
                        log.Info(message);
                    }
                    break;

                // log4net has no Trace level, so Trace messages are written at Debug and need
                // Debug enabled.
                case LogLevel.Trace:
                    if(log.IsDebugEnabled)
                    {
                        log.Debug(message);
                    }
                    break;

                case LogLevel.Warning:
                    if (log.IsWarnEnabled)
                    {
                        log.Warn(message);
                    }
                    break;
            }
        }
        #endregion
        
        #region Class Finalizer

        /// <summary>
        /// Unsubscribe the log event handler from the PageScanApiDotNet framework
        /// </summary>
        ~CalrefenScanApiLogAdapter()
        {
            // Runs only if an instance exists, and it clears the static handler for every user,
            // including one set by Initialize.
            Runtime.OnLog = null;
        }

        #endregion Class Finalizer
    }
} // namespace DeviceUpdater.Controller
