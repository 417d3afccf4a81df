using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ApplianceStandIn
{
    /// <summary>
    /// Listens on 127.0.0.1 and serves each client on a thread of its own.
    /// </summary>
    public abstract class LoopbackServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();

        /// <summary>
        /// Binds the port (0: any free port); Listen starts serving.
        /// </summary>
        protected LoopbackServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>The port the server is on.</summary>
        public int Port { get; private set; }

        /// <summary>
        /// Stops listening and ends every client's connection.
        /// </summary>
        public void Dispose()
        {
            listener.Stop();
            lock (clients)
            {
                clients.ForEach(c => c.Close());
            }
        }

        /// <summary>
        /// Starts accepting clients, once the server is ready to serve them.
        /// </summary>
        protected void Listen()
        {
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Serves one client until it leaves.
        /// </summary>
        protected abstract void Serve(TcpClient client);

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
                    new Thread(() => ServeAndClose(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void ServeAndClose(TcpClient client)
        {
            try
            {
                Serve(client);
            }
            catch (System.IO.IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (System.Security.Authentication.AuthenticationException)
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
    }
}
