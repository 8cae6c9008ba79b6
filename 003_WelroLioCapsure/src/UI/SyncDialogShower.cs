/*
 * Creates and shows the sync-related dialog windows: settings, errors, a registration prompt and a
 * sync confirmation prompt. Each view is built lazily through the base class's SafeCreate and kept
 * in its own field. Every Show and Hide runs under the base class's lock. The two prompts expose
 * the data context of their view as a checkbox prompt view model.
 */
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.UI.Dialogs;
using System.Windows;
using System.Windows.Controls;
using log4net;

namespace WelroLio.Capsure.UI
{
	[InjectedSingleton]
	public class SyncDialogShower : HidableWindowShowerBase, ISyncDialogShower
	{
		/// <summary>
		/// Cached views, null until first requested through their property or Create method.
		/// </summary>
		private ISyncSettingsView _syncSettingsView;
		private ISyncErrorView _syncErrorView;
		private ICheckboxPromptView _registrationPromptView;
		private ICheckboxPromptView _syncConfirmPromptView;

		public SyncDialogShower(IInjectionContainerFactory injectionContainerFactory, IDispatcherWrapper dispatcherWrapper)
			: base(injectionContainerFactory, dispatcherWrapper)
		{
		}

		private ISyncSettingsView SyncSettingsView
		{
			get { return _syncSettingsView ?? CreateSyncSettingsView(); }
		}

		private ISyncSettingsView CreateSyncSettingsView()
		{
			// Assigns the cache as well as returning it, so whenever the factory passed to
			// SafeShowOrActivateView is used, its view becomes the cached one.
			return _syncSettingsView = SafeCreate<ISyncSettingsView>();
		}

		public void ShowSettingsView()
		{
			lock (_lockObject)
				SafeShowOrActivateView(SyncSettingsView, CreateSyncSettingsView);
		}

		public void HideSettingsView()
		{
			// Reading the property here builds the view if it was never created.
			lock (_lockObject)
				SafeHide(SyncSettingsView);
		}

		private ISyncErrorView SyncErrorView
		{
			get { return _syncErrorView ?? CreateSyncErrorView(); }
		}

		private ISyncErrorView CreateSyncErrorView()
		{
			return _syncErrorView = SafeCreate<ISyncErrorView>();
		}

		public void ShowErrorView()
		{
			lock (_lockObject)
				SafeShowOrActivateView(SyncErrorView, CreateSyncErrorView);
		}

		public void HideErrorView()
		{
			lock (_lockObject)
				SafeHide(SyncErrorView);
		}

		private ICheckboxPromptView RegistrationPromptView
		{
			get { return _registrationPromptView ?? CreateRegistrationPromptView(); }
		}

		private ICheckboxPromptView CreateRegistrationPromptView()
		{
			return _registrationPromptView = SafeCreate<ICheckboxPromptView>();
		}

		public void ShowRegistrationPromptView()
		{
			lock (_lockObject)
				SafeShowOrActivateView(RegistrationPromptView, CreateRegistrationPromptView);
		}

		public void HideRegistrationPromptView()
		{
			lock (_lockObject)
				SafeHide(RegistrationPromptView);
		}

		public ICheckboxPromptViewModel RegistrationPromptViewModel
		{
			// Reading this builds the registration view if needed; unlike Show and Hide, this
			// getter takes no lock.
			get { return SafeGetDataContext<ICheckboxPromptViewModel>(RegistrationPromptView); }
		}

		/// <summary>
		/// Same view interface as the registration prompt but cached in a separate field, so each
		/// prompt keeps its own reference.
		/// </summary>
		private ICheckboxPromptView SyncConfirmPromptView
		{
			get { return _syncConfirmPromptView ?? CreateSyncConfirmPromptView(); }
		}

		private ICheckboxPromptView CreateSyncConfirmPromptView()
		{
			return _syncConfirmPromptView = SafeCreate<ICheckboxPromptView>();
		}

		public void ShowSyncConfirmPromptView()
		{
			lock (_lockObject)
				SafeShowOrActivateView(SyncConfirmPromptView, CreateSyncConfirmPromptView);
		}

		public void HideSyncConfirmPromptView()
		{
			lock (_lockObject)
				SafeHide(SyncConfirmPromptView);
		}

		public ICheckboxPromptViewModel SyncConfirmPromptViewModel
		{
			get { return SafeGetDataContext<ICheckboxPromptViewModel>(SyncConfirmPromptView); }
		}
	}
}
