// Stand-in for the outside CredentialsDialog class (a wrapper of the Windows credentials prompt) that
// CredentialsDialogShower uses: only the members it calls, asking through credui.dll's
// CredUIPromptForCredentials.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace WelroLio.UI.Core
{
    public class CredentialsDialog
    {
        private const int MaxUserNameLength = 513;
        private const int MaxPasswordLength = 256;
        private const int ErrorCancelled = 1223;
        private const int FlagDoNotPersist = 0x2;
        private const int FlagExcludeCertificates = 0x8;
        private const int FlagAlwaysShowUI = 0x80;
        private const int FlagGenericCredentials = 0x40000;

        private readonly string _target;
        private readonly string _caption;
        private readonly string _message;

        public CredentialsDialog(string target, string caption, string message)
        {
            _target = target;
            _caption = caption;
            _message = message;
        }

        public bool AlwaysDisplay { get; set; }
        public bool ExcludeCertificates { get; set; }
        public bool Persist { get; set; }
        public string Name { get; private set; }
        public string Password { get; private set; }

        /// <summary>
        /// Shows the prompt, filled with the given user name: true on OK, false on Cancel.
        /// </summary>
        public bool? Show(string userName)
        {
            var info = new CredUIInfo { hbmBanner = IntPtr.Zero, hwndParent = IntPtr.Zero, pszCaptionText = _caption, pszMessageText = _message };
            info.cbSize = Marshal.SizeOf(info);
            var name = new StringBuilder(userName ?? string.Empty, MaxUserNameLength);
            var password = new StringBuilder(MaxPasswordLength);
            bool save = false;
            int flags = FlagGenericCredentials
                        | (AlwaysDisplay ? FlagAlwaysShowUI : 0)
                        | (ExcludeCertificates ? FlagExcludeCertificates : 0)
                        | (Persist ? 0 : FlagDoNotPersist);
            int result = CredUIPromptForCredentials(ref info, _target, IntPtr.Zero, 0, name, MaxUserNameLength, password, MaxPasswordLength, ref save, flags);
            if (result == ErrorCancelled)
            {
                return false;
            }
            if (result != 0)
            {
                throw new Win32Exception(result);
            }
            Name = name.ToString();
            Password = password.ToString();
            return true;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct CredUIInfo
        {
            public int cbSize;
            public IntPtr hwndParent;
            public string pszMessageText;
            public string pszCaptionText;
            public IntPtr hbmBanner;
        }

        [DllImport("credui.dll", CharSet = CharSet.Unicode)]
        private static extern int CredUIPromptForCredentials(ref CredUIInfo info, string targetName, IntPtr reserved, int authError,
            StringBuilder userName, int maxUserName, StringBuilder password, int maxPassword, ref bool save, int flags);
    }
}
