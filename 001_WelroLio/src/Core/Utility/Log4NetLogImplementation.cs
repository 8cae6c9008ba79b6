/*
 * Adapts a log4net logger to LogImplementationBase: InitLog fetches the logger by name, and every
 * level check and write goes straight to it. InitLog must have run before any other member is
 * used, because _log stays null until then.
 */
using log4net;

namespace WelroLio.Core.Utility
{
    /// <summary>
    /// Writes to the log4net logger of the given name; the levels enabled come from the log4net
    /// configuration.
    /// </summary>
    public class Log4NetLogImplementation : LogImplementationBase
    {
        private ILog _log;

        public Log4NetLogImplementation(string logName) : base(logName) { }

        protected override void InitLog(string logName)
        {
            // log4net returns the same logger for the same name, so several instances built with
            // one name share its configuration.
            _log = LogManager.GetLogger(logName);
        }

        #region Implementation of ILogger

        public override bool IsErrorEnabled
        {
            get { return _log.IsErrorEnabled; }
        }

        public override void Error(string message)
        {
            _log.Error(message);
        }

        public override void ErrorFormat(string format, params object[] args)
        {
            _log.ErrorFormat(format, args);
        }

        public override bool IsInfoEnabled
        {
            get { return _log.IsInfoEnabled; }
        }

        public override void Info(string message)
        {
            _log.Info(message);
        }

        public override void InfoFormat(string format, params object[] args)
        {
            _log.InfoFormat(format, args);
        }

        public override bool IsDebugEnabled
        {
            get { return _log.IsDebugEnabled; }
        }

        public override void Debug(string message)
        {
            _log.Debug(message);
        }

        public override void DebugFormat(string format, params object[] args)
        {
            _log.DebugFormat(format, args);
        }

        #endregion
    }
}
