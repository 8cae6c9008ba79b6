/*
 * Supplies application-wide settings such as branding, feature switches, links, display defaults
 * and activation options to the rest of the program. Every setting is an AppLevelItem whose key
 * and default are fixed in AppLevelItems. Each AppLevelModel property asks the plugin held by the
 * base class for that item. The plugin, built on AppLevelModelPluginBase, answers from a
 * dictionary of overrides it registered with AddCustomValue, and uses the item's default for any
 * key it never registered. The version number alone is computed here, parsed once from the
 * assembly's full name and then cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Update;
using WelroLio.Core.Utility;
using WelroLio.UI.Controls;
using WelroLio.UI.Dialogs;

namespace WelroLio.Core.Config
{
   /// <summary>
   /// The one place the program reads app-level settings; the plugin held by the base class decides
   /// which values differ from the defaults.
   /// </summary>
   [InjectedSingleton]
   public class AppLevelModel : BaseAppLevelModel<IAppLevelModelPlugin>, IAppLevelModel
   {
      #region AppLevelItems To Be Implemented By Plugin

      /// <summary>
      /// Catalog of every configurable item, each with the string key a plugin registers under and
      /// the value used when it registers nothing. Each key equals its field name. AddCustomValue
      /// uses Dictionary.Add, so one plugin can register a key only once.
      /// </summary>
      public static class AppLevelItems
      {
         /// <summary>
         /// Used for both gamut thresholds below, so a plugin that overrides neither gets 4 for
         /// each.
         /// </summary>
         private const double DefaultDeltaEThresholdNormalUser = 4;

         /// <summary>
         /// Icon and logo default to null, so AppIcon and AppLogo return null unless the plugin
         /// registers an image.
         /// </summary>
         public static readonly AppLevelItem<BitmapFrame> AppIcon = new AppLevelItem<BitmapFrame>("AppIcon", null, false);
         public static readonly AppLevelItem<ImageSource> AppLogo = new AppLevelItem<ImageSource>("AppLogo", null, false);
         /// <summary>
         /// The company name, legal name, link and web address defaults below are fixed strings
         /// that a plugin replaces by registering the same key.
         /// </summary>
         public static readonly AppLevelItem<string> CompanyName = new AppLevelItem<string>("CompanyName", "X-Rite", true);
         public static readonly AppLevelItem<string> CompanyLegalName = new AppLevelItem<string>("CompanyLegalName", "X-Rite Incorporated", true);
         public static readonly AppLevelItem<string> CompanyUrl = new AppLevelItem<string>("CompanyUrl", "http://www.alralio.com", true);
         public static readonly AppLevelItem<string> AppLevelUrlAbbreviation = new AppLevelItem<string>("AppLevelUrlAbbreviation", null, false);
         public static readonly AppLevelItem<string> HelpDocumentRelativePathFormat = new AppLevelItem<string>("HelpDocumentRelativePathFormat", null, false);
         public static readonly AppLevelItem<string> EulaDocumentRelativePathFormat = new AppLevelItem<string>("EulaDocumentRelativePathFormat", null, false);
         public static readonly AppLevelItem<bool> IsEasyExportAllowed = new AppLevelItem<bool>("IsEasyExportAllowed", true, true);
         public static readonly AppLevelItem<bool> AreWorkflowsAllowed = new AppLevelItem<bool>("AreWorkflowsAllowed", true, true);
         public static readonly AppLevelItem<bool> ArePreferencesAllowed = new AppLevelItem<bool>("ArePreferencesAllowed", true, true);
         public static readonly AppLevelItem<bool> AreCustomZenviraLiveServersAllowed = new AppLevelItem<bool>("AreCustomZenviraLiveServersAllowed", true, true);
         public static readonly AppLevelItem<bool> IsZenviraLiveLoginAllowed = new AppLevelItem<bool>("IsZenviraLiveLoginAllowed", true, true);
         public static readonly AppLevelItem<bool> AreAllZenviraLiveStandardsAllowed = new AppLevelItem<bool>("AreAllZenviraLiveStandardsAllowed", true, true);
         public static readonly AppLevelItem<bool> IsDeltaECustomizationAllowed = new AppLevelItem<bool>("IsDeltaECustomizationAllowed", true, true);
         /// <summary>
         /// Without an override, colour differences are computed with the LabCH variant.
         /// </summary>
         public static readonly AppLevelItem<DeltaECalculations> DefaultDeltaECalculation = new AppLevelItem<DeltaECalculations>("DefaultDeltaECalculation", DeltaECalculations.LabCH, true);
         public static readonly AppLevelItem<double> DefaultDeltaEDisplayGamutThreshold = new AppLevelItem<double>("DefaultDeltaEDisplayGamutThreshold", DefaultDeltaEThresholdNormalUser, true);
         public static readonly AppLevelItem<double> DefaultDeltaEBridgeGamutThreshold = new AppLevelItem<double>("DefaultDeltaEBridgeGamutThreshold", DefaultDeltaEThresholdNormalUser, true);
         public static readonly AppLevelItem<bool> IsDefaultIlluminantStore = new AppLevelItem<bool>("IsDefaultIlluminantStore", false, true);
         /// <summary>
         /// NotSet is the result unless the plugin gives an activation mode; the same holds for
         /// UpdateCheckMode further down.
         /// </summary>
         public static readonly AppLevelItem<ActivationModes> ActivationMode = new AppLevelItem<ActivationModes>("ActivationMode", ActivationModes.NotSet, false);
         public static readonly AppLevelItem<string> ActivationProductName = new AppLevelItem<string>("ActivationProductName", null, false);
         public static readonly AppLevelItem<string> PcmUrl = new AppLevelItem<string>("PcmUrl", "http://www.zenvira.com/colormanager", true);
         public static readonly AppLevelItem<string> ZenviraLiveUrl = new AppLevelItem<string>("ZenviraLiveUrl", "http://www.zenvira.com/pages/zenvira.aspx?pg=20984", true);
         public static readonly AppLevelItem<string> MyZenviraUrl = new AppLevelItem<string>("MyZenviraUrl", "http://www.zenvira.com/pages/MYP_myZenvira/myzenvira.aspx", true);
         public static readonly AppLevelItem<string> MyZenviraITunesUrl = new AppLevelItem<string>("MyZenviraITunesUrl", "http://www.itunes.com/apps/myZENVIRA", true);
         public static readonly AppLevelItem<string> MyZenviraPlayUrl = new AppLevelItem<string>("MyZenviraPlayUrl", "http://play.google.com/store/apps/details?id=com.alralio.myzenvira", true);
         public static readonly AppLevelItem<UpdateCheckModes> UpdateCheckMode = new AppLevelItem<UpdateCheckModes>("UpdateCheckMode", UpdateCheckModes.NotSet, false);
         public static readonly AppLevelItem<bool> IsRegistrationAllowed = new AppLevelItem<bool>("IsRegistrationAllowed", true, true);
         public static readonly AppLevelItem<bool> ShouldShowZenviraInfo = new AppLevelItem<bool>("ShouldShowZenviraInfo", true, true);
         /// <summary>
         /// The activation limit defaults to a single computer. The computer count on the next line
         /// defaults to 2 and is a separate item, so overriding one leaves the other at its
         /// default.
         /// </summary>
         public static readonly AppLevelItem<ActivationLimits> AllowedActivationLimit = new AppLevelItem<ActivationLimits>("AllowedActivationLimit", ActivationLimits.SingleComputer, true);
         public static readonly AppLevelItem<int> NumberOfComputersAllowedForLimitedActivation = new AppLevelItem<int>("NumberOfComputersAllowedForLimitedActivation", 2, true);
         public static readonly AppLevelItem<bool> IsShowingColorCategoryAllowed = new AppLevelItem<bool>("IsShowingColorCategoryAllowed", true, true);
         public static readonly AppLevelItem<bool> IsPrinterProfileAllowed = new AppLevelItem<bool>("IsPrinterProfileAllowed", true, true);
         public static readonly AppLevelItem<bool> IsDisplayProfileAllowed = new AppLevelItem<bool>("IsDisplayProfileAllowed", true, true);
         public static readonly AppLevelItem<bool> IsZenviraCrossBridgingAllowed = new AppLevelItem<bool>("IsZenviraCrossBridgingAllowed", true, true);
         public static readonly AppLevelItem<bool> IsBridgingToProfilesAllowed = new AppLevelItem<bool>("IsBridgingToProfilesAllowed", true, true);
         public static readonly AppLevelItem<bool> IsAutoBridgeToRequired = new AppLevelItem<bool>("IsAutoBridgeToRequired", false, true);
         public static readonly AppLevelItem<bool> ShouldShowBridgePalettes = new AppLevelItem<bool>("ShouldShowBridgePalettes", true, true);
         public static readonly AppLevelItem<bool> IsWelcomeScreenAllowed = new AppLevelItem<bool>("IsWelcomeScreenAllowed", true, true);
         public static readonly AppLevelItem<bool> IsPortalLinkAllowed = new AppLevelItem<bool>("IsPortalLinkAllowed", true, true);
         public static readonly AppLevelItem<bool> IsEditColorAllowed = new AppLevelItem<bool>("IsEditColorAllowed", true, true);
         public static readonly AppLevelItem<bool> IsNewPaletteDialogShownDefault = new AppLevelItem<bool>("IsNewPaletteDialogShownDefault", false, true);
         public static readonly AppLevelItem<bool> IsAppStartedWithDefaultImages = new AppLevelItem<bool>("IsAppStartedWithDefaultImages", false, true);
         public static readonly AppLevelItem<HelpLinkSetTypes> HelpLinkSetType = new AppLevelItem<HelpLinkSetTypes>("HelpLinkSetType", HelpLinkSetTypes.Create, true);
         public static readonly AppLevelItem<ColorPainterStyles> ColorDisplayStyle = new AppLevelItem<ColorPainterStyles>("ColorDisplayStyle", ColorPainterStyles.Standard, true);
         /// <summary>
         /// Tree node names, headers and instruction text default to these English strings and are
         /// returned as-is unless a plugin supplies its own.
         /// </summary>
         public static readonly AppLevelItem<string> UserPalettesRootNodeName = new AppLevelItem<string>("UserPalettesRootNodeName", "User Palettes", true);
         public static readonly AppLevelItem<string> SystemPalettesRootNodeName = new AppLevelItem<string>("SystemPalettesRootNodeName", "System Palettes", true);
         public static readonly AppLevelItem<string> SystemPalettesHeader = new AppLevelItem<string>("SystemPalettesHeader", "System Palettes", true);
         public static readonly AppLevelItem<string> SystemPaletteSetsHeader = new AppLevelItem<string>("SystemPaletteSetsHeader", "System Palette Sets", true);
         public static readonly AppLevelItem<string> AllSystemPalettesGroupName = new AppLevelItem<string>("AllSystemPalettesGroupName", "All System Palettes", true);
         public static readonly AppLevelItem<string> DefaultImagesNodeName = new AppLevelItem<string>("DefaultImagesNodeName", "Default Images", true);
         public static readonly AppLevelItem<string> ColorDragInstructions = new AppLevelItem<string>("ColorDragInstructions", "Drag a colour from the image onto a palette.", true);
      }

      #endregion

      /// <summary>
      /// Logs product title, version, OS version and .NET runtime version once at construction.
      /// Title reads the plugin, so the plugin must already be available when this body runs; C#
      /// runs the base constructor first.
      /// </summary>
      public AppLevelModel(IAppPluginLoader appPluginLoader, ILogger logger) : base(appPluginLoader)
      {
         logger.InfoFormat("User is running [{0}] on [{1}]. .NET Runtime: {2}.", ShortProductNameAndVersion, Environment.OSVersion.VersionString, RuntimeEnvironment.GetSystemVersion());
      }

      #region IAppLevelModel
      
      /// <summary>
      /// Each setting property calls the plugin again on every read, and nothing in this class
      /// caches the result. A value missing from the plugin comes back as the AppLevelItems
      /// default.
      /// </summary>
      public BitmapFrame AppIcon => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.AppIcon);
      public ImageSource AppLogo => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.AppLogo);
      public string CompanyName => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.CompanyName);
      public string CompanyLegalName => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.CompanyLegalName);
      public string CompanyUrl => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.CompanyUrl);

      /// <summary>
      /// Title and SuiteTitle come straight from abstract plugin members rather than from
      /// AppLevelItems, so there is no fallback default for them.
      /// </summary>
      public string Title => _appLevelModelPlugin.Title;
      public string SuiteTitle => _appLevelModelPlugin.SuiteTitle;
      public string ShortProductNameAndVersion => Title + " " + VersionNumber;
      /// <summary>
      /// Lazy cache for VersionNumber. It stays null if the assembly name has no Version part, and
      /// in that case the parse is repeated on each read.
      /// </summary>
      private string _versionNumber;
      public string VersionNumber
      {
         get
         {
            if (_versionNumber == null)
            {
               // GetEntryAssembly can return null, for instance when the code is hosted by an
               // unmanaged process. The assembly containing this code is then used instead.
               var assemblyName = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).FullName;
               var parts = assemblyName.Split(',');
               var separators = new[] { '=' };
               foreach (var part in parts)
               {
                  var subParts = part.Split(separators);
                  // Contains is used instead of an equality test because each part after the first
                  // keeps its leading space. The length check skips the simple name, which has no
                  // '='.
                  if (subParts.Length > 1 && subParts[0].Contains("Version"))
                  {
                     _versionNumber = subParts[1];
                     break;
                  }
               }
            }
            return _versionNumber;
         }
      }

      public string AppLevelUrlAbbreviation => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.AppLevelUrlAbbreviation);
      public string HelpDocumentRelativePathFormat => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.HelpDocumentRelativePathFormat);
      public string EulaDocumentRelativePathFormat => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.EulaDocumentRelativePathFormat);

      public bool IsEasyExportAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsEasyExportAllowed);
      public bool AreWorkflowsAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.AreWorkflowsAllowed);
      public bool ArePreferencesAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.ArePreferencesAllowed);
      public bool AreCustomZenviraLiveServersAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.AreCustomZenviraLiveServersAllowed);
      public bool IsZenviraLiveLoginAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsZenviraLiveLoginAllowed);
      public bool AreAllZenviraLiveStandardsAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.AreAllZenviraLiveStandardsAllowed);
      public bool IsDeltaECustomizationAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsDeltaECustomizationAllowed);
      public DeltaECalculations DefaultDeltaECalculation => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.DefaultDeltaECalculation);
      public double DefaultDeltaEDisplayGamutThreshold => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.DefaultDeltaEDisplayGamutThreshold);
      public double DefaultDeltaEBridgeGamutThreshold => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.DefaultDeltaEBridgeGamutThreshold);
      public bool IsDefaultIlluminantStore => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsDefaultIlluminantStore);
      
      public string ActivationProductName => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.ActivationProductName);
      public ActivationModes ActivationMode => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.ActivationMode);
      public string PcmUrl => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.PcmUrl);
      public string ZenviraLiveUrl => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.ZenviraLiveUrl);
      public string MyZenviraUrl => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.MyZenviraUrl);
      public string MyZenviraITunesUrl => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.MyZenviraITunesUrl);
      public string MyZenviraPlayUrl => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.MyZenviraPlayUrl);
      public UpdateCheckModes UpdateCheckMode => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.UpdateCheckMode);
      public bool IsRegistrationAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsRegistrationAllowed);
      public bool ShouldShowZenviraInfo => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.ShouldShowZenviraInfo);
      public ActivationLimits AllowedActivationLimit => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.AllowedActivationLimit);
      public int NumberOfComputersAllowedForLimitedActivation => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.NumberOfComputersAllowedForLimitedActivation);
      public bool IsShowingColorCategoryAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsShowingColorCategoryAllowed);
      public bool IsPrinterProfileAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsPrinterProfileAllowed);
      public bool IsDisplayProfileAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsDisplayProfileAllowed);
      public bool IsZenviraCrossBridgingAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsZenviraCrossBridgingAllowed);
      public bool IsBridgingToProfilesAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsBridgingToProfilesAllowed);
      public bool IsAutoBridgeToRequired => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsAutoBridgeToRequired);
      public bool ShouldShowBridgePalettes => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.ShouldShowBridgePalettes);
      public bool IsWelcomeScreenAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsWelcomeScreenAllowed);
      public bool IsPortalLinkAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsPortalLinkAllowed);
      public bool IsEditColorAllowed => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsEditColorAllowed);
      public bool IsNewPaletteDialogShownDefault => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsNewPaletteDialogShownDefault);
      public bool IsAppStartedWithDefaultImages => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.IsAppStartedWithDefaultImages);
      public HelpLinkSetTypes HelpLinkSetType => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.HelpLinkSetType);
      public ColorPainterStyles ColorDisplayStyle => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.ColorDisplayStyle);
      public string UserPalettesRootNodeName => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.UserPalettesRootNodeName);
      public string SystemPalettesRootNodeName => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.SystemPalettesRootNodeName);
      public string SystemPalettesHeader => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.SystemPalettesHeader);
      public string SystemPaletteSetsHeader => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.SystemPaletteSetsHeader);
      public string AllSystemPalettesGroupName => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.AllSystemPalettesGroupName);
      public string DefaultImagesNodeName => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.DefaultImagesNodeName);
      public string ColorDragInstructions => _appLevelModelPlugin.GetValueOrDefault(AppLevelItems.ColorDragInstructions);
      /// <summary>
      /// Shares the URL abbreviation item, so it is null unless the plugin registers
      /// AppLevelUrlAbbreviation.
      /// </summary>
      public string LicensingBaseFileName => AppLevelUrlAbbreviation;

      #endregion
   }

   /// <summary>
   /// Base for app-level plugins. A subclass supplies Title and SuiteTitle and registers overrides
   /// with AddCustomValue; lookups then return an override when one exists and the item's default
   /// when it does not.
   /// </summary>
   public abstract class AppLevelModelPluginBase : IAppLevelModelPlugin
   {
      private IDictionary<string, object> _customValues;
      /// <summary>
      /// The dictionary is created on first use, so a plugin that registers no overrides still
      /// answers every lookup with the defaults.
      /// </summary>
      private IDictionary<string, object> CustomValues => _customValues ?? (_customValues = new Dictionary<string, object>());
      
      public abstract string Title { get; }
      public abstract string SuiteTitle { get; }

      /// <summary>
      /// Stores the value under the item's key. The generic parameter makes the stored value match
      /// the item's type, which lets later (T) casts succeed. Dictionary.Add throws
      /// ArgumentException if the same key is added twice.
      /// </summary>
      protected void AddCustomValue<T>(AppLevelItem<T> appLevelItem, T value)
      {
         CustomValues.Add(appLevelItem.Key, value);
      }

      /// <summary>
      /// Looks up by raw key without an AppLevelItem. It returns false with default(T), not the
      /// item's default, when the key is absent. The (T) cast throws InvalidCastException if T
      /// differs from the type stored under that key.
      /// </summary>
      public bool TryGetValue<T>(string key, out T value)
      {
         object retVal;
         var isValueAvailable = CustomValues.TryGetValue(key, out retVal);
         if (isValueAvailable)
         {
            value = (T)retVal;
            return true;
         }
         value = default(T);
         return false;
      }

      /// <summary>
      /// Returns the registered override or else the item's default. For example, if
      /// NumberOfComputersAllowedForLimitedActivation was never added, the result is 2.
      /// </summary>
      public T GetValueOrDefault<T>(AppLevelItem<T> appLevelItem)
      {
         object retVal;
         var isValueAvailable = CustomValues.TryGetValue(appLevelItem.Key, out retVal);
         
         return isValueAvailable ? (T)retVal : appLevelItem.DefaultValue;
      }
   }
}
