using System.IO;
using System.Net.Sockets;
using System.Text;

namespace ApplianceStandIn
{
    /// <summary>
    /// Serves the controller's telnet sessions on 127.0.0.1, several at once, on one shared state.
    /// </summary>
    public class ApplianceServer : LoopbackServer
    {
        private readonly Controller controller;
        private readonly string password;

        /// <summary>
        /// Starts listening for telnet sessions.
        /// </summary>
        /// <param name="controller">The controller state the sessions share</param>
        /// <param name="port">The telnet port (0: any free port)</param>
        /// <param name="password">The session password, or null for none</param>
        public ApplianceServer(Controller controller, int port, string password)
            : base(port)
        {
            this.controller = controller;
            this.password = password;
            Listen();
        }

        /// <summary>
        /// A session: the prompt (or "Password:" until the password is given), then one reply per command line.
        /// </summary>
        protected override void Serve(TcpClient client)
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

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
