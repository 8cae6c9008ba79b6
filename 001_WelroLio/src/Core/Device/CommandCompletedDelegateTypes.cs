/*
 * Says which callback shape a completed device command uses: a plain action, or one that takes a
 * response.
 */
using System;
using XRite.DeviceServices;

namespace WelroLio.Core.Device
{
    public enum CommandCompletedDelegateTypes
    {
        NotSet = 0,
        Action = 1,
        ActionWithResponse = 2
    }
}
