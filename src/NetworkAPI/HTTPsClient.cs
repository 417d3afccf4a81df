using System;
using NetAPIClientForServiceStack;
using System.Threading.Tasks;

namespace NetworkAPI
{

    /// <summary>
    /// HTTPsClient implements a network HTTPS connection
    /// </summary>
    public class HTTPsClient : IConnectionInterface
    {
        NetAPIWebServiceClient httpsClientConnection;
        private bool connected;
        /// <summary>
        /// Last response received. Send writes it and Receive returns it, and it is kept until the
        /// next Send.
        /// </summary>
        private string results;
        
        public HTTPsClient()
        {
            connected = false;
        }

        /// <summary>
        /// Runs on the finalizer thread. Disconnect only drops the client reference and clears the
        /// flag.
        /// </summary>
        ~HTTPsClient()
        {
            if (IsConnected)
                Disconnect();
        }

        // Connection interface event delegates
        // ------------------------------------

        /// <summary>
        /// Event for send transmissions
        /// </summary>
        public event SendEventHandler SendEvent;

        /// <summary>
        /// Event for receive transmissions
        /// </summary>
        public event ReceiveEventHandler ReceiveEvent;

        // Connection interface methods
        // ----------------------------

        /// <summary>
        /// Query the connection status
        /// </summary>
        public bool IsConnected
        {
            get { return connected; }
        }

        /// <summary>
        /// Query if the connection is local
        /// </summary>
        public bool IsLocal
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Estable connection
        /// </summary>
        /// <param name="hostName">Host address</param>
        /// <param name="port">Port number</param>
        public void Connect(string hostName, int port)
        {
            // A null or empty host returns at once and leaves the connection state as it was.
            if (string.IsNullOrEmpty(hostName))
                return;

            string uri = "https://"+hostName+":" + port;
            // The validator is registered before the client is created, so it is in place for the
            // first request.
            NetAPIWebServiceClient.RegisterValidator();
            httpsClientConnection = new NetAPIWebServiceClient(new Uri(uri));
            // The connection counts as up only when the probe reply starts with "status", compared
            // case-insensitively. Any other reply leaves it down.
            Send("status");
            if (!string.IsNullOrEmpty(results) && results.StartsWith("status", StringComparison.InvariantCultureIgnoreCase))
                connected = true;
            else
                connected = false;
        }

        /// <summary>
        /// Terminate connection
        /// </summary>
        public void Disconnect()
        {
            if (IsConnected)
            {
                httpsClientConnection = null;
                connected = false;
            }
        }

        /// <summary>
        /// Send data to the server
        /// </summary>
        /// <param name="data">String to be sent</param>
        public void Send(string data)
        {
            // Strips a single trailing CR LF pair. Other line endings are sent as they are.
            if (data.EndsWith("\r\n"))
                data = data.Remove(data.Length - 2);
            
            // The request starts on the thread pool before SendEvent fires, so handlers may run
            // while it is in flight. Wait then blocks until it completes, and a request failure
            // surfaces as AggregateException.
            var task = Task.Run(() => SendHTTPs(data));
            
            // Call event
            if (SendEvent != null)
                SendEvent(this, new DataTransmissionEventArgs(data));
            task.Wait();
        }

        /// <summary>
        /// ConfigureAwait(false) lets the continuation run without the caller's context, which is
        /// blocked in Send's Wait.
        /// </summary>
        async Task SendHTTPs(string data)
        {
            // Send data over HTTPS
            results = await httpsClientConnection.GetCmdResponse(data).ConfigureAwait(false);
        }


        /// <summary>
        /// Receive data from server
        /// </summary>
        public string Receive()
        {
            // Call event
            if (ReceiveEvent != null)
                ReceiveEvent(this, new DataTransmissionEventArgs(results));

            // Does not contact the server. It returns the reply stored by the last Send, or null
            // before any Send.
            return results;
        }
    }
}
