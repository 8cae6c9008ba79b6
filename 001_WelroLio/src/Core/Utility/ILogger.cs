/*
 * Offers error, info and debug logging. Each level has an enabled flag, a plain message method and
 * a format method.
 */
using System.Diagnostics;
using JetBrains.Annotations;

namespace WelroLio.Core.Utility
{
	/*=========================================================================*/

	public interface ILogger
	{
		/// <summary>
		/// Each level's enabled flag can be tested before building a costly message.
		/// </summary>
		bool IsErrorEnabled { get; }
		void Error(string message);

		/// <summary>
		/// Marks format as a composite format string, so tools that read these annotations can
		/// check it against args.
		/// </summary>
		[StringFormatMethod("format")]
		void ErrorFormat(string format, params object[] args);

		bool IsInfoEnabled { get; }
		void Info(string message);

		[StringFormatMethod("format")]
		void InfoFormat(string format, params object[] args);

		bool IsDebugEnabled { get; }
		void Debug(string message);

		[StringFormatMethod("format")]
		void DebugFormat(string format, params object[] args);
	}
}
