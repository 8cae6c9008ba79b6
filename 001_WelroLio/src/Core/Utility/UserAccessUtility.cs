/*
 * Works out what the current user may do with a path by performing the access itself. An
 * access-denied or security exception counts as needing elevation. It also reports membership in
 * the administrators role and gives the system shield icon as a WPF bitmap.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security;
using System.Security.Principal;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
	/// <summary>
	/// Tells whether the current user can reach a file or folder without elevation, by trying the
	/// access itself: a probe file written into a folder, a file opened for writing or reading, a
	/// folder listed.
	/// </summary>
	[InjectedSingleton]
	public class UserAccessUtility : IUserAccessUtility
	{
		public bool IsUserAdmin
		{
			get { return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); }
		}

		public BitmapSource ShieldIcon
		{
			get
			{
				return Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Shield.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			}
		}

		public bool RequiresElevation(string filePath, GenericAccessRights genericAccess)
		{
			try
			{
				var isDirectory = Directory.Exists(filePath);
				// Write or All is checked before read. CreateNew with a random name keeps the
				// probe from overwriting an existing file, and DeleteOnClose removes the probe
				// once the stream closes.
				if ((genericAccess & (GenericAccessRights.GenericWrite | GenericAccessRights.GenericAll)) != 0)
				{
					if (isDirectory)
					{
						var probePath = Path.Combine(filePath, Path.GetRandomFileName());
						using (new FileStream(probePath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose))
						{
						}
					}
					else if (File.Exists(filePath))
					{
						using (new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
						{
						}
					}
				}
				if ((genericAccess & (GenericAccessRights.GenericRead | GenericAccessRights.GenericAll)) != 0)
				{
					if (isDirectory)
					{
						Directory.GetFileSystemEntries(filePath);
					}
					else if (File.Exists(filePath))
					{
						using (new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
						{
						}
					}
				}
				// A path that does not exist is never opened, so it reports no elevation; other IO
				// exceptions are not caught and propagate.
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return true;
			}
			catch (SecurityException)
			{
				return true;
			}
		}
	}
}
