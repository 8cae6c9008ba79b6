/*
 * Declares stepwise work: StartWork, ProcessNextWorkUnit returning a bool, a message, an error
 * event and a UI-thread flag.
 */
using System;

namespace WelroLio.Core.TaskProcessing
{
	public interface IBaseWorkProgressModel
	{
		event Action<string> WorkErrorMessage;

		string WorkMessage { get; }
		void StartWork();
		bool ProcessNextWorkUnit();
		bool ProcessWorkOnUIThread();
	}
}
