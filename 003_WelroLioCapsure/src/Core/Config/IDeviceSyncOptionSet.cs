using System;

namespace WelroLio.Capsure.Core.Config
{
    /// <summary>
    /// The sync options saved per device.
    /// </summary>
    public interface IDeviceSyncOptionSet
    {
        DateTime LastSuccessfulSyncDateTime { get; }
    }
}
