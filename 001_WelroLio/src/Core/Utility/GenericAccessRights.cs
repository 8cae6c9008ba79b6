/*
 * Each value is one distinct high bit and matches the Win32 generic access masks, so values can be
 * combined with bitwise OR.
 */
namespace WelroLio.Core.Utility
{
	public enum GenericAccessRights : uint
	{
		GenericRead = 0x80000000,
		GenericWrite = 0x40000000,
		GenericExecute = 0x20000000,
		GenericAll = 0x10000000
	}
}
