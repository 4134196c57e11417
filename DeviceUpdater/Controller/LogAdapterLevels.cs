using log4net;

namespace DeviceUpdater.Controller
{
    /// <summary>
    /// The debug levels of the swipe reader's APIs: 0 error, 1 warning, 2 info, higher debug.
    /// </summary>
    internal static class LogAdapterLevels
    {
        public static void Write(ILog log, int level, string message)
        {
            switch (level)
            {
                case 0:
                    log.Error(message);
                    break;
                case 1:
                    log.Warn(message);
                    break;
                case 2:
                    log.Info(message);
                    break;
                default:
                    log.Debug(message);
                    break;
            }
        }
    }
}
