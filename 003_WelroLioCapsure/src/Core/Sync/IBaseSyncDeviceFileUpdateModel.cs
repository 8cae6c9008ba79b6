namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// Base of the models that update files on the device.
    /// </summary>
    public interface IBaseSyncDeviceFileUpdateModel
    {
    }
}
