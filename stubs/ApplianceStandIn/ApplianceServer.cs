using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ApplianceStandIn
{
    /// <summary>
    /// Serves the controller's telnet sessions on 127.0.0.1, several at once, on one shared state.
    /// </summary>
    public class ApplianceServer : IDisposable
    {
        private readonly Controller controller;
        private readonly string password;
        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();

        /// <summary>
        /// Starts listening for telnet sessions.
        /// </summary>
        /// <param name="controller">The controller state the sessions share</param>
        /// <param name="port">The telnet port (0: any free port)</param>
        /// <param name="password">The session password, or null for none</param>
        public ApplianceServer(Controller controller, int port, string password)
        {
            this.controller = controller;
            this.password = password;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>The port the sessions are served on.</summary>
        public int Port { get; private set; }

        /// <summary>
        /// Stops listening and ends every session.
        /// </summary>
        public void Dispose()
        {
            listener.Stop();
            lock (clients)
            {
                clients.ForEach(c => c.Close());
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients)
                    {
                        clients.Add(client);
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (NetworkStream stream = client.GetStream())
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    bool loggedIn = password == null;
                    Write(stream, loggedIn ? ">" : "Password:");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (!loggedIn)
                        {
                            loggedIn = line == password;
                            Write(stream, loggedIn ? ">" : "Password:");
                        }
                        else
                        {
                            string reply = line.Trim().Length == 0 ? string.Empty : controller.Execute(line) + "\r\n";
                            Write(stream, reply + ">");
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                client.Close();
                lock (clients)
                {
                    clients.Remove(client);
                }
            }
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
