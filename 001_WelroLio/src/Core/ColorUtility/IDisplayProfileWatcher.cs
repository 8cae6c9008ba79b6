/*
 * Watches display profiles and raises an event that carries the index of the display whose profile
 * changed.
 */
using System;

namespace WelroLio.Core.ColorUtility
{
    public interface IDisplayProfileWatcher
    {
        event Action<int> DisplayProfileAtIndexChanged;

        void StartWatchingDisplayProfiles();
    }
}
