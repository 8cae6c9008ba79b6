using System;

namespace WelroLio.Capsure.Core.Config
{
    /// <summary>
    /// The sync options kept per device.
    /// </summary>
    public class DeviceSyncOptionSet : IDeviceSyncOptionSet
    {
        public DeviceSyncOptionSet(DateTime lastSuccessfulSyncDateTime)
        {
            LastSuccessfulSyncDateTime = lastSuccessfulSyncDateTime;
        }

        public DateTime LastSuccessfulSyncDateTime { get; }
    }
}
