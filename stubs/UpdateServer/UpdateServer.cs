// Stand-in for the update server (not part of the updater). It serves a launcher app pack folder
// over HTTP on this machine's loopback:
//   GET api/v0/clientlauncher/app/timestamp  the newest write time of the pack's files (Unix ms), as a JSON number
//   GET api/v0/clientlauncher/app/download   a zip of the pack folder, built at each request
// Any other path answers 404.
// Usage: UpdateServer.exe [port (5080)] [pack folder (the stand-in launcher's build output)]
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UpdateServer
{
    public static class UpdateServer
    {
        public static HttpListener Start(int port, string packFolder)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://localhost:{port}/");
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(() => Serve(listener, packFolder));
            return listener;
        }

        public static long TimeStamp(string packFolder)
        {
            return Directory.GetFiles(packFolder, "*", SearchOption.AllDirectories)
                .Select(f => new DateTimeOffset(File.GetLastWriteTimeUtc(f)).ToUnixTimeMilliseconds())
                .DefaultIfEmpty(0).Max();
        }

        private static async Task Serve(HttpListener listener, string packFolder)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }

                var response = context.Response;
                byte[] body;
                switch (context.Request.Url.AbsolutePath.TrimEnd('/'))
                {
                    case "/api/v0/clientlauncher/app/timestamp":
                        response.ContentType = "application/json";
                        body = Encoding.UTF8.GetBytes(TimeStamp(packFolder).ToString());
                        break;
                    case "/api/v0/clientlauncher/app/download":
                        response.ContentType = "application/zip";
                        body = Zip(packFolder);
                        break;
                    default:
                        response.StatusCode = 404;
                        body = new byte[0];
                        break;
                }
                Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {response.StatusCode}");
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }
        }

        private static byte[] Zip(string packFolder)
        {
            var root = Path.GetFullPath(packFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (var buffer = new MemoryStream())
            {
                using (var archive = new ZipArchive(buffer, ZipArchiveMode.Create))
                {
                    foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                    {
                        archive.CreateEntryFromFile(file, file.Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/'));
                    }
                }
                return buffer.ToArray();
            }
        }

        static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var packFolder = Path.GetFullPath(args.Length > 1 ? args[1]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "HedgehogClientLauncher", "bin", "Debug", "net48"));
            Start(port, packFolder);
            Console.WriteLine($"Update server stand-in on http://localhost:{port}/ serving {packFolder}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
