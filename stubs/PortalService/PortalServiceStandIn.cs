// Stand-in for the portal web service (SOAP RPC/encoded, contract PortalWS.BackendBackendPort) the program calls at
// IOptionsModel.PortalAddress. It keeps the palettes uploaded with the account it is configured with, answers the
// semantic search from the palettes it holds, and the update check from the releases it holds.
// It listens on this machine only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace PortalServiceStandIn
{
    public class PortalServiceStandIn : IDisposable
    {
        private const string ServiceNamespace = "urn:ActionWebService";

        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly string _email;
        private readonly string _password;
        private readonly List<string> _palettes = new List<string>();
        private readonly Dictionary<string, Version> _releases = new Dictionary<string, Version>();

        /// <summary>Listens on 127.0.0.1 at the given port (0: a free one), accepting uploads from the one account given.</summary>
        public PortalServiceStandIn(string email, string password, int port = 0)
        {
            _email = email;
            _password = password;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Address = new Uri("http://127.0.0.1:" + port + "/backend/api");
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public Uri Address { get; }

        /// <summary>Publishes a release of an application (its level abbreviation) for the update check.</summary>
        public void AddRelease(string type, string version)
        {
            lock (_releases)
            {
                _releases[type] = new Version(version);
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string request;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    request = reader.ReadToEnd();
                }
                Answer(context.Response, Respond(request));
            }
        }

        private string Respond(string request)
        {
            XElement operation;
            try
            {
                operation = XDocument.Parse(request).Root.Elements().First(e => e.Name.LocalName == "Body").Elements().First();
            }
            catch (Exception)
            {
                return Fault("The request is not a SOAP message.");
            }
            Func<string, string> arg = name => (string)operation.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            // The answer's part takes the namespace the request's parts came in (unqualified, or the service's).
            var qualified = operation.Elements().Any(e => e.Name.NamespaceName == ServiceNamespace);
            switch (operation.Name.LocalName)
            {
                case "UploadPalette":
                    return Result("UploadPalette", qualified, "xsd:int", Upload(arg("cxf_data"), arg("email"), arg("password")).ToString());
                case "CheckUpdates":
                    return Result("CheckUpdates", qualified, "xsd:boolean", IsNewer(arg("type"), arg("version")) ? "true" : "false");
                case "SemanticSearch":
                    return Result("SemanticSearch", qualified, "xsd:string", SecurityElement.Escape(Search(arg("search_word"))));
                default:
                    return Fault("Unknown operation " + operation.Name.LocalName + ".");
            }
        }

        /// <summary>1: stored; -1: not the configured account; -2: the CxF is not well-formed XML.</summary>
        private int Upload(string cxf, string email, string password)
        {
            if (email != _email || password != _password)
            {
                return -1;
            }
            try
            {
                XDocument.Parse(cxf ?? "");
            }
            catch (XmlException)
            {
                return -2;
            }
            lock (_palettes)
            {
                _palettes.Add(cxf);
            }
            return 1;
        }

        private bool IsNewer(string type, string version)
        {
            Version latest, current;
            lock (_releases)
            {
                if (type == null || !_releases.TryGetValue(type, out latest))
                {
                    return false;
                }
            }
            return !Version.TryParse(version, out current) || latest > current;
        }

        /// <summary>The uploaded CxF documents holding every word searched for, in a SearchResults element.</summary>
        private string Search(string words)
        {
            var terms = (words ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> found;
            lock (_palettes)
            {
                found = _palettes.Where(p => terms.Length > 0 && terms.All(t => p.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
            }
            return new XElement("SearchResults", found.Select(p => XElement.Parse(XDocument.Parse(p).Root.ToString()))).ToString(SaveOptions.DisableFormatting);
        }

        private static string Result(string operation, bool qualified, string type, string value)
        {
            var part = qualified ? "q1:return" : "return";
            return Envelope("<q1:" + operation + "Response xmlns:q1=\"" + ServiceNamespace + "\"><" + part + " xsi:type=\"" + type + "\">" +
                value + "</" + part + "></q1:" + operation + "Response>");
        }

        private static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
                "xmlns:soapenc=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body soap:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">" +
                body + "</soap:Body></soap:Envelope>";
        }

        private static string Fault(string message)
        {
            return Envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>" + message + "</faultstring></soap:Fault>");
        }

        private static void Answer(HttpListenerResponse response, string envelope)
        {
            var body = Encoding.UTF8.GetBytes(envelope);
            response.StatusCode = envelope.Contains("<soap:Fault>") ? 500 : 200;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>
        /// Runs the stand-in for the program: account e-mail and password, then the port (the options' PortalAddress
        /// names it), then releases as type=version.
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("PortalServiceStandIn EMAIL PASSWORD [PORT] [TYPE=VERSION ...]");
                return;
            }
            using (var service = new PortalServiceStandIn(args[0], args[1], args.Length > 2 ? int.Parse(args[2]) : 8733))
            {
                foreach (var release in args.Skip(3).Select(a => a.Split('=')).Where(a => a.Length == 2))
                {
                    service.AddRelease(release[0], release[1]);
                }
                Console.WriteLine("Portal service stand-in at " + service.Address + " (Enter ends it).");
                Console.ReadLine();
            }
        }
    }
}
