/*
 * Decides from WPF startup arguments whether this instance may start. It is IDisposable, so its
 * owner must dispose it.
 */
using System;
using System.Windows;

namespace WelroLio.Core.Utility
{
	public interface ISingleInstanceChecker : IDisposable
	{
		bool AllowThisInstanceToStart(StartupEventArgs args);
	}
}
