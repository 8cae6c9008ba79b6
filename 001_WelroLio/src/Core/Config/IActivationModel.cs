using System;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for object that models basic activation and activation info.
    /// </summary>
    public interface IActivationModel
    {
        /// <summary>
        /// Event raised when app activation code has been returned from model.
        /// </summary>
        event Action<ActivationResults> ActivationCompleted;

        /// <summary>
        /// Event raised after completion of app de-activation.
        /// </summary>
        event Action<bool> DeactivationCompleted;

        /// <summary>
        /// Flag indicating whether active registration was obtained using a license file
        /// (as opposed to having obtained it via server communication).
        /// </summary>
        bool IsActivatedByLicenseFile { get; }

        /// <summary>
        /// Begin activation, based on the supplied activation mode. If activation succeeds,
        /// <see cref="ActivationCompleted"/> event will be raised.
        /// </summary>
        void BeginActivate(string serialNumber = null);

        /// <summary>
        /// Starts deactivation; DeactivationCompleted reports success as a bool.
        /// </summary>
        void BeginDeactivate();
    }
}
