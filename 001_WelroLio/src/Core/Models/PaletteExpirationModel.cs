using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Models
{
	/// <summary>
	/// One shared instance keeps the logged-message list and the abort flag for the whole
	/// application.
	/// </summary>
	[InjectedSingleton]
	public class PaletteExpirationModel : IPaletteExpirationModel
	{
		#region TimeTrapper DLL Methods

		[DllImport("TimeTrapper.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CompareTimestamp(IntPtr expiration);

		[DllImport("TimeTrapper.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr IsTimeMonotonicallyIncreasing(IntPtr appId);

		[DllImport("TimeTrapper.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ResetMonotonicClock(IntPtr appId);

		private const string AppId = "PCM";
		#endregion

		#region Private Fields
		
		private readonly IPaletteListModel _paletteListModel;
		private readonly IEventAggregatorWrapper _eventAggregator;
		private readonly IDateConverter1970 _dateConverter1970;
		private readonly IAppQuitRequestTracker _appQuitRequestTracker;
		private readonly IDateTimeUtility _dateTimeUtility;
		private readonly ILogger _logger;

		private readonly List<string> _loggedMessages = new List<string>();

		#endregion

		public PaletteExpirationModel(IPaletteListModel paletteListModel,
		                              ILogger logger,
		                              IEventAggregatorWrapper eventAggregator, 
		                              IDateConverter1970 dateConverter1970, 
		                              IAppQuitRequestTracker appQuitRequestTracker,
		                              IDateTimeUtility dateTimeUtility)
		{
			_paletteListModel = paletteListModel;
			_logger = logger;
			_eventAggregator = eventAggregator;
			_dateConverter1970 = dateConverter1970;
			_appQuitRequestTracker = appQuitRequestTracker;
			_dateTimeUtility = dateTimeUtility;
		}

		public DateTime ConvertToExpirationDate(string expiration)
		{
			return _dateConverter1970.ConvertFromSeconds(expiration);
		}

		public bool IsExpired(string expiration)
		{
			// The native call takes an ANSI string holding seconds since 1970; the buffer from
			// StringToHGlobalAnsi is never freed here.
			var expirationPtr = Marshal.StringToHGlobalAnsi(expiration);
			var expired = CompareTimestamp(expirationPtr);

			// A zero result from the native comparison means the timestamp has passed.
			return expired == IntPtr.Zero;
		}

		public bool IsExpired(DateTime expiration)
		{
			var expirationDateInSeconds = _dateConverter1970.ConvertToSeconds(expiration);

			return IsExpired(expirationDateInSeconds.ToString());
		}

		/// <summary>
		/// Bridge palettes take the first of their original ids and user palettes take their
		/// context id; other palettes have no context, so the result is null.
		/// </summary>
		public string GetContextPaletteId(IPalette palette)
		{
			if (palette.IsUserCreatedGeneratedBridge)
			{
				var originalPaletteObjectIds = palette.OriginalPaletteObjectIds;

				if (originalPaletteObjectIds.IsNullOrEmpty())
				{
					return null;
				}

				return originalPaletteObjectIds.First();
			}

			if (palette.IsUserCreatedUserPalette)
			{
				return palette.ContextPaletteObjectId;
			}

			return null;
		}

		public bool IsDerivedPalette(IPalette palette, IPalette targetPalette)
		{
			if (ReferenceEquals(palette, targetPalette))
			{
				return false;
			}

			// Every palette derives from a system palette

			if (palette.PaletteType != PaletteTypes.System || targetPalette.PaletteType == PaletteTypes.System)
			{
				return false;
			}

			var paletteId = GetContextPaletteId(targetPalette);

			if (paletteId == null)
			{
				return false;
			}

			// We are asking if the palette is a system palette, which knows how to update its derivates
			// So if the palette ids are the same, then we know that the targetPalette derives from palette

			return palette.ObjectId == paletteId;
		}
		
		public void CheckAllPalettesExpiration()
		{
			// Cleared at the start so an abort left over from an earlier run does not stop this
			// one at once.
			IsAllPalettesCheckAbortRequested = false;
			
			// Works on a copy, so changes to the list while saving cannot break the loop.
			var palettes =  _paletteListModel.Palettes.ToList();

			foreach (var palette in palettes)
			{
				if (IsAllPalettesCheckAbortRequested)
				{
					// Aborted, no need to continue
					_logger.Info("Aborting expiration check as requested");

					IsAllPalettesCheckAbortRequested = false;

					break;
				}

				if (_appQuitRequestTracker.WasQuitRequested)
				{
					// Aborted, an application quit was requested.  No need to continue
					_logger.Info("Quit was requested, so aborting expiration check");

					break;
				}

				CheckExpirationWithDerived(palette, palette.Expiration, true);
			}
		}

		public bool IsAllPalettesCheckAbortRequested { get; set; }

		/// <summary>
		/// The derived palettes take the parent's expiration and status. They are always saved when
		/// they change; shouldSave governs only the palette itself.
		/// </summary>
		public bool CheckExpirationWithDerived(IPalette palette, string expiration, bool shouldSave)
		{
			var contextPaletteChanged = CheckExpiration(palette, expiration, palette.Status);

			if (contextPaletteChanged)
			{
				if (shouldSave)
				{
					SavePalette(palette);
				}
			}

			var derivedPalettes = GetDerivedPalettes(palette);

			foreach (var derivedPalette in derivedPalettes)
			{
				if (CheckExpiration(derivedPalette, expiration, palette.Status))
				{
					SavePalette(derivedPalette);
				}
			}

			return contextPaletteChanged;
		}

		private void SavePalette(IPalette palette)
		{
			_eventAggregator.Publish(new PaletteSaveRequestedEventPayload(palette));
		}

		public void ApplyStatusToDerivedPalettes(IPalette palette)
		{
			// Deleted status is never passed on to derived palettes.
			if (palette.Status == PaletteStatus.Deleted)
			{
				//  System palette deletion is dealt with separately by the machination of various forms
				return;
			}

			var derivedPalettes = GetDerivedPalettes(palette);

			foreach (var derivedPalette in derivedPalettes)
			{
				if (derivedPalette.Status != palette.Status)
				{
					derivedPalette.Status = palette.Status;

					_eventAggregator.Publish(new PaletteStatusChangedEventPayload(derivedPalette));

					SavePalette(derivedPalette);
				}
			}
		}

		public void ExpirePalette(IPalette palette)
		{
			if (palette.Status == PaletteStatus.Expired)
			{
				return;
			}

			// We set the expiration date
			var expiredExpirationDate = _dateTimeUtility.Now.AddDays(-1);
			var expiration = _dateConverter1970.ConvertToSeconds(expiredExpirationDate).ToString();
			CheckExpirationWithDerived(palette, expiration, true);
		}

		#region Utility methods
		
		private IList<IPalette> GetDerivedPalettes(IPalette contextPalette)
		{
			return _paletteListModel.Palettes.Where(palette => IsDerivedPalette(contextPalette, palette)).ToList();
		}

		/// <summary>
		/// Returns true when the status changes, or when the expiration string changes on a palette
		/// that is not a master standard; only a status change raises an event.
		/// </summary>
		private bool CheckExpiration(IPalette palette, string expiration, PaletteStatus defaultPaletteStatus)
		{
			if (palette == null)
			{
				return false;
			}

			bool statusChanged;
			bool expirationChanged;
			bool expired;
			// We've reached the end of the chain, so we can set the expiration date
			lock (palette)
			{
				var originalPaletteExpiration = palette.Expiration;
				var originalPaletteStatus = palette.Status;

				// ExpirationDate must follow Expiration, because IsPaletteExpired reads the value
				// just stored.
				palette.Expiration = expiration;
				palette.ExpirationDate = ConvertToExpirationDate(expiration);
				expired = IsPaletteExpired(palette);
				// An expired palette becomes Expired. A palette that was Expired and no longer is
				// becomes Normal. Otherwise it takes the parent's status.
				palette.Status = expired
				                 ? PaletteStatus.Expired
				                 : palette.Status == PaletteStatus.Expired ? PaletteStatus.Normal : defaultPaletteStatus;

				statusChanged = originalPaletteStatus != palette.Status;
				expirationChanged = originalPaletteExpiration != expiration && !palette.IsMasterStandard;
			}


			if (statusChanged || expirationChanged)
			{
				_logger.InfoFormat("Updated palette [{0}] expiration to [{1}], status to {2}", palette, expiration, palette.Status);

				if (statusChanged)
				{
					_eventAggregator.Publish(new PaletteStatusChangedEventPayload(palette));
				}

				return true;
			}

			return false;
		}

		private void LogDebugMessage(IPalette palette)
		{
			var message = string.Format("[{0}] is expired, but ignoring because it's a master standard", palette);

			// Each message is logged only once, so repeated checks of the same master standard do
			// not flood the debug log.
			if (_loggedMessages.Contains(message))
			{
				return;
			}

			_loggedMessages.Add(message);

			_logger.Debug(message);
		}

		/// <summary>
		/// Master standards trump all.  Derived palettes are invalid if a system standard
		/// corresponding to their context palette id is expired or missing.  Downloaded palettes
		/// depend on their own expiration property.
		/// </summary>
		/// <param name="palette"></param>
		/// <returns></returns>
		private bool IsPaletteExpired(IPalette palette)
		{
			var paletteExpired = IsExpired(palette.Expiration);

			if (palette.IsMasterStandard)
			{
				if (paletteExpired)
				{
					LogDebugMessage(palette);
				}
				// We only enforce expiration against master standards
				return false;
			}

			if (palette.PaletteOrigin == PaletteOrigins.Downloaded)
			{
				// Downloaded palettes don't have a context
				return paletteExpired;
			}

			var contextPaletteId = GetContextPaletteId(palette);

			if (contextPaletteId == null)
			{
				return false;
			}

			var contextPalette = _paletteListModel.GetSystemPaletteWithId(contextPaletteId);

			// A missing system palette counts as expired for the derived palette.
			if (contextPalette == null)
			{
				// If we can't find a master standard, we assume the derived palette is expired
				return true;
			}

			// Checked recursively against the context palette's own rules; a master standard
			// context is never expired.
			if (IsPaletteExpired(contextPalette))
			{
				// Master standards trump all
				return true;
			}

			// Master standard not expired, so the derived palette is valid
			return false;
		}

		public bool IsSystemClockReversed()
		{
			var appIdPtr = Marshal.StringToHGlobalAnsi(AppId);
			var timeIncreases = IsTimeMonotonicallyIncreasing(appIdPtr);

			// A zero result means the clock has gone backwards since the last check for this
			// AppId.
			return timeIncreases == IntPtr.Zero;
		}
		public void ResetSystemClockWatchFlag()
		{
			var appIdPtr = Marshal.StringToHGlobalAnsi(AppId);
			ResetMonotonicClock(appIdPtr);
		}
		#endregion
	}
}
