/*
 * Reads and writes the plug-in's registration reminder settings through the shared options model,
 * keeping the last prompt time as invariant round-trip text; nothing persists until Save is
 * called.
 */
using System;
using System.Globalization;
using WelroLio.Core.Config;

namespace WelroLio.Capsure.Core.Config
{
    /// <summary>
    /// The plug-in's own options (the registration reminder), kept in the program's options.
    /// </summary>
    [InjectedSingleton]
    public class SyncAppOptionsModel : ISyncAppOptionsModel
    {
        /// <summary>
        /// Defaults to true, so reminders show until the user turns them off.
        /// </summary>
        private static readonly OptionItem<bool> ShowRegistrationReminders = new OptionItem<bool>("CapsureCanShowRegistrationReminders", true);
        /// <summary>
        /// Stored as text rather than as a DateTime; the property below converts it in both
        /// directions.
        /// </summary>
        private static readonly OptionItem<string> LastRegistrationPrompt = new OptionItem<string>("CapsureLastRegistrationPromptDateTime");

        private readonly IOptionsModel _optionsModel;

        public SyncAppOptionsModel(IOptionsModel optionsModel)
        {
            _optionsModel = optionsModel;
        }

        public bool CanShowRegistrationReminders
        {
            get { return _optionsModel.GetValue(ShowRegistrationReminders); }
            set { _optionsModel.SetValue(ShowRegistrationReminders, value); }
        }

        /// <summary>
        /// DateTime.MinValue until a prompt was shown.
        /// </summary>
        public DateTime LastRegistrationPromptDateTime
        {
            get
            {
                DateTime value;
                // Any text that does not parse, such as an option never set, gives
                // DateTime.MinValue; RoundtripKind keeps the Kind that the "o" format wrote.
                return DateTime.TryParse(_optionsModel.GetValue(LastRegistrationPrompt), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value) ? value : DateTime.MinValue;
            }
            // The "o" format keeps full precision and the Kind, so the getter reads back the same
            // value.
            set { _optionsModel.SetValue(LastRegistrationPrompt, value.ToString("o", CultureInfo.InvariantCulture)); }
        }

        public void Save()
        {
            _optionsModel.Save();
        }
    }
}
