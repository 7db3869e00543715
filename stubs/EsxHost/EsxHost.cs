// Stand-in for the HTTPS side of an ESX/vCenter host, for ESXTool: datastore files under
// /folder (GET, HEAD, PUT), and the managed object browser under /mob (content.about, and the file
// manager's makeDirectory/deleteFile form with its session nonce). It serves the datastores and
// users of the vSphere stand-in's inventory (VIMAPI_INVENTORY): a Datastore object's folder
// attribute is its folder, relative to the inventory file. Its certificate is self-signed, made
// with openssl at start.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;
using VimApi;

namespace EsxHost
{
    public class EsxHostServer : IDisposable
    {
        readonly Inventory inventory;
        readonly TcpListener listener;
        readonly X509Certificate2 certificate;
        readonly HashSet<string> nonces = new HashSet<string>();

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? Int32.Parse(args[0]) : 443;
            using (new EsxHostServer(new Inventory(Environment.GetEnvironmentVariable(Inventory.Setting)), port))
            {
                Console.WriteLine("ESX host stand-in listening on https://127.0.0.1:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public EsxHostServer(Inventory inventory, int port = 443)
        {
            this.inventory = inventory;
            certificate = MakeCertificate();
            // Listens on the loopback address only, so unlike a real host it cannot be reached
            // from another machine.
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        static X509Certificate2 MakeCertificate()
        {
            string folder = Path.Combine(Path.GetTempPath(), "esxhost-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Run("req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=localhost -keyout key.pem -out cert.pem", folder);
                Run("pkcs12 -export -inkey key.pem -in cert.pem -out host.pfx -passout pass:esxhost -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1", folder);
                return new X509Certificate2(Path.Combine(folder, "host.pfx"), "esxhost", X509KeyStorageFlags.Exportable);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        static void Run(string arguments, string folder)
        {
            var start = new ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("openssl " + arguments + " failed");
            }
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (var ssl = new SslStream(client.GetStream()))
            {
                try
                {
                    ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                    Handle(ssl);
                }
                catch (IOException) { }
                catch (AuthenticationException) { }
                catch (AggregateException) { } // Mono's SslStream, when the client hung up in the middle of a response

            }
        }

        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
                if (b != '\r')
                    line.Append((char)b);
            return b == -1 && line.Length == 0 ? null : line.ToString();
        }

        static void Respond(Stream stream, int status, string reason, byte[] body, string headers = "", bool head = false)
        {
            Send(stream, status, reason, new MemoryStream(body ?? new byte[0]), headers, head);
        }

        /// <summary>Sends the headers, then the body in pieces as it is read.</summary>
        static void Send(Stream stream, int status, string reason, Stream body, string headers, bool head)
        {
            // Every response closes the connection, and Handle serves one request per connection,
            // whereas a real host's HTTP/1.1 server can keep a connection open for further
            // requests.
            string text = "HTTP/1.1 " + status + " " + reason + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n" + headers + "\r\n";
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            if (!head)
                body.CopyTo(stream, 65536);
            stream.Flush();
        }

        static void Respond(Stream stream, int status, string reason, string page)
        {
            Respond(stream, status, reason, Encoding.UTF8.GetBytes(page), "Content-Type: text/html\r\n");
        }

        void Handle(Stream stream)
        {
            string[] request = (ReadLine(stream) ?? "").Split(' ');
            if (request.Length < 2)
                return;
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string line;
            while (!String.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            string method = request[0];
            var url = new Uri("https://localhost" + request[1]);

            string authorization;
            // Only Basic credentials of the inventory's users are accepted here; a real host also
            // accepts the session cookie of a SOAP login, which this stub answers with 401.
            if (!headers.TryGetValue("Authorization", out authorization) || !Authorized(authorization))
            {
                Respond(stream, 401, "Unauthorized", null, "WWW-Authenticate: Basic realm=\"VMware HTTP server\"\r\n");
                return;
            }
            string expect;
            if (headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                byte[] proceed = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(proceed, 0, proceed.Length);
            }
            string length;
            long contentLength = headers.TryGetValue("Content-Length", out length) ? Int64.Parse(length) : 0;

            if (url.AbsolutePath.StartsWith("/folder"))
                Folder(stream, method, url, contentLength);
            else if (url.AbsolutePath.StartsWith("/mob"))
                Mob(stream, method, url, contentLength);
            else
                Respond(stream, 404, "Not Found", "<html><body>Not found</body></html>");
        }

        bool Authorized(string authorization)
        {
            if (!authorization.StartsWith("Basic "))
                return false;
            string[] pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(new[] { ':' }, 2);
            string password;
            return pair.Length == 2 && inventory.Users.TryGetValue(pair[0], out password) && password == pair[1];
        }

        string Name(ManagedObject mo)
        {
            object name;
            return Inventory.TryGetPath(mo, "name", out name) ? Convert.ToString(name) : null;
        }

        /// <summary>The local path of a datastore path, or null when the datacenter or datastore is unknown.</summary>
        string LocalPath(string datacenter, string datastore, string path)
        {
            if (!inventory.Objects.Values.Any(o => o.Mor.type == "Datacenter" && Name(o) == datacenter))
                return null;
            ManagedObject ds = inventory.Objects.Values.FirstOrDefault(o => o.Mor.type == "Datastore" && Name(o) == datastore);
            if (ds == null || ds.Source == null || !ds.Source.HasAttribute("folder"))
                return null;
            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(inventory.FilePath), ds.Source.GetAttribute("folder")));
            string full = Path.GetFullPath(Path.Combine(root, path.Trim('/')));
            return full.StartsWith(root) ? full : null;
        }

        void Folder(Stream stream, string method, Uri url, long contentLength)
        {
            var query = HttpUtility.ParseQueryString(url.Query);
            string local = LocalPath(query["dcPath"], query["dsName"], Uri.UnescapeDataString(url.AbsolutePath.Substring("/folder".Length)));
            // For a folder, GET and HEAD give its entry names one per line, where a real host
            // returns an HTML page of links.
            if (method == "PUT" && local != null && Directory.Exists(Path.GetDirectoryName(local)))
            {
                using (FileStream file = File.Create(local))
                {
                    byte[] buffer = new byte[65536];
                    for (long left = contentLength; left > 0;)
                    {
                        int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
                        if (read <= 0)
                            break;
                        file.Write(buffer, 0, read);
                        left -= read;
                    }
                }
                Respond(stream, 201, "Created", "<html><body>Created</body></html>");
            }
            else if ((method == "GET" || method == "HEAD") && local != null && File.Exists(local))
                using (FileStream file = File.OpenRead(local))
                    Send(stream, 200, "OK", file, "Content-Type: application/octet-stream\r\n", method == "HEAD");
            else if ((method == "GET" || method == "HEAD") && local != null && Directory.Exists(local))
                Respond(stream, 200, "OK", Encoding.UTF8.GetBytes(String.Join("\n", Directory.GetFileSystemEntries(local).Select(Path.GetFileName))), "Content-Type: text/html\r\n", method == "HEAD");
            else
                Respond(stream, 404, "Not Found", null, "", method == "HEAD");
        }

        void Mob(Stream stream, string method, Uri url, long contentLength)
        {
            var query = HttpUtility.ParseQueryString(url.Query);
            if (query["moid"] == "ServiceInstance" && query["doPath"] == "content.about")
            {
                AboutInfo about = inventory.About;
                var page = new StringBuilder("<html><body><xml id=\"object-about\"><about>");
                foreach (var field in typeof(AboutInfo).GetFields())
                    page.Append("<" + field.Name + ">" + HttpUtility.HtmlEncode(field.GetValue(about)) + "</" + field.Name + ">");
                Respond(stream, 200, "OK", page.Append("</about></xml></body></html>").ToString());
                return;
            }
            string fileManager = inventory.About.apiType == "HostAgent" ? "ha-nfc-file-manager" : "FileManager";
            string operation = query["method"];
            // Only content.about and the file manager's makeDirectory and deleteFile exist here,
            // and any other object or method gets 404, whereas a real host's managed object
            // browser shows every managed object.
            if (query["moid"] != fileManager || (operation != "makeDirectory" && operation != "deleteFile"))
            {
                Respond(stream, 404, "Not Found", "<html><body>Unknown object or method</body></html>");
                return;
            }
            if (method == "GET")
            {
                string nonce = Guid.NewGuid().ToString();
                lock (nonces)
                    nonces.Add(nonce);
                Respond(stream, 200, "OK", "<html><body><form method=\"post\"><input name=\"vmware-session-nonce\" type=\"hidden\" value=\"" + nonce +
                    "\"><textarea name=\"name\"></textarea><textarea name=\"datacenter\"></textarea><input type=\"submit\" value=\"Invoke Method\"></form></body></html>");
                return;
            }
            byte[] body = new byte[contentLength];
            for (int read = 0; read < body.Length;)
                read += Math.Max(1, stream.Read(body, read, body.Length - read));
            var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
            bool known;
            lock (nonces)
                known = form["vmware-session-nonce"] != null && nonces.Remove(form["vmware-session-nonce"]);
            string name = form["name"] ?? "";
            string datacenterValue = form["datacenter"] ?? "";
            var datacenter = inventory.Objects.Values.FirstOrDefault(o => o.Mor.type == "Datacenter" && datacenterValue.Contains(">" + o.Mor.Value + "<"));
            int close = name.IndexOf(']');
            string local = datacenter == null || !name.StartsWith("[") || close < 0 ? null : LocalPath(Name(datacenter), name.Substring(1, close - 1), name.Substring(close + 1).Trim());
            if (!known || local == null)
            {
                Respond(stream, 500, "Internal Server Error", "<html><body>InvalidRequest</body></html>");
                return;
            }
            // Here makeDirectory also creates missing parents and succeeds when the folder already
            // exists, and deleteFile succeeds on a path that does not exist; the real file manager
            // raises FileAlreadyExists or FileNotFound in those cases.
            if (operation == "makeDirectory")
                Directory.CreateDirectory(local);
            else if (Directory.Exists(local))
                Directory.Delete(local, true);
            else if (File.Exists(local))
                File.Delete(local);
            Respond(stream, 200, "OK", "<html><body>Method Invocation Result: void</body></html>");
        }
    }
}
