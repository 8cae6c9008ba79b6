/*
 * Abstract base for loggers that hands a log name to InitLog during construction. The subclass
 * either supplies the name or lets it be taken from the call stack.
 */
using System.Diagnostics;

namespace WelroLio.Core.Utility
{
    public abstract class LogImplementationBase : ILogImplementation, ILogger
    {
        protected LogImplementationBase()
        {
            // Frame 0 is this constructor, frame 1 the subclass constructor that chains to it, and
            // frame 2 the code that created the logger. The full name of that code's declaring
            // type becomes the log name.
            StackTrace stackTrace = new StackTrace();
            string logName = stackTrace.GetFrame(2).GetMethod().DeclaringType.FullName;
            // InitLog runs before the subclass constructor body, so overrides cannot rely on
            // fields that the body sets.
            InitLog(logName);
        }

        protected LogImplementationBase(string logName)
        {
            InitLog(logName);
        }

        protected abstract void InitLog(string logName);

        #region Implementation of ILogger

        public abstract bool IsErrorEnabled { get; }

        public abstract void Error(string message);

        public abstract void ErrorFormat(string format, params object[] args);

        public abstract bool IsInfoEnabled { get; }

        public abstract void Info(string message);

        public abstract void InfoFormat(string format, params object[] args);

        public abstract bool IsDebugEnabled { get; }

        public abstract void Debug(string message);

        public abstract void DebugFormat(string format, params object[] args);

        #endregion
    }
}
