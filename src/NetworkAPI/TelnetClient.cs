using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NetworkAPI
{
	/// <summary>
	/// Connects asynchronously: Connect returns at once, and the outcome is reported through
	/// NewConnectionEstablished or NewConnectionFailed.
	/// </summary>
	public class TelnetClient : IConnectionInterface
	{
		// this class wraps System.Net.Sockets.TcpClient and Stream
		// to expose telnet connectivity
		TcpClient tcpSocket;
		System.Net.Sockets.NetworkStream networkStream;

		// events
		private event SendEventHandler SendHandler;
		private event ReceiveEventHandler ReceiveHandler;
		private event EventHandler NewConnectionEstablishedHandler;
		private event EventHandler NewConnectionFailedHandler;
		private event EventHandler DisconnectedHandler;

		/// <summary>
		/// Telnet command byte values. Only negotiation commands are answered.
		/// </summary>
		enum ControlCodes { WILL=251, WONT=252, DO=253, DONT=254, IAC=255 };

		public TelnetClient()
		{
		}

		/// <summary>
		/// Runs on the finalizer thread and only closes a connection that is still established.
		/// </summary>
		~TelnetClient()
		{
			if (IsConnected)
			{
				Disconnect();
			}
		}

		#region Interface implementations
		#region Properties
		public bool IsConnected
		{
			get
			{
				// Reads the operating system's TCP table for this socket's endpoint pair instead
				// of trusting TcpClient.Connected, which only reflects the last I/O operation.
				// Each call scans every TCP connection on the machine.
				bool isConnected = false;
				if (tcpSocket != null)
				{
					IPGlobalProperties ipProperties 
						= IPGlobalProperties.GetIPGlobalProperties();
					TcpConnectionInformation[] tcpConnections 
						= ipProperties.GetActiveTcpConnections();
					TcpConnectionInformation tcpConnection = null;
					try
					{
						// First throws when no entry matches. The catch leaves tcpConnection null,
						// which reports false.
						tcpConnection = tcpConnections.First(
							x => x.LocalEndPoint.Equals(tcpSocket.Client.LocalEndPoint)
								&& x.RemoteEndPoint.Equals(tcpSocket.Client.RemoteEndPoint));
					}
					catch
					{
						isConnected = false;
					}

					isConnected = tcpConnection != null
						? tcpConnection.State == TcpState.Established
						: false;
				}
				return isConnected;
			}
		}

		public bool IsLocal
		{
			get
			{
				if (tcpSocket == null)
				{
					return false;
				}
				var localIpEntry = tcpSocket.Client.LocalEndPoint as IPEndPoint;
				var remoteIpEntry = tcpSocket.Client.RemoteEndPoint as IPEndPoint;
				// True when both ends share one IP address, as with a loopback connection.
				return localIpEntry != null
					&& remoteIpEntry != null
					&& localIpEntry.Address.Equals(remoteIpEntry.Address);
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// initializes a new tcp socket and connects is to the specified server
		/// </summary>
		/// <param name="hostName"></param>
		/// <param name="port"></param>
		public void Connect(string hostName, int port)
		{
			// if we are already connected disconnect
			if (IsConnected)
			{
				this.Disconnect();
			}

			// begin de connection process.
			tcpSocket = new TcpClient();
			// networkStream stays null until the callback completes. Receive waits on that.
			tcpSocket.BeginConnect(
				hostName, 
				port,
				new System.AsyncCallback(TelnetClient.ProcessConnectionInformation), 
				this);
		}

		private static void ProcessConnectionInformation(System.IAsyncResult result)
		{
			TelnetClient client = result.AsyncState as TelnetClient;

			if (client == null)
			{
				return;
			}

			try
			{
				client.tcpSocket.EndConnect(result);
				// The stream is set before the events are raised so that handlers can already Send
				// and Receive.
				client.networkStream = client.tcpSocket.GetStream();
				if (client.IsConnected)
				{
					client.NewConnectionEstablishedHandler?.Invoke(client, new System.EventArgs());
				}
				else
				{
					client.NewConnectionFailedHandler?.Invoke(client, new System.EventArgs());
				}
			}
			catch
			{
				client.NewConnectionFailedHandler?.Invoke(client, new System.EventArgs());
			}
		}

		/// <summary>
		/// terminates and destroys connection to target server.
		/// </summary>
		public void Disconnect()
		{
			// The stream is closed before the socket, and both are nulled, so a second call does
			// nothing. This method never raises Disconnected.
			if (tcpSocket != null)
			{
				if (networkStream != null)
				{
					networkStream.Close();
					networkStream = null;
				}
				tcpSocket.Close();
				tcpSocket = null;
			}
		}

		/// <summary>
		/// writes command to network stream and sends it to the server
		/// </summary>
		/// <param name="data"></param>
		public void Send(string data)
		{
			// Connect must have been called first, because tcpSocket is dereferenced without a
			// check.
			if (!tcpSocket.Connected)
			{
				return;
			}
			// SendEvent fires before the write, so it fires even if the write then fails.
			SendHandler?.Invoke(this, new DataTransmissionEventArgs(data));
			var dataBytes = Encoding.UTF8.GetBytes(data.Replace("\0xFF", "\0xFF\0xFF"));
			networkStream.Write(dataBytes, 0, dataBytes.Length);
		}

		/// <summary>
		/// waits to recieve a response from server.
		/// parses telnet data from repsonse and returns string to caller.
		/// </summary>
		/// <returns></returns>
		public string Receive()
		{
			// Returns null when not connected. Otherwise it blocks until at least one byte
			// arrives.
			if (!tcpSocket.Connected)
			{
				return null;
			}
			var responseBytes = new List<byte>();
			ParseTelnetBytes(responseBytes);
			string response = Encoding.UTF8.GetString(responseBytes.ToArray());
			ReceiveHandler?.Invoke(this, new DataTransmissionEventArgs(response));
			return response;
		}
		#endregion

		#region Events
		public event SendEventHandler SendEvent
		{
			add { SendHandler += value; }
			remove { SendHandler -= value; }
		}
		public event ReceiveEventHandler ReceiveEvent
		{
			add { ReceiveHandler += value; }
			remove { ReceiveHandler -= value; }
		}
		public event System.EventHandler NewConnectionEstablished
		{
			add { NewConnectionEstablishedHandler += value; }
			remove { NewConnectionEstablishedHandler -= value; }
		}
		public event System.EventHandler NewConnectionFailed
		{
			add { NewConnectionFailedHandler += value; }
			remove { NewConnectionFailedHandler -= value; }
		}
		public event System.EventHandler Disconnected
		{
			add { DisconnectedHandler += value; }
			remove { DisconnectedHandler -= value; }
		}
		#endregion
		#endregion

		private void ParseTelnetBytes(List<byte> dataStream)
		{
			// Reads at least one byte, then keeps going only while bytes are already buffered. A
			// reply that arrives in several segments can be split across several Receive calls.
			try
			{
				// spin wheels until we have data to parse
				while (networkStream == null)
				{
					Thread.Sleep(100);
				}

				// at this point we should have data ready to read
				// loop through available network data
				// check for control bytes
				do
				{
					// read next bytes from stream
					var intChar = networkStream.ReadByte();

					// the server closed the connection: report it, there is nothing more to read
					if (intChar == -1)
					{
						// A return of -1 means the server closed the stream. The bytes gathered so
						// far are still returned.
						DisconnectedHandler?.Invoke(this, new System.EventArgs());
						return;
					}

					// if value is IAC value begin control process
					if ((int)ControlCodes.IAC == intChar)
					{
						// get command and option codes.
						// send response back to host.
						var intCommand = networkStream.ReadByte();
						// Each IAC is followed by a command byte and an option byte.
						var intOption = networkStream.ReadByte();
						switch (intCommand)
						{
							// Every option is refused: DO or DONT is answered with WONT, and WILL
							// or WONT with DONT.
							case (int)ControlCodes.DO:
							case (int)ControlCodes.DONT:
								networkStream.WriteByte((byte)ControlCodes.IAC);
								networkStream.WriteByte((byte)ControlCodes.WONT);
								networkStream.WriteByte((byte)intOption);
								break;
							case (int)ControlCodes.WILL:
							case (int)ControlCodes.WONT:
								networkStream.WriteByte((byte)ControlCodes.IAC);
								networkStream.WriteByte((byte)ControlCodes.DONT);
								networkStream.WriteByte((byte)intOption);
								break;
							// Any other command byte is dropped together with the byte after it.
							default:
								// dont do anything here.
								break;
						}
						// In a do-while loop, continue jumps to the Available check. An IAC
						// sequence at the end of the buffered data therefore ends this read.
						continue;
					}

					// if we are here then we are ready to add
					// the chracter to our datastream
					dataStream.Add((byte)intChar);
				} 
				while (tcpSocket.Available > 0);
			}
			// if we had socket issues disconnected ourselves
			catch
			{
				// Any exception is reported as a disconnect, and the bytes gathered so far are
				// still returned.
				DisconnectedHandler?.Invoke(this, new System.EventArgs());
			}
		}
	}
}
