/*
 * Writes log messages to standard output with a local timestamp and a level prefix, passing the
 * log name "CONSOLE" to the base constructor. Every level reports itself as enabled, so nothing is
 * filtered, and each public method goes through the one private Write helper.
 */
using System;

namespace WelroLio.Core.Utility
{
    public class ConsoleLogImplementation : LogImplementationBase, IConsoleLogImplementation
    {
        public ConsoleLogImplementation() : base("CONSOLE"){}

        /// <summary>
        /// The console needs no setup for each log, so the name handed over by the base constructor
        /// is ignored.
        /// </summary>
        protected override void InitLog(string logName) { }

        #region Implementation of ILogger

        public override bool IsErrorEnabled
        {
            get { return true; }
        }

        public override void Error(string message)
        {
            // The message goes in as the single argument to "{0}", so braces inside it are never
            // read as format items.
            Write("ERROR", "{0}", message);
        }

        public override void ErrorFormat(string format, params object[] args)
        {
            Write("ERROR", format, args);
        }

        public override bool IsInfoEnabled
        {
            get { return true; }
        }

        public override void Info(string message)
        {
            Write("INFO", "{0}", message);
        }

        public override void InfoFormat(string format, params object[] args)
        {
            Write("INFO", format, args);
        }

        public override bool IsDebugEnabled
        {
            get { return true; }
        }

        public override void Debug(string message)
        {
            Write("DEBUG", "{0}", message);
        }

        public override void DebugFormat(string format, params object[] args)
        {
            Write("DEBUG", format, args);
        }

        #endregion

        /// <summary>
        /// The timestamp and level prefix is prepended to the format string; plain messages are
        /// passed as an argument so their braces are written as-is.
        /// </summary>
        private static void Write(string level, string format, params object[] args)
        {
            // For example, Info("done") prints a line like "<DateTime.Now> INFO: done", with the
            // timestamp in the current culture's default format.
            string message = String.Format("{0} {1}: ", DateTime.Now, level);
            // The prefix is joined to the caller's format before formatting, so the *Format
            // overloads fill their placeholders from args in the combined string.
            Console.WriteLine(message + format, args);
        }
    }
}
