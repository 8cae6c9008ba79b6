// Stand-in for the device sync web service (SOAP, contract SyncWebService.SyncSvcSoap of the app plug-in). Its sessions
// open with a per-device security key, which makes it a licence server: this stand-in refuses every request with a
// SOAP fault. It listens on this machine only.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SyncServiceStandIn
{
    public class SyncServiceStandIn : IDisposable
    {
        public const string RefusalMessage = "The device session was refused.";

        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;

        /// <summary>Listens on 127.0.0.1 at the given port (0: a free one).</summary>
        public SyncServiceStandIn(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Address = new Uri("http://127.0.0.1:" + port + "/SyncSvc.asmx");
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
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    reader.ReadToEnd();
                }
                RequestCount++;
                var fault = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                    "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><soap:Fault>" +
                    "<faultcode>soap:Client</faultcode><faultstring>" + RefusalMessage + "</faultstring>" +
                    "</soap:Fault></soap:Body></soap:Envelope>";
                var body = Encoding.UTF8.GetBytes(fault);
                context.Response.StatusCode = 500;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>Runs the stand-in for the program: port from the first argument (the program's config names it).</summary>
        public static void Main(string[] args)
        {
            using (var service = new SyncServiceStandIn(args.Length > 0 ? int.Parse(args[0]) : 8731))
            {
                Console.WriteLine("Sync service stand-in refusing every session at " + service.Address + " (Enter ends it).");
                Console.ReadLine();
            }
        }
    }
}
