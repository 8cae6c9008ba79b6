/*
 * Declares the device commands used around a sync: lock and unlock the screen, set the sync image,
 * set the clock, reboot, and send a command by name. Every Begin or Send method returns a bool as
 * well as taking a callback.
 */
using System;
using XRite.DeviceServices;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncDeviceCommandSender
    {
        bool BeginLockScreenForDeviceSync( string deviceId, Action endAction );
        bool BeginSetSyncImage( string deviceId, Action endAction );
        bool BeginSendSetClockCommand( string deviceId, DateTime value, Action endAction );
        bool BeginUnlockScreenForDeviceSync( string deviceId, Action endAction );
        bool BeginRebootDevice( string deviceId, Action endAction );

        bool IsProcessingDeviceReboot { get; }
        /// <summary>
        /// Unlike the other commands, this callback receives the device's response wrapper.
        /// </summary>
        bool SendCommandNamed( string deviceId, string commandName, Action<IXRDeviceCommandResponseWrapper> endAction );
    }
}
