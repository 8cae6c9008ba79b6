/*
 * Declares quit tracking with immediate and Begin-style requests and a quit event. Its suspend and
 * resume calls each take a debug source string.
 */
using System;

namespace WelroLio.Core.Models
{
    public interface IAppQuitRequestTracker
    {
        void RequestQuit();
        void BeginRequestQuit();
        event Action AppQuitRequested;
        void SuspendQuit(string debugSource);
        void ResumeQuit(string debugSource);
        bool WasQuitRequested { get; }
        bool IsQuitPossible { get; }
    }
}
