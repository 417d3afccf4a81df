// Stand-in for the SELRAFEN controller maker's HTTPS web-service client (NetAPIClientForServiceStack),
// which can't be had. It holds only what HTTPsClient calls: each command is POSTed as plain text to
// the controller's web service, whose reply body is the command's transcript ("<command>\r\n<reply>\r\n>").
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace NetAPIClientForServiceStack
{
    /// <summary>
    /// Sends API commands to the controller's HTTPS web service.
    /// </summary>
    public class NetAPIWebServiceClient
    {
        private readonly Uri baseUri;

        /// <summary>
        /// Accepts the controller's self-signed certificate.
        /// </summary>
        public static void RegisterValidator()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
        }

        /// <summary>
        /// Creates a client for the web service at the given address.
        /// </summary>
        /// <param name="baseUri">https://host:port of the controller</param>
        public NetAPIWebServiceClient(Uri baseUri)
        {
            this.baseUri = baseUri;
        }

        /// <summary>
        /// Sends one command and returns the controller's reply text.
        /// </summary>
        /// <param name="command">The API command, without line end</param>
        public Task<string> GetCmdResponse(string command)
        {
            WebClient client = new WebClient();
            client.Encoding = Encoding.UTF8;
            client.Headers[HttpRequestHeader.ContentType] = "text/plain; charset=utf-8";
            return client.UploadStringTaskAsync(baseUri, command);
        }
    }
}
