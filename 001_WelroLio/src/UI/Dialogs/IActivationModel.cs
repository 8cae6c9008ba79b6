/*
 * Change-notifying activation view model: a settable owner window and IsActivating flag, read-only
 * Can* flags, status, license and instruction texts, and Register and BeginActivate calls.
 */
using System.ComponentModel;
using System.Windows;

namespace WelroLio.UI.Dialogs
{
    public interface IActivationViewModel : INotifyPropertyChanged
    {
        Window Owner { get; set; }
        /// <summary>
        /// IsActivating has a setter, as Owner does; the other properties are read-only.
        /// </summary>
        bool IsActivating { get; set; }

        bool CanRegister { get; }
        bool CanEnterSerialNumber { get; }
        bool CanActivate { get; }
        bool CanContinueTrial { get; }

        string DeviceStatus { get; }
        bool IsDeviceStatusVisible { get; }
        string ActivationStatus { get; }
        bool IsActivated { get; }
        bool ShouldShowZenviraRegistrationHint{ get; }
        string ActivationLicenseText { get; }
        string RegistrationText { get; }

        void Register();
        void BeginActivate();

        string ActivationTitle { get; }
        /// <summary>
        /// A parameterised form of ActivationTitle that takes an isForTitleDisplay flag.
        /// </summary>
        string GetActivationTitle(bool isForTitleDisplay);
        bool IsRegistrationAllowed { get; }
        bool IsActivationCommandVisible { get; }
        string SerialNumber { get; }
        string ActivationInstructionText { get; }
        bool IsActivationLocalOnly { get; }
    }
}
