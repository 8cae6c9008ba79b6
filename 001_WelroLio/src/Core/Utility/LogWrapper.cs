using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace WelroLio.Core.Utility
{
    /// <summary>
    /// The program's logger: passes messages on to its log implementation unless logging is paused.
    /// </summary>
    public class LogWrapper : ILogWrapper
    {
        private ILogImplementation _logImplementation;

        /// <summary>
        /// Start times of the timed sections open on each thread, innermost last.
        /// </summary>
        private readonly ThreadLocal<Stack<Stopwatch>> _timedSections = new ThreadLocal<Stack<Stopwatch>>(() => new Stack<Stopwatch>());

        public LogWrapper(ILogImplementation logImplementation)
        {
            _logImplementation = logImplementation;
        }

        /// <summary>
        /// Creates a wrapper over log4net, with a log named after the type that calls this method.
        /// </summary>
        public static ILogWrapper CreateLogWrapper()
        {
            var callerType = new StackFrame(1).GetMethod().DeclaringType;
            return new LogWrapper(new Log4NetLogImplementation(callerType == null ? "WelroLio" : callerType.FullName));
        }

        public void SetLogImplementation(ILogImplementation value)
        {
            _logImplementation = value;
        }

        public bool IsLoggingPaused { get; set; }

        public void DebugStartFormat(string format, params object[] args)
        {
            DebugTimedFormat(format, true, args);
        }

        public void DebugEndFormat(string format, params object[] args)
        {
            DebugTimedFormat(format, false, args);
        }

        /// <summary>
        /// A start message opens a timed section on this thread; an end message closes the latest
        /// one and tells how long it took.
        /// </summary>
        public void DebugTimedFormat(string format, bool isStarting, params object[] args)
        {
            var sections = _timedSections.Value;
            if (isStarting)
            {
                sections.Push(Stopwatch.StartNew());
                DebugFormat("Start: " + format, args);
            }
            else if (sections.Count > 0)
            {
                DebugFormat("End: " + format + " (" + sections.Pop().ElapsedMilliseconds + " ms)", args);
            }
            else
            {
                DebugFormat("End: " + format, args);
            }
        }

        #region Implementation of ILogger

        public bool IsErrorEnabled
        {
            get { return _logImplementation.IsErrorEnabled; }
        }

        public void Error(string message)
        {
            if (!IsLoggingPaused) _logImplementation.Error(message);
        }

        public void ErrorFormat(string format, params object[] args)
        {
            if (!IsLoggingPaused) _logImplementation.ErrorFormat(format, args);
        }

        public bool IsInfoEnabled
        {
            get { return _logImplementation.IsInfoEnabled; }
        }

        public void Info(string message)
        {
            if (!IsLoggingPaused) _logImplementation.Info(message);
        }

        public void InfoFormat(string format, params object[] args)
        {
            if (!IsLoggingPaused) _logImplementation.InfoFormat(format, args);
        }

        public bool IsDebugEnabled
        {
            get { return _logImplementation.IsDebugEnabled; }
        }

        public void Debug(string message)
        {
            if (!IsLoggingPaused) _logImplementation.Debug(message);
        }

        public void DebugFormat(string format, params object[] args)
        {
            if (!IsLoggingPaused) _logImplementation.DebugFormat(format, args);
        }

        #endregion
    }
}
