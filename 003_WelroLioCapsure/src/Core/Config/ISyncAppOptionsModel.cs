using System;

namespace WelroLio.Capsure.Core.Config
{
    /// <summary>
    /// The plug-in's app-wide options (registration reminder).
    /// </summary>
    public interface ISyncAppOptionsModel
    {
        bool CanShowRegistrationReminders { get; set; }
        DateTime LastRegistrationPromptDateTime { get; set; }
        void Save();
    }
}
