/*
 * Defines a connection that connects to a hostname and port, sends and receives strings, and
 * exposes send and receive events.
 */
namespace NetworkAPI
{
    public interface IConnectionInterface
    {
        bool IsConnected { get; }
        bool IsLocal { get; }
        event SendEventHandler SendEvent;
        event ReceiveEventHandler ReceiveEvent;

        void Connect(string hostname, int port);
        void Disconnect();
        void Send(string data);
        string Receive();
    }

    /// <summary>
    /// Both delegates have the same signature and differ only in which event they type.
    /// </summary>
    public delegate void SendEventHandler(object sender, DataTransmissionEventArgs e);
    public delegate void ReceiveEventHandler(object sender, DataTransmissionEventArgs e);
}
