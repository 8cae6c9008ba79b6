/*
 * Lets callers ask whether the sync error collector holds anything to report, and opens the error
 * dialog through the shared dialog shower.
 */
using WelroLio.Capsure.Core.Sync;
using WelroLio.Core.Config;

namespace WelroLio.Capsure.UI
{
	[InjectedSingleton]
	public class SyncErrorViewShower : ISyncErrorViewShower
	{
		private readonly ISyncDialogShower _syncDialogShower;
		private readonly ISyncErrorCollector _syncErrorCollector;

		public SyncErrorViewShower(ISyncDialogShower syncDialogShower, ISyncErrorCollector syncErrorCollector)
		{
			_syncDialogShower = syncDialogShower;
			_syncErrorCollector = syncErrorCollector;
		}

		public bool HasErrorsOrWarningsToShow
		{
			get { return _syncErrorCollector.HasErrorsOrWarnings; }
		}

		public void ShowErrorView()
		{
			// Does not check HasErrorsOrWarningsToShow itself.
			_syncDialogShower.ShowErrorView();
		}
	}
}
