/*
 * Posts form fields to a URL as application/x-www-form-urlencoded data and parses the reply as an
 * XML document. Url and FormFields must be set before CallWebService runs, which encodes the
 * fields, writes them as UTF-8 and reads the whole response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace WelroLio.Core.Web
{
    public class HttpPost
    {
        public string Url { get; set; }
        public IDictionary<string, object> FormFields { get; set; }

        /// <summary>
        /// A timeoutMs of 0 or less keeps the request defaults. HTTP error statuses surface as
        /// WebException from GetResponse, and a reply that is not well-formed XML throws from
        /// XDocument.Parse.
        /// </summary>
        public XDocument CallWebService(int timeoutMs = 0)
        {
            var uri = new Uri(Url);
            var webRequest = (HttpWebRequest)WebRequest.Create(uri);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/x-www-form-urlencoded";
            var formFields = EncodeFormFields();
            webRequest.ContentLength = formFields.Length;
            if ( timeoutMs > 0 )
            {
                webRequest.Timeout = timeoutMs;
                webRequest.ReadWriteTimeout = timeoutMs;
            }

            using (Stream stream = webRequest.GetRequestStream())
            {
                var encoding = new UTF8Encoding();
                var formData = encoding.GetBytes(formFields);
                stream.Write(formData, 0, formData.Length);
            }

            string responseText;
            using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
            {
                using (var responseStream = webResponse.GetResponseStream())
                {
                    using (var reader = new StreamReader(responseStream, Encoding.UTF8))
                    {
                        responseText = reader.ReadToEnd();
                    }
                }
            }
            return XDocument.Parse(responseText);
        }

        /// <summary>
        /// Joins name=value pairs with '&amp;' in the dictionary's order. Names are written
        /// unencoded, values are URL-encoded, and a null value becomes an empty string. Example:
        /// {a: "x y", b: null} gives a=x+y&amp;b=''.
        /// </summary>
        public string EncodeFormFields()
        {
            var sb = new StringBuilder();

            foreach ( var keyValuePair in FormFields)
            {
                var value = keyValuePair.Value == null ? string.Empty : keyValuePair.Value.ToString();
                EncodeAndAddItem(ref sb, keyValuePair.Key, value);
            }

            return sb.ToString();
        }

        private static void EncodeAndAddItem(ref StringBuilder sb, string fieldName, string fieldValue)
        {
            if (sb.Length != 0)
            {
                sb.Append("&");
            }
            sb.Append(fieldName);
            sb.Append("=");
            // An empty value is sent as two single quotes instead of nothing.
            sb.Append(fieldValue.Length == 0 ? "''" : HttpUtility.UrlEncode(fieldValue));
        }
    }
}
