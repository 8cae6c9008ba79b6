/*
 * Sets a palette's type according to whether it came from a digital bridge.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
	[InjectedSingleton]
	public class BridgePaletteTypeLogic : IBridgePaletteTypeLogic
	{
		public void SetPaletteNameAndType(IPalette palette, bool isDigitalBridge, PaletteOrigins defaultPaletteOrigin, PaletteTypes defaultPaletteType)
		{
			// A digital bridge gives GeneratedBridge, unless the defaults are UserCreated origin
			// with User type, which keeps User. Without a digital bridge, the default type is
			// used.
			if (isDigitalBridge && defaultPaletteOrigin == PaletteOrigins.UserCreated && defaultPaletteType == PaletteTypes.User)
				palette.PaletteType = defaultPaletteType;
			else if (isDigitalBridge)
				palette.PaletteType = PaletteTypes.GeneratedBridge;
			else
				palette.PaletteType = defaultPaletteType;
		}
	}
}
