/*
 * Read-only identity of a device (names, model, serial, ids, license, firmware and bootloader
 * versions), plus its branding set and the HasBranding flag for it.
 */
namespace WelroLio.Core.Device
{
    public interface IDeviceInfo
    {
        string Name { get; }
        string DisplayName { get; }
        string ModelNumber { get; }
        string SerialNumber { get; }
        string License { get; }
        string DeviceId { get; }
        string ChipId { get; }
        string FirmwareVersionDescription { get; }
        string BootloaderVersionDescription { get; }
        IDeviceBrandingSet Branding { get; }
        bool HasBranding { get; }
    }
}
