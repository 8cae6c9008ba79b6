/*
 * Pairs a DeviceModes value with a localized display name, which ToString returns.
 */
using WelroLio.Properties;

namespace WelroLio.Core.Device
{
	public class DeviceModeSelection
	{
		private const string DisplayNameResourceKeyFormat = "DeviceMode_{0}";
		public DeviceModeSelection(DeviceModes deviceMode)
		{
			DeviceMode = deviceMode;
			// A member named Foo gives the key "DeviceMode_Foo"; GetString returns null if no such
			// resource exists.
			var displayNameResourceKey = string.Format(DisplayNameResourceKeyFormat, DeviceMode);
			DisplayName = Resources.ResourceManager.GetString(displayNameResourceKey);
		}

		public string DisplayName
		{
			get;
			private set;
		}

		public DeviceModes DeviceMode
		{
			get;
			private set;
		}

		public override string ToString()
		{
			return DisplayName;
		}
	}
}
