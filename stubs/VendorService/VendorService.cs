// Stand-in for the vendor's web services that the program calls: the metrics/feedback service
// (MetricsServiceUrl) and the update service (UpdateServiceUrl). A small HTTP server on this machine:
//   POST /metrics  appends the posted text (one event as JSON) as a line to the metrics file;
//   GET  /version  answers the newest version, given on the command line;
//   GET  /installer  answers the bytes of the installer file given on the command line (404 without one).
// Usage: TORBEBEX.VendorService.exe <newest version> [port, default 5080] [metrics file, default metrics.log] [installer file]
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TORBEBEX.VendorService
{
    public class VendorServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _newestVersion;
        private readonly string _metricsFile;
        private readonly string _installerFile;
        private readonly object _fileLock = new object();

        public VendorServer(int port, string newestVersion, string metricsFile, string installerFile = null)
        {
            _newestVersion = newestVersion;
            _metricsFile = metricsFile;
            _installerFile = installerFile;
            _listener.Prefixes.Add($"http://localhost:{port}/");
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.Abort();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.TrimEnd('/');
            int status;
            string answer;
            byte[] file = null;

            if (path == "/version" && request.HttpMethod == "GET")
            {
                status = 200;
                answer = _newestVersion;
            }
            else if (path == "/installer" && request.HttpMethod == "GET" && _installerFile != null)
            {
                status = 200;
                answer = null;
                file = File.ReadAllBytes(_installerFile);
            }
            else if (path == "/metrics" && request.HttpMethod == "POST")
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
                {
                    body = reader.ReadToEnd();
                }

                if (string.IsNullOrWhiteSpace(body))
                {
                    status = 400;
                    answer = "Nothing was posted.";
                }
                else
                {
                    lock (_fileLock)
                    {
                        File.AppendAllText(_metricsFile, body.Replace("\r", "").Replace("\n", " ") + Environment.NewLine);
                    }

                    status = 200;
                    answer = "OK";
                }
            }
            else
            {
                status = 404;
                answer = "Unknown request.";
            }

            Console.WriteLine($"{DateTime.Now:s} {request.HttpMethod} {path} -> {status}");
            var bytes = file ?? Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = file != null ? "application/octet-stream" : "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !Version.TryParse(args[0], out _))
            {
                Console.Error.WriteLine("Usage: TORBEBEX.VendorService.exe <newest version> [port, default 5080] [metrics file, default metrics.log] [installer file]");
                return 1;
            }

            var port = args.Length > 1 ? int.Parse(args[1]) : 5080;
            var metricsFile = Path.GetFullPath(args.Length > 2 ? args[2] : "metrics.log");
            var installerFile = args.Length > 3 ? Path.GetFullPath(args[3]) : null;
            using (var server = new VendorServer(port, args[0], metricsFile, installerFile))
            {
                server.Start();
                Console.WriteLine($"Vendor service stand-in on http://localhost:{port}/ (newest version {args[0]}, metrics in {metricsFile}, installer {installerFile ?? "none"}). Ctrl+C stops it.");
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) =>
                                          {
                                              e.Cancel = true;
                                              stop.Set();
                                          };
                stop.WaitOne();
            }

            return 0;
        }
    }
}
