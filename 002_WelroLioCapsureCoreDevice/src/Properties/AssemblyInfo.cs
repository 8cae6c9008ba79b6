using WelroLio.Core.Config;

// The device plug-in loader loads this assembly for the device whose SDK name this is.
[assembly: PluginDeviceName("Capsure")]
