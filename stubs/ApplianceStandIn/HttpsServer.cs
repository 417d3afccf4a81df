using System;
using System.Diagnostics;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ApplianceStandIn
{
    /// <summary>
    /// Serves the controller's HTTPS web service on 127.0.0.1: each POST carries one command, and the
    /// reply body is its transcript, "&lt;command&gt;\r\n&lt;reply&gt;\r\n&gt;". The certificate is self-signed,
    /// made with openssl at start.
    /// </summary>
    public class HttpsServer : LoopbackServer
    {
        private readonly Controller controller;
        private readonly X509Certificate2 certificate;

        /// <summary>
        /// Makes the certificate and starts listening.
        /// </summary>
        /// <param name="controller">The controller state, shared with the telnet sessions</param>
        /// <param name="port">The HTTPS port (0: any free port)</param>
        public HttpsServer(Controller controller, int port)
            : base(port)
        {
            this.controller = controller;
            certificate = MakeCertificate();
            Listen();
        }

        /// <summary>
        /// One request: a POST whose body is the command; the reply body is its transcript.
        /// </summary>
        protected override void Serve(TcpClient client)
        {
            using (SslStream stream = new SslStream(client.GetStream()))
            {
                stream.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                int length = 0;
                string line;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                {
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    {
                        length = int.Parse(line.Substring("Content-Length:".Length).Trim());
                    }
                }
                char[] body = new char[length];
                int read = 0;
                while (read < length)
                {
                    int count = reader.Read(body, read, length - read);
                    if (count == 0)
                    {
                        break;
                    }
                    read += count;
                }
                string command = new string(body, 0, read).Trim();
                byte[] reply = Encoding.UTF8.GetBytes(command + "\r\n" + controller.Execute(command) + "\r\n>");
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
                    + reply.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(reply, 0, reply.Length);
                stream.Flush();
            }
        }

        private static X509Certificate2 MakeCertificate()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ApplianceStandIn-" + Process.GetCurrentProcess().Id + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                OpenSsl(folder, "req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 365 -subj /CN=127.0.0.1");
                OpenSsl(folder, "pkcs12 -export -out cert.pfx -inkey key.pem -in cert.pem -passout pass:standin"
                    + " -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
                return new X509Certificate2(File.ReadAllBytes(Path.Combine(folder, "cert.pfx")), "standin");
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static void OpenSsl(string folder, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("openssl", arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(start))
            {
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("openssl " + arguments + ": " + errors);
                }
            }
        }
    }
}
