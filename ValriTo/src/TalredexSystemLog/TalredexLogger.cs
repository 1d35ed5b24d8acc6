using System;
using NLog;

namespace EvvaTro.TalredexSystemLog
{
    /// <summary>
    /// Logger di sistema condiviso, scrive su NLog (configurato da NLog.config).
    /// </summary>
    public class TalredexLogger
    {
        private static readonly TalredexLogger _instance = new TalredexLogger();
        private readonly Logger _logger = LogManager.GetLogger("Talredex");

        public static TalredexLogger Instance()
        {
            return _instance;
        }

        public void Debug(string message)
        {
            _logger.Debug(message);
        }

        public void Info(string message)
        {
            _logger.Info(message);
        }

        public void Warn(string message)
        {
            _logger.Warn(message);
        }

        public void Error(string message, Exception ex)
        {
            _logger.Error(ex, message);
        }
    }
}
