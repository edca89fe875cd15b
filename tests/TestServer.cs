using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SolsaVik.Properties;

namespace SolsaVik.Tests
{
    /// <summary>
    /// An HttpListener on a free port of 127.0.0.1 that answers the one endpoint under ApiUrl with
    /// what the handler gives for the request, and anything else with 404. It points
    /// Settings.Default.ApiUrl at itself.
    /// </summary>
    sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public TestServer(string endpoint, Func<HttpListenerRequest, string> handler)
        {
            string url = FreeUrl();
            listener.Prefixes.Add(url);
            listener.Start();
            Settings.Default["ApiUrl"] = url + "launcher/";
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    if (context.Request.Url.AbsolutePath == "/launcher/" + endpoint)
                        await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(handler(context.Request)));
                    else
                        context.Response.StatusCode = 404;
                    context.Response.Close();
                }
            });
        }

        /// <summary>
        /// An address on 127.0.0.1 at a port that nothing listens on.
        /// </summary>
        public static string FreeUrl()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        public void Dispose() => listener.Close();
    }
}
