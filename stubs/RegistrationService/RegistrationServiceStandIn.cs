// Stand-in for the registration web service (SOAP, contract RegistrationWS.RegistrationWebServiceSoap) the activation
// calls at OptionsModel.ActivationUrl. It is a licence server: it refuses every activation and every deactivation.
// Its answer carries the refusal as the service's result code (ERegistrationResult), which the native decoder reads.
// It listens on this machine only.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace RegistrationServiceStandIn
{
    public class RegistrationServiceStandIn : IDisposable
    {
        private const string ServiceNamespace = "http://www.registration.example/";
        /// <summary>ERegistrationResult.FAILURE_UNKNOWN_ACTIVATION_CODE: no code is known here.</summary>
        public const int RefusalCode = 1;

        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;

        /// <summary>Listens on 127.0.0.1 at the given port (0: a free one).</summary>
        public RegistrationServiceStandIn(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Address = new Uri("http://127.0.0.1:" + port + "/registrationwebservice.asmx");
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public Uri Address { get; }

        public int RequestCount { get; private set; }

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
                RequestCount++;
                Answer(context.Response, Respond(request));
            }
        }

        private static string Respond(string request)
        {
            XElement operation;
            try
            {
                operation = XDocument.Parse(request).Root.Elements().First(e => e.Name.LocalName == "Body").Elements().First();
            }
            catch (Exception)
            {
                return Fault("soap:Client", "The request is not a SOAP message.");
            }
            switch (operation.Name.LocalName)
            {
                case "RegisterProduct":
                case "UnregisterProduct":
                    return Envelope("<" + operation.Name.LocalName + "Response xmlns=\"" + ServiceNamespace + "\"><" +
                        operation.Name.LocalName + "Result>" + RefusalCode + "</" + operation.Name.LocalName + "Result></" +
                        operation.Name.LocalName + "Response>");
                case "RegisterProductWithCustomerName":
                case "GetActivationInfo":
                    return Envelope("<" + operation.Name.LocalName + "Response xmlns=\"" + ServiceNamespace + "\"><" +
                        operation.Name.LocalName + "Result><TotalDays>0</TotalDays><RemainingDays>0</RemainingDays><Result>" +
                        RefusalCode + "</Result></" + operation.Name.LocalName + "Result></" + operation.Name.LocalName + "Response>");
                default:
                    return Fault("soap:Client", "Unknown operation " + operation.Name.LocalName + ".");
            }
        }

        private static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                body + "</soap:Body></soap:Envelope>";
        }

        private static string Fault(string code, string message)
        {
            return Envelope("<soap:Fault><faultcode>" + code + "</faultcode><faultstring>" + message + "</faultstring></soap:Fault>");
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

        /// <summary>Runs the stand-in for the program: port from the first argument (the options' ActivationUrl names it).</summary>
        public static void Main(string[] args)
        {
            using (var service = new RegistrationServiceStandIn(args.Length > 0 ? int.Parse(args[0]) : 8732))
            {
                Console.WriteLine("Registration service stand-in refusing every activation at " + service.Address + " (Enter ends it).");
                Console.ReadLine();
            }
        }
    }
}
