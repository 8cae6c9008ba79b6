using System;
using WelroLio.UI.Core;

namespace WelroLio.Core.Models
{
	/// <summary>
	/// Sends hide and shutdown requests through the dispatcher wrapper so the WPF application is
	/// touched from its own dispatcher.
	/// </summary>
	public class ApplicationWrapper : IApplicationWrapper
	{
		private readonly IDispatcherWrapper _dispatcherWrapper;

		public ApplicationWrapper(IDispatcherWrapper dispatcherWrapper)
		{
			_dispatcherWrapper = dispatcherWrapper;
		}

		public void HideCurrentApplication()
		{
			//We need to create an explicit delegate to call internal method below,
			//this way we don't need to make it public 
			Action hideCurrentApplicationMethod = HideCurrentApplicationInternal;
			
			_dispatcherWrapper.SafeDispatch(hideCurrentApplicationMethod);
		}

		public void ShutDownCurrentApplication()
		{
			//We need to create an explicit delegate to call internal method below,
			//this way we don't need to make it public 
			Action shutDownCurrentApplicationMethod = ShutDownCurrentApplicationInternal;

			_dispatcherWrapper.SafeDispatch(shutDownCurrentApplicationMethod);
		}

		#region Internal methods
		
		private void HideCurrentApplicationInternal()
		{
			// The check allows for no running WPF application or no main window yet, for example
			// during startup or in tests.
			if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
			{
				System.Windows.Application.Current.MainWindow.Hide();
			}
		}
		#endregion

		private void ShutDownCurrentApplicationInternal()
		{
			if (System.Windows.Application.Current != null)
			{
				System.Windows.Application.Current.Shutdown();
			}
		}
	}
}
