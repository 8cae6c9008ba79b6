/*
 * Declares parsing a named DeviceSettingsSet either from a file path or from text content already
 * read.
 */
namespace WelroLio.Capsure.Core.Sync
{
    public interface IDeviceSettingsReader
    {
        DeviceSettingsSet ReadFromFile( string settingsName, string filePath );
        DeviceSettingsSet ReadFromString( string settingsName, string fileContent );
    }
}
