using WelroLio.Core.Utility;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Convenience class to allow classes to log even if they are a part of the dependency injection container.
    /// First up: OptionsModel
    /// </summary>
    public abstract class InjectionLoggingBase
    {
        private ILogger _log;

        ///<summary>
        /// Wraps the container.TryGetInstance to handle exceptions and return null if the type cannot be retrieved.
        ///</summary>
        public abstract T TryGetInstance<T>();

        ///<summary>
        /// Gets or sets the logger to use until the ILogWrapper is available.
        ///</summary>
        public ILogger StartupLog { get; set; }

        private ILogger Log
        {
            get
            {
                if (_log == null)
                {
                    // Resolution is retried on every call until it succeeds; after that the
                    // startup log is dropped and no longer used.
                    _log = TryGetInstance<ILogWrapper>();                    
                    if(_log != null)
                    {
                        StartupLog = null;
                    }
                }
                return _log;
            }
        }

        /// <summary>
        /// Logs the given exception using the application's log. Log instance is created if not available.
        /// This is safe to call within the IInjectionContainer as the log is created once the ILogWrapper factory method is available.
        /// </summary>
        ///<param name="format">Format string.</param>
        ///<param name="args">Format string arguments.</param>
        protected void LogErrorFormat(string format, params object[] args)
        {
            // Before the container can supply ILogWrapper, messages go to StartupLog; if neither
            // exists they are dropped silently.
            ILogger logger = (Log ?? StartupLog);
            if (logger == null)
            {
                return;
            }

            logger.ErrorFormat(format, args);
        }

        /// <summary>
        /// Logs the given debug message using the application's log. Log instance is created if not available.
        /// This is safe to call within the IInjectionContainer as the log is created once the ILogWrapper factory method is available.
        /// </summary>
        ///<param name="message">The message to log.</param>
        protected void LogDebug(string message)
        {
            ILogger logger = (Log ?? StartupLog);
            if (logger == null)
            {
                return;
            }

            logger.Debug(message);
        }

        /// <summary>
        /// Logs the given debug message using the application's log. Log instance is created if not available.
        /// This is safe to call within the IInjectionContainer as the log is created once the ILogWrapper factory method is available.
        /// </summary>
        ///<param name="format">Format string.</param>
        ///<param name="args">Format string arguments.</param>
        protected void LogDebugFormat(string format, params object[] args)
        {
            ILogger logger = (Log ?? StartupLog);
            if (logger == null)
            {
                return;
            }

            logger.DebugFormat(format, args);
        }
    }
}
