/*
 * Holds portal login data, keeping the password only as Base64 of its ASCII bytes. HasData
 * separates filled credentials from the Empty placeholder.
 */
using System;
using System.Text;

namespace WelroLio.Core.Web {
    [Serializable]
    public class PortalCredentials {
        
        public PortalCredentials(string username, string password) {
            Username = username;
            EncodedPassword = Encode(password);
            HasData = true;
        }
        public PortalCredentials() {}

        public bool HasData { get; set; }
        public string Username { get; set; }
        public string EncodedPassword { get; set; }

        private static string Encode(string str) {
            var bytes = Encoding.ASCII.GetBytes(str);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Reverses Encode, going from Base64 text to bytes to an ASCII string; input that is not
        /// valid Base64 throws FormatException.
        /// </summary>
        public string Decode(string str) {
            var bytes = Convert.FromBase64String(str);
            return Encoding.ASCII.GetString(bytes);
        }

        public static PortalCredentials Empty
        {
            // Builds a new instance on every read, with no username or password set.
            get { return new PortalCredentials{HasData = false}; }
        }
    }
}
