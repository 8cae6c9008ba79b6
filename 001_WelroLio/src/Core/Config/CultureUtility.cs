/*
 * Chooses the culture for the application and offers helpers for culture names.
 * SetConfiguredCulture takes the culture from the options, or the current thread culture when none
 * is configured. It applies that culture to the thread and the resource class, then runs an
 * optional caller action and the optional plugin configurator, and finally publishes
 * CultureConfiguredEventPayload. The remaining methods turn cultures into abbreviations, parent
 * chains and base-culture comparisons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using WelroLio.Core.Events;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config
{
   [InjectedSingleton]
   // ReSharper disable once InconsistentNaming
   public class CultureUtility : ICultureUtility
   {
      private readonly IOptionsModel _optionsModel;
      private readonly ILogger _logger;
      private readonly IEventAggregatorWrapper _eventAggregator;
      private readonly IResourceCultureConfigurator _resourceCultureConfigurator;

      public CultureUtility(IOptionsModel optionsModel, ILogger logger, IEventAggregatorWrapper eventAggregator, IAppPluginLoader appPluginLoader)
      {
         _optionsModel = optionsModel;
         _logger = logger;
         _eventAggregator = eventAggregator;
         // The plugin is optional, so this field may be null; SetConfiguredCulture checks for that
         // before use.
         _resourceCultureConfigurator = appPluginLoader.LoadSingleOptionalPluginInstance<IResourceCultureConfigurator>();
      }

      #region ICultureUtility

      /// <summary>
      /// For example, "fr-FR" gives "fr". A Chinese culture whose Windows name is CHS or CHT, such
      /// as "zh-CN", keeps its full name, so Simplified and Traditional stay distinct.
      /// </summary>
      public string GetCultureAbbreviation(CultureInfo cultureInfo)
      {
         var abbreviation = cultureInfo.TwoLetterISOLanguageName;
         // Chinese cultures (CHS and CHT) need their full name to tell Simplified and Traditional apart
         if (abbreviation == "zh")
         {
            if (cultureInfo.ThreeLetterWindowsLanguageName == "CHS" || cultureInfo.ThreeLetterWindowsLanguageName == "CHT") 
            {
               return cultureInfo.Name;
            }
         }
         return abbreviation;
      }

      public int GetCurrentCultureId()
      {
         return Thread.CurrentThread.CurrentUICulture.LCID;
      }

      /// <summary>
      /// Returns null instead of throwing for an unknown or null name, after logging the error.
      /// </summary>
      public CultureInfo GetCulture(string abbreviation)
      {
         CultureInfo result = null;
         try
         {
            result = CultureInfo.GetCultureInfo(abbreviation);
         }
         catch (Exception ex)
         {
            _logger.ErrorFormat("Unable to create culture [{0}]:{1}{2}", abbreviation, Environment.NewLine, ex);
         }
         return result;
      }

      public CultureInfo CurrentThreadCulture => Thread.CurrentThread.CurrentCulture;

      public string CurrentCultureAbbreviation
      {
         get
         {
            var cultureInfo = Thread.CurrentThread.CurrentUICulture;
            var abbreviation = GetCultureAbbreviation(cultureInfo);
            return abbreviation;
         }
      }

      public IList<string> CurrentCultureAbbreviations => GetCultureAbbreviations(Thread.CurrentThread.CurrentUICulture);

      /// <summary>
      /// Walks the Parent chain down to the invariant culture, adding each name and its two-letter
      /// language name without duplicates. For example, "de-CH" adds "de-CH" and "de"; its parent
      /// "de" adds nothing new. The invariant culture itself gives an empty list.
      /// </summary>
      public IList<string> GetCultureAbbreviations(CultureInfo cultureInfo)
      {
         var abbreviations = new List<string>();
         var currentCultureInfo = cultureInfo;
         while (!object.Equals(currentCultureInfo, CultureInfo.InvariantCulture))
         {
            if (!abbreviations.Contains(currentCultureInfo.Name))
            {
               abbreviations.Add(currentCultureInfo.Name);
            }
            if (currentCultureInfo.TwoLetterISOLanguageName != currentCultureInfo.Name && !abbreviations.Contains(currentCultureInfo.TwoLetterISOLanguageName))
            {
               abbreviations.Add(currentCultureInfo.TwoLetterISOLanguageName);
            }
            currentCultureInfo = currentCultureInfo.Parent;
         }
         return abbreviations;
      }

      /// <summary>
      /// The order matters: the thread culture is set first, so the caller action, the plugin
      /// configurator and the event all see the new culture. The return value tells whether the
      /// culture came from the options.
      /// </summary>
      public bool SetConfiguredCulture(Action<CultureInfo> configureAction = null)
      {
         _logger.Info("Setting configured culture");
         var hasConfiguredCulture = _optionsModel.IsUICultureNameSpecified;
         if (hasConfiguredCulture)
         {
            _logger.Info("Found culture specified in config file");
            SetAppCulture(_optionsModel.UICultureName);
         }
         else
         {
            // if no config culture is specified, use windows culture
            SetAppCulture(CurrentThreadCulture);
         }
         if (configureAction != null)
         {
            configureAction(CurrentThreadCulture);
         }

         if (_resourceCultureConfigurator != null)
         {
            _resourceCultureConfigurator.Configure(CurrentThreadCulture);
         }
         _eventAggregator.Publish<CultureConfiguredEventPayload>();

         return hasConfiguredCulture;
      }

      public void SetAppCulture(string cultureName)
      {
         var cultureInfo = GetCulture(cultureName);
         SetAppCulture(cultureInfo);
      }

      /// <summary>
      /// An unknown configured name reaches this method as null, and neutral cultures such as "fr"
      /// are rejected. Both cases throw ApplicationException instead of changing the thread.
      /// </summary>
      public void SetAppCulture(CultureInfo cultureInfo)
      {
         if (cultureInfo == null)
         {
            throw new ApplicationException("Invalid null culture specified.");
         }
         if (cultureInfo.IsNeutralCulture)
         {
            throw new ApplicationException("Neutral cultures cannot be used as the current thread culture.");
         }
         _logger.InfoFormat("Setting culture to [{0}]", cultureInfo.Name);
         Thread.CurrentThread.CurrentCulture = cultureInfo;
         Thread.CurrentThread.CurrentUICulture = cultureInfo;
         // The resource class is updated too, so strings looked up through it follow the new
         // culture.
         SetPropAndStringCulture(cultureInfo);
      }

      private void SetPropAndStringCulture(CultureInfo cultureInfo)
      {
         _logger.InfoFormat("Set current culture and current UI culture to [{0}].", cultureInfo.Name);
         WelroLio.Properties.Resources.Culture = cultureInfo;
         _logger.InfoFormat("Set strings and properties culture to [{0}].", cultureInfo.Name);
      }

      public bool AreBaseCulturesEquivalent(string ci1Name, string ci2Name)
      {
         var cultureInfo1 = GetCulture(ci1Name);
         var cultureInfo2 = GetCulture(ci2Name);
         return AreBaseCulturesEquivalent(cultureInfo1, cultureInfo2);
      }

      /// <summary>
      /// Two cultures count as equivalent when they are equal or share the same culture just below
      /// invariant. For example, "en-US" and "en-GB" both reduce to "en" and give true.
      /// </summary>
      public bool AreBaseCulturesEquivalent(CultureInfo ci1, CultureInfo ci2)
      {
         var isEquivalent = ci1.Equals(ci2);
         if (!isEquivalent)
         {
            var baseCi1 = GetBaseCulture(ci1);
            var baseCi2 = GetBaseCulture(ci2);
            isEquivalent = baseCi1.Equals(baseCi2);
         }
         return isEquivalent;
      }

      /// <summary>
      /// Recurses until the parent is the invariant culture. The invariant culture itself is its
      /// own parent, so it is returned unchanged.
      /// </summary>
      private static CultureInfo GetBaseCulture(CultureInfo cultureInfo)
      {
         if (object.Equals(cultureInfo.Parent, CultureInfo.InvariantCulture))
         {
            return cultureInfo;
         }
         return GetBaseCulture(cultureInfo.Parent);
      }

      #endregion
   }
}
