// Stand-in for the game's servers, which can't be had here: the backend that ConnectionChecker asks
// (https://game-backend.example; any answer means the device is online) and the time service that
// PromoCityHandler asks (https://time-service.example/getDateTime: the current UTC time, e.g.
// "2026-12-13 13:20:37Z"). Plain HTTP on 127.0.0.1 at a free port; the setting WWW_HOST_MAP points
// those host names at it (see WWW.cs).
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace StandIns
{
    public sealed class StandInServer : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public StandInServer()
        {
            listener.Start();
            Task.Run(Serve);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        async Task Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(client));
            }
        }

        static void Answer(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }

                string path = requestLine.Length > 1 ? requestLine[1] : "";
                string status = "200 OK";
                string body;
                if (path == "/")
                    body = "ok";
                else if (path == "/getDateTime")
                    body = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss'Z'", CultureInfo.InvariantCulture);
                else
                {
                    status = "404 Not Found";
                    body = "";
                }

                byte[] content = Encoding.ASCII.GetBytes(body);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: "
                    + content.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(content, 0, content.Length);
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
