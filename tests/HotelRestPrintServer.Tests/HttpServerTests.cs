/*
 * Runs a real HttpServer on a free loopback port and calls it over HTTP. The tests check that a
 * request reaches the handler and that a stopped server refuses connections.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using HotelRestPrintServer;
using Xunit;

namespace HotelRestPrintServer.Tests
{
    public class HttpServerTests
    {
        private static int FreePort()
        {
            // Binding to port 0 makes the OS pick an unused port, which is then released so the
            // server can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static string Get(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // The 5000 ms timeout makes a hung server fail the test instead of blocking it.
            request.Timeout = 5000;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            byte[] body = Encoding.UTF8.GetBytes("p=" + context.Request.QueryString["p"] + " o=" + context.Request.QueryString["o"]);
            // Disposing the response closes it, as HttpServer requires of its handler.
            using (HttpListenerResponse response = context.Response)
            {
                response.ContentLength64 = body.LongLength;
                response.OutputStream.Write(body, 0, body.Length);
            }
        }

        [Fact]
        public void PrintRequestReachesProcessRequestAndGetsItsAnswer()
        {
            int port = FreePort();
            using (HttpServer server = new HttpServer(2))
            {
                server.ProcessRequest += Answer;
                server.Start(port);

                Assert.Equal("p=100 o=50", Get("http://127.0.0.1:" + port + "/print?p=100&o=50"));
            }
        }

        [Fact]
        public void StoppedServerNoLongerAnswers()
        {
            int port = FreePort();
            using (HttpServer server = new HttpServer(1))
            {
                server.ProcessRequest += Answer;
                server.Start(port);
                server.Stop();

                // With the listener stopped, the connection itself is refused, so the failure
                // status is ConnectFailure rather than a timeout.
                WebException refused = Assert.Throws<WebException>(() => Get("http://127.0.0.1:" + port + "/print?p=100&o=50"));
                Assert.Equal(WebExceptionStatus.ConnectFailure, refused.Status);
            }
        }
    }
}
