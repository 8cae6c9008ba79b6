/*
 * Flags saying what a launch asks for. Values combine, so ShowMainWindow with CheckForDownloads is
 * 0x03.
 */
using System;

namespace WelroLio.Core.Config
{
    [Flags]
    public enum LaunchActions
    {
        None = 0x00,
        ShowMainWindow = 0x01,
        CheckForDownloads = 0x02,
    }
}
