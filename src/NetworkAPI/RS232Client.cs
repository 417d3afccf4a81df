using System;
using System.IO.Ports;

namespace NetworkAPI
{
    /// <summary>
    /// RS232Client implements a connection thru serial port
    /// </summary>
    public class RS232Client : IConnectionInterface
    {
        /// <summary>
        /// Null before Connect and after Disconnect; IsConnected reports false in that state.
        /// </summary>
        SerialPort serialPort;

        // Connection interface construction/destruction
        // ---------------------------------------------

        public RS232Client()
        {
        }

        /// <summary>
        /// The finalizer closes the port only if it is still open.
        /// </summary>
        ~RS232Client()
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
            get
            {
                if (serialPort == null)
                    return false;

                return serialPort.IsOpen;
            }
        }

        /// <summary>
        /// Query if the connection is local
        /// </summary>
        public bool IsLocal
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Estable connection
        /// </summary>
        /// <param name="hostName">Serial port to use. Example: COM1</param>
        /// <param name="port">Port number (not used, serial port has no port number)</param>
        public void Connect(string hostName, int port)
        {
            // Reconnecting closes the current port first, so an old handle is not left open.
            if (IsConnected)
                Disconnect();

            serialPort = new SerialPort();
            serialPort.PortName = hostName;
            // Only the baud rate is set; other line settings keep the SerialPort defaults.
            serialPort.BaudRate = 9600;
            serialPort.Open();

            // This goes through Send, so SendEvent fires for it too.
            Send("\n\r");
        }

        /// <summary>
        /// Terminate connection
        /// </summary>
        public void Disconnect()
        {
            if (IsConnected)
            {
                serialPort.Close();
                serialPort = null;
            }

        }

        /// <summary>
        /// Send data to the device
        /// </summary>
        /// <param name="data">String to be sent</param>
        public void Send(string data)
        {
            // When not connected, nothing is written and SendEvent is not raised.
            if (IsConnected == false)
                return;

            // Call event
            if (SendEvent != null)
                SendEvent(this, new DataTransmissionEventArgs(data));

            serialPort.Write(data);
        }

        /// <summary>
        /// Receive data from server
        /// </summary>
        public string Receive()
        {
            // Null means not connected; an empty string means nothing was waiting.
            if (IsConnected == false)
                return null;

            string result = string.Empty;
            // Reads only what is already buffered and never waits for more bytes; ReceiveEvent
            // fires even for an empty result.
            while (serialPort.BytesToRead != 0)
            {
                result += serialPort.ReadExisting();
            }

            // Call event
            if (ReceiveEvent != null)
                ReceiveEvent(this, new DataTransmissionEventArgs(result));

            return result;
        }
    }
}
