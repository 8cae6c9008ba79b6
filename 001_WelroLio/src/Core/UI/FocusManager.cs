/*
 * Tracks whether the application is active by handling its Activated and Deactivated events, and
 * raises FocusChanged with the new state each time. A design-time mock always reports focus.
 */
using System;
using System.Windows;

using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using StructureMap;

namespace WelroLio.Core.UI
{
    [InjectedSingleton]
    public class FocusManager : IFocusManager
    {
        private bool _focused;

        public event Action<bool> FocusChanged;

        /// <summary>
        /// The container builds the instance through this parameterless constructor, which binds to
        /// the current Application.
        /// </summary>
        [DefaultConstructor]
        public FocusManager() : this(Application.Current)
        {
        }

        public FocusManager(Application app)
        {
            // With no Application, no handlers are attached, so IsFocused stays false and
            // FocusChanged never fires.
            if (null == app)
                return;
            app.Deactivated += Current_Deactivated;
            app.Activated += Current_Activated;
        }

        void Current_Activated(object sender, EventArgs e)
        {
            _focused = true;
            DelegateHelper.Invoke(FocusChanged, IsFocused);
        }

        void Current_Deactivated(object sender, EventArgs e)
        {
            _focused = false;
            DelegateHelper.Invoke(FocusChanged, IsFocused);
        }

        public bool IsFocused
        {
            get { return _focused; }
        }
    }

    public class FocusManagerDesignMock : IFocusManager
    {
        public event Action<bool> FocusChanged = focused =>
                                                     {
                                                     };

        public bool IsFocused
        {
            get { return true; }
        }
    }
}
