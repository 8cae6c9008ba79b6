/*
 * Extends ILogger with a swappable log implementation, a settable pause flag and start, end and
 * timed debug messages. DebugTimedFormat chooses between start and end through isStarting.
 */
namespace WelroLio.Core.Utility
{
	public interface ILogWrapper : ILogger
	{
		void SetLogImplementation(ILogImplementation value);
		bool IsLoggingPaused { get; set; }
		void DebugStartFormat(string format, params object[] args);
		void DebugEndFormat(string format, params object[] args);
		void DebugTimedFormat(string format, bool isStarting, params object[] args);
	}
}
