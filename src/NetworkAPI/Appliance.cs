/*
 * Wraps one networked appliance behind a connection client (Telnet on port 23 unless the caller
 * chooses otherwise) and turns its line-based text command protocol into typed C# methods that
 * return CommandStatus. Connect creates the client, waits for it to come up, answers a password
 * prompt if one appears, and on reaching a ">" prompt replaces the capability set with one built
 * from this appliance. Most API methods follow one path: check a capability, send a command string
 * through SendCommand, classify the reply with ErrorFromResult, then pull "Field: value" lines out
 * with GetField. connectionClient, capabilities and lastUsedPassword are state shared by all
 * methods. Capability checks only reflect the device after a successful Connect, and changing
 * Address, Port or ConnectType drops any open connection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Collections;
using System.Drawing.Imaging;

namespace NetworkAPI
{
    public partial class Appliance
    {
        #region Constants

        /// <summary>
        /// Time budget in milliseconds for a whole Connect call. The wait for the link and both
        /// prompt-reading loops subtract from the same counter in 100 ms steps, so together they
        /// get at most about 300 polls.
        /// </summary>
        private const int ConnectionTimeout = 30000;

        #endregion

        #region Event related declarations.  
        /// <summary>
        /// Each public event stores its handlers in a private delegate field through explicit
        /// add/remove accessors, so the class can test and raise the field directly.
        /// </summary>
        public event EventHandler Disconnected
        {
            add { EventDisconnected += value; }
            remove { EventDisconnected -= value; }
        }
        public event EventHandler Connected
        {
            add { EventConnected += value; }
            remove { EventConnected -= value; }
        }
        public event EventHandler SendingCommandBegin
        {
            add { EventSendingCommandBegin += value; }
            remove { EventSendingCommandBegin -= value; }
        }
        public event EventHandler SendingCommandEnd
        {
            add { EventSendingCommandEnd += value; }
            remove { EventSendingCommandEnd -= value; }
        }
        public event SendEventHandler SendEvent
        {
            add { EventSend += value; }
            remove { EventSend -= value; }
        }
        public event ReceiveEventHandler ReceiveEvent
        {
            add { EventReceive += value; }
            remove { EventReceive -= value; }
        }



        //
        // Events triggered by the underlying telnet client.  The Appliance
        // class receives these events and triggers identical events in its
        // own clients.
        //

        private EventHandler EventDisconnected;
        private EventHandler EventConnected;
        private SendEventHandler EventSend;
        private ReceiveEventHandler EventReceive;

        // The client is telling the API that we're in the process of using the API.  If
        // the client has his own thread that would like to perform API commands on the 
        // appliance, the client can use these two events to tell us to wait for the API
        // command to finish, and then do our thing.
        private EventHandler EventSendingCommandBegin = new EventHandler(delegate(object x, EventArgs y) { });
        private EventHandler EventSendingCommandEnd = new EventHandler(delegate(object x, EventArgs y) { });

        #endregion

        #region Appliance Class Constructors

        public Appliance()
        {
        }
        /// <summary>
        /// Uses port 23 and, through the next constructor, a Telnet connection.
        /// </summary>
        public Appliance(string address)
            : this(address, 23)
        { }
        public Appliance(string address, int port)
            : this(address, port, ConnectionType.Telnet)
        {

        }
        /// <summary>
        /// Only stores the settings; nothing connects until Connect is called.
        /// </summary>
        public Appliance(string address, int port, ConnectionType connectType)
        {
            this.address = address;
            this.port = port;
            this.connectionType = connectType;
        }

        #endregion

        #region Variable Declarations
        private string address;
        private bool connectionAttemptCanceled;
        private int port;
        private Appliance.ConnectionType connectionType;
        private IConnectionInterface connectionClient;
        /// <summary>
        /// Starts empty and is overwritten at the start of every Connect(password, type), even one
        /// that fails, so the parameterless Connect retries with whatever password was last tried.
        /// </summary>
        private string lastUsedPassword = string.Empty;
        private object lockObject = new object();
        /// <summary>
        /// Held for the whole of Connect(password, type), so concurrent connection attempts run one
        /// at a time. Disconnect does not take it.
        /// </summary>
        private object lockConnectionObject = new object();
        /// <summary>
        /// Until a Connect succeeds this is a default-constructed instance; a successful Connect
        /// replaces it with one built from this appliance.
        /// </summary>
        private Appliance.NetworkAPICapabilities capabilities = new NetworkAPICapabilities();

        #endregion

        #region public functions/enums

        #region Connection Methods

        public string Address
        {
            get { return this.address; }
            // The new value is not used until the next Connect; an open connection is dropped here
            // and is not reopened.
            set 
            { 
                this.address = value; 
                if(this.IsConnected)
                {
                    this.Disconnect();
                }
            }
        }

        public int Port
        {
            get { return this.port; }
            set 
            { 
                this.port = value;
                if (this.IsConnected)
                {
                    this.Disconnect();
                }
            }
        }

        public ConnectionType ConnectType
        {
            get { return this.connectionType; }
            set 
            { 
                this.connectionType = value;
                if(this.IsConnected)
                {
                    this.Disconnect();
                }
            }
        }

        public bool IsConnected
        {
            // False both when no client exists and when the client reports the link as down.
            get { return (this.connectionClient != null && this.connectionClient.IsConnected); }
        }

        public bool IsLocal 
        {
            get { return this.connectionClient.IsLocal; }
        }

        public bool IsStarted 
        {
            get 
            {
                if (this.connectionClient == null || !(this.connectionClient.IsConnected))
                {
                    return false;
                }

                // Each read of this property sends a Status command and waits for the reply.
                string result = this.SendCommand("Status");

                if (result == string.Empty)
                {
                    return false;
                }

                CommandStatus status = Appliance.ErrorFromResult(result);
                if (status == CommandStatus.InternalError || status == CommandStatus.UnableToConnect)  // Driven to a state where the appliance does not recognize commands, or the connection failed.
                {
                    return false;
                }

                // A reply without a State field gives an empty string here, which is not
                // "NotStarted", so the property returns true in that case.
                if (Appliance.GetField(result, "State").Equals("NotStarted"))
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsSchedulerStarted
        {
            get
            {
                if (this.connectionClient == null || !(this.connectionClient.IsConnected))
                {
                    return false;
                }

                string result = this.SendCommand("Status");

                if (result == string.Empty)
                {
                    return false;
                }

                CommandStatus status = Appliance.ErrorFromResult(result);
                if (status == CommandStatus.InternalError || status == CommandStatus.UnableToConnect)  // Driven to a state where the appliance does not recognize commands, or the connection failed.
                {
                    return false;
                }

                // Both scheduler states and all three scheduler capabilities are checked, so a
                // running scheduler still reads as false on a device whose capability set lacks
                // any of them.
                if (Appliance.GetField(result, "Scheduler").Equals("NotStarted") || Appliance.GetField(result, "Scheduler").Equals("Undefined")
                    || this.capabilities.IsSupported(Capability.Scheduler_Control) != Appliance.CommandStatus.OK
                    || this.capabilities.IsSupported(Capability.Scheduler_Layout) != Appliance.CommandStatus.OK
                    || this.capabilities.IsSupported(Capability.Scheduler_Window) != Appliance.CommandStatus.OK)
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsOpxBoard
        {
            get
            {
                // True only when the capability set is supported and, of the six source types
                // checked, IPSource is the only one reported as OK.
                return (this.capabilities.Supported &&
                       this.capabilities.IsSupported(Capability.Source_Application) != CommandStatus.OK &&
                       this.capabilities.IsSupported(Capability.Source_HTML) != CommandStatus.OK &&
                       this.capabilities.IsSupported(Capability.Source_Image) != CommandStatus.OK &&
                       this.capabilities.IsSupported(Capability.Source_Input) != CommandStatus.OK &&
                       this.capabilities.IsSupported(Capability.Source_VLC) != CommandStatus.OK &&
                       this.capabilities.IsSupported(Capability.Source_IPSource) == CommandStatus.OK);
            }
        }

        public bool IsNTPEnabled
        {
            get
            {
                // Sends GetDateTime on every read without checking the connection. The comparison
                // below is exact and case-sensitive, so any reply other than "YES", including a
                // missing field, gives false.
                string result = this.SendCommand("GetDateTime");
                string ntpEnabled = GetField(result, "NTP Enabled");
                if (ntpEnabled == "YES")
                {
                    return (true);
                }
                else
                {
                    return (false);
                }
            }
        }



        public NetworkAPICapabilities Capabilities
        {
            get { return (this.capabilities); }
        }

        #endregion


 
        #region Helper Functions

        /// <summary>
        /// Parses input as a name of enum T, ignoring case, and returns defaultValue when
        /// Enum.Parse throws on a null, empty or unknown name. Enum.Parse also accepts numeric
        /// text, so "5" turns into (T)5 even when T defines no such member.
        /// </summary>
        public static T EnumTryParse<T>(string input, T defaultValue) where T : struct
        {
          
            T result = default(T);
            try
            {
                result = (T)Enum.Parse(defaultValue.GetType(), input, true);
            }
            catch
            {
                result = defaultValue;
            }
            return result;
        }


        /// <summary>
        /// Searches a reply for the first line whose text before the first colon starts with field,
        /// ignoring case, and returns the trimmed rest of that line. For "State:
        /// Started\r\nPosition: 0,0" and field "State" it returns "Started". Because the match is
        /// by prefix, field "State" would also match a line "StateX: 1".
        /// </summary>
        public static string GetField(string text, string field)
        {
            // Only "\r\n" and "\n\r" split lines. A reply that uses bare "\n" stays one line, and
            // the first colon in it decides the match.
            string[] lines = text.Split(new string[] { "\r\n", "\n\r" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                int i = line.IndexOf(":");
                if (i > -1)
                {
                    string colType = line.Substring(0, i);
                    if (colType.StartsWith(field, StringComparison.OrdinalIgnoreCase))
                    {
                        // Everything after the first colon is kept, so a value that itself
                        // contains colons comes back whole.
                        return line.Substring(i + 1).Trim();
                    }
                }
            }
            // An empty string also comes back when no line matches, so callers cannot tell a
            // missing field from an empty value.
            return string.Empty;

        }


        #endregion

        #endregion

        #region API Methods

        /// <summary>
        /// These name checks all delegate to IsValidName, so sources, layouts, RTSP servers,
        /// encoders and recordings share one naming rule.
        /// </summary>
        public static bool IsValidSourceName(string sourceName)
        {
            return IsValidName(sourceName);
        }

        public static bool IsValidLayoutName(string layoutName)
        {
            return IsValidName(layoutName);
        }

        public static bool IsValidRtspServerName(string rtspServerName)
        {
            return IsValidName(rtspServerName);
        }

        public static bool IsValidEncoderName(string encoderName)
        {
            return IsValidName(encoderName);
        }

        public static bool IsValidRecordingName(string recordingName)
        {
            return IsValidName(recordingName);
        }

        /// <summary>
        /// Reconnects with the password from the most recent Connect attempt and the current
        /// ConnectType.
        /// </summary>
        public CommandStatus Connect()
        {
            return Connect(this.lastUsedPassword);
        }

        public CommandStatus Connect(string password)
        {
            return Connect(password, this.connectionType);
        }

        public CommandStatus Connect(string password, Appliance.ConnectionType type)
        {
            lock (this.lockConnectionObject)
            {
                // Stored before the attempt, so it is kept even if this attempt fails.
                this.lastUsedPassword = password;

                // Clears any earlier cancel request so it cannot end this attempt. The loop below
                // resets the flag again when it acts on a request.
                this.connectionAttemptCanceled = false;

                try
                {
                    // Called before connectionClient is used; the next line calls Connect on the
                    // client this leaves in place.
                    this.ConnectionInitialize(type);
                    this.connectionClient.Connect(this.address, this.port);

                    // Block until the connection is established.
                    int time = ConnectionTimeout;
                    // Polls every 100 ms until the client reports connected. A cancel request
                    // returns ConnectionCanceled, and a spent budget returns UnableToConnect with
                    // the client still attached.
                    do
                    {
                        if (this.connectionAttemptCanceled)
                        {
                            this.connectionAttemptCanceled = false;
                            return (CommandStatus.ConnectionCanceled);
                        }

                        Thread.Sleep(100);
                        time -= 100;
                        if (time <= 0)
                        {
                            return (CommandStatus.UnableToConnect);
                        }
                    } while (this.connectionClient == null || !(this.connectionClient.IsConnected));

                    // Connected is raised as soon as the link is up, before any password exchange,
                    // so handlers run even for attempts that later end with InvalidPassword.
                    if (this.EventConnected != null)
                    {
                        if (this.IsConnected)
                        {
                            this.EventConnected(this, new EventArgs());
                        }
                    }
                    // Look for a password prompt
                    StringBuilder sb = new StringBuilder();
                    // Collects incoming text until its trimmed end is ":" (a prompt waiting for
                    // input) or ">" (a command prompt), drawing on the same time budget as the
                    // connection wait.
                    do
                    {
                        sb.Append(this.connectionClient.Receive());
                        Thread.Sleep(100);
                        time -= 100;
                        if (time <= 0)
                        {
                            return (CommandStatus.UnableToConnect);
                        }
                    } while (!(sb.ToString().Trim().EndsWith(":")) && (!(sb.ToString().Trim().EndsWith(">"))));

                    // Only a text ending in "Password:" gets the password, followed by CRLF. The
                    // reply is then read into a fresh buffer, so only text after the password
                    // decides the outcome.
                    if (sb.ToString().TrimEnd().EndsWith("Password:"))
                    {
                        this.connectionClient.Send(password + "\r\n");
                        sb = new StringBuilder();
                        do
                        {
                             sb.Append(this.connectionClient.Receive());
                             Thread.Sleep(100);
                             time -= 100;
                             if (time <= 0)
                             {
                                 return (CommandStatus.UnableToConnect);
                             }
                        } while (!(sb.ToString().Trim().EndsWith(":")) && !(sb.ToString().Trim().EndsWith(">")));
                    }

                    // If we see what appears to be a command prompt, we're goood to go!
                    if (sb.ToString().TrimEnd().EndsWith(">"))
                    {
                        // A ">" prompt means the session is ready. Capabilities are fetched from
                        // the device here, while the connection lock is still held.
                        this.capabilities = new NetworkAPICapabilities(this);
                        return (CommandStatus.OK);
                    }
                    else
                    {
                        // Any other ending, such as a second prompt ending in ":", is treated as a
                        // rejected password. The client is unhooked from the re-fire handlers and
                        // dropped without raising Disconnected.
                        this.connectionClient.ReceiveEvent -= new ReceiveEventHandler(ReceiveEvent_ReFire);
                        this.connectionClient.SendEvent -= new SendEventHandler(SendEvent_ReFire);
                        this.connectionClient = null;
                        return (CommandStatus.InvalidPassword);
                    }
                }
                catch
                {
                }
                // Reached only when something inside the try throws. The client is unhooked and
                // discarded the same way and the attempt reports UnableToConnect.
                this.connectionClient.ReceiveEvent -= new ReceiveEventHandler(ReceiveEvent_ReFire);
                this.connectionClient.SendEvent -= new SendEventHandler(SendEvent_ReFire);
                this.connectionClient = null;
                return (CommandStatus.UnableToConnect);
            }
        }

        /// <summary>
        /// Unhooks the re-fire handlers before disconnecting the client. Disconnected is raised
        /// even when there was no client, and the result is OK in every case.
        /// </summary>
        public CommandStatus Disconnect()
        {
            if (this.connectionClient != null)
            {
                this.connectionClient.ReceiveEvent -= new ReceiveEventHandler(ReceiveEvent_ReFire);
                this.connectionClient.SendEvent -= new SendEventHandler(SendEvent_ReFire);
                this.connectionClient.Disconnect();
                this.connectionClient = null;
            }
            if (this.EventDisconnected != null)
            {
                this.EventDisconnected(this, EventArgs.Empty);
            }
            return (CommandStatus.OK);
        }

        #region Device Functions

        /// <summary>
        /// Reads the OutputLayout field of the Output reply, such as "2x3", as columns by rows,
        /// giving Size(2, 3). Only a lowercase 'x' separates the two numbers.
        /// </summary>
        public CommandStatus GetOutputLayout(out Size layoutSize)
        {
            layoutSize = new Size();
            string result = this.SendCommand("Output");
            CommandStatus status = Appliance.ErrorFromResult(result);
            // An UnknownError from ErrorFromResult is taken to mean the reply holds no recognized
            // status, so it is parsed as data. Any other status is returned as it is. The same
            // test is used by the other readers below.
            if (CommandStatus.UnknownError != status)
            {
                return (status);
            }
            string layoutString = GetField(result, "OutputLayout");
            string[] split = layoutString.Split(new char[] { 'x' });
 
            try
            {
                layoutSize = new Size(Convert.ToInt32(split[0]), Convert.ToInt32(split[1]));
            }
            catch
            {
                // A missing field gives an empty first part, which Convert.ToInt32 rejects, so the
                // failure is reported as InternalError.
                return (CommandStatus.InternalError);
            }
            return (CommandStatus.OK);
        }

        /// <summary>
        /// Sends, for example, "SetOutputLayout 2x3". The device status is returned as-is after the
        /// OutputLayouts capability check.
        /// </summary>
        public CommandStatus SetOutputLayout(Size layoutSize)
        {
            CommandStatus result = this.capabilities.IsSupported(Capability.OutputLayouts);

            if (CommandStatus.OK != result)
            {
                return result;
            }
            string command = "SetOutputLayout " + layoutSize.Width + "x" + layoutSize.Height;
            result = ErrorFromResult(SendCommand(command));
            return (result);
        }

        /// <summary>
        /// Needs both OutputLayouts and OutputLayout_Bezel. For a 2x3 layout with bezels 10 and 12
        /// it sends "SetOutputLayout 2x3 /HB:10 /VB:12".
        /// </summary>
        public CommandStatus SetOutputLayout(Size layoutSize, int horizontalBezel, int verticalBezel)
        {

            CommandStatus result = this.capabilities.IsSupported(Capability.OutputLayouts);

            if (CommandStatus.OK != result)
            {
                return result;
            }

            result = this.capabilities.IsSupported(Capability.OutputLayout_Bezel);
            if (CommandStatus.OK != result)
            {
                return result;
            }

            string command = "SetOutputLayout " + layoutSize.Width + "x" + layoutSize.Height + " /HB:" + horizontalBezel + " /VB:" + verticalBezel;
            result = ErrorFromResult(SendCommand(command));
            return (result);

        }

        /// <summary>
        /// Each non-empty reply line, such as "2x2" or "3X1", becomes one Size. If any line fails
        /// to parse, the result is InternalError and layouts stays null.
        /// </summary>
        public CommandStatus GetOutputLayouts(out Size[] layouts)
        {
            layouts = null;

            CommandStatus result = this.capabilities.IsSupported(Capability.OutputLayouts);

            if (CommandStatus.OK != result)
            {
                return result;
            }
            string output = this.SendCommand("GetOutputLayouts");
            CommandStatus status = Appliance.ErrorFromResult(output);
            if (CommandStatus.UnknownError != status)
            {
                return (status);
            }
            try
            {
                string[] outputs = output.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                List<Size> list = new List<Size>(outputs.Length);
                foreach (string s in outputs)
                {
                    string[] layoutString = s.Split(new char[] { 'x', 'X' }, StringSplitOptions.RemoveEmptyEntries);
                    list.Add(new Size(Convert.ToInt32(layoutString[0]), Convert.ToInt32(layoutString[1])));
                }
                layouts = list.ToArray();
            }
            catch
            {
                return (CommandStatus.InternalError);
            }
            return (CommandStatus.OK);
        }

        /// <summary>
        /// Parses the Mode field of the Output reply. "1920x1080@60" splits on 'x' and '@' into
        /// 1920, 1080 and 60, giving resolution 1920x1080 and refresh 60. A missing or short field
        /// ends in InternalError with both outputs left at zero.
        /// </summary>
        public CommandStatus GetMode(out Size resolution, out int refresh)
        {
            refresh = 0;
            resolution = new Size(0, 0);

            CommandStatus result = this.capabilities.IsSupported(Capability.Output);

            if (CommandStatus.OK != result)
            {
                return result;
            }

            string data = this.SendCommand("Output");
            CommandStatus status = Appliance.ErrorFromResult(data);
            if (CommandStatus.UnknownError != status)
            {
                return (status);
            }

            try
            {
                string modeString = GetField(data, "Mode");
                string[] split = modeString.Split(new char[] { 'x', '@' });
                resolution = new Size(Convert.ToInt32(split[0]), Convert.ToInt32(split[1]));
                refresh = Convert.ToInt32(split[2]);
            }
            catch
            {
                return (CommandStatus.InternalError);
            }

            return (CommandStatus.OK);
        }

        /// <summary>
        /// Sends "SetMode" with the mode index, such as "SetMode 3". The index refers to the list
        /// GetModes returns.
        /// </summary>
        public CommandStatus SetMode(int modeIndex)
        {
            CommandStatus result = this.capabilities.IsSupported(Capability.Modes);
            if (CommandStatus.OK != result)
            {
                return result;
            }

            string command = "SetMode " + modeIndex.ToString();
            result = ErrorFromResult(SendCommand(command));
            return (result);
        }



        /// <summary>
        /// All three capabilities must be OK even when tenBitModeEnabled is false. Index 3 with
        /// decimation 2 and ten-bit on sends "SetMode 3 /CD:2 /10Bit".
        /// </summary>
        public CommandStatus SetMode(int modeIndex, int colorDecimation, bool tenBitModeEnabled)
        {
            // check for supported Modes.
            CommandStatus result = this.capabilities.IsSupported(Capability.Modes);
            if (CommandStatus.OK != result)
            {
                return result;
            }

            // check for supported Mode_ColDecimation
            result = this.capabilities.IsSupported(Capability.Mode_ColorDecimation);
            if (CommandStatus.OK != result)
            {
                return result;
            }

            // check for supported Mode_TenBitMode
            result = this.capabilities.IsSupported(Capability.Mode_TenBitMode);
            if (CommandStatus.OK != result)
            {
                return result;
            }

            string command = "SetMode " + modeIndex.ToString() + " /CD:" + colorDecimation.ToString();
            if (tenBitModeEnabled)
            {
                command = command + " /10Bit";
            }

            result = ErrorFromResult(SendCommand(command));
            return (result);
        }

        public CommandStatus GetModes(out string[] modes)
        {
            modes = null;

            CommandStatus result = this.capabilities.IsSupported(Capability.Modes);
            if (CommandStatus.OK != result)
            {
                return result;
            }


            // The reply lines are passed back unparsed, one string per non-empty line.
            string data = this.SendCommand("GetModes");
            CommandStatus status = Appliance.ErrorFromResult(data);
            if (CommandStatus.UnknownError != status)
            {
                return status;
            }
            try
            {
                string[] lines = data.Split(new char[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
                modes = lines;
            }
            catch
            {
                return (CommandStatus.InternalError);
            }

            return (CommandStatus.OK);
        }

        /// <summary>
        /// Works out the pixel size of the whole output in one of three ways: from per-display
        /// Position and TotalSize blocks, from a single TotalSize field, or from mode resolution
        /// times layout grid.
        /// </summary>
        public CommandStatus GetTotalSize(out Size totalSize)
        {
            totalSize = new Size();

            string data = this.SendCommand("Output");
            CommandStatus status = Appliance.ErrorFromResult(data);
            if (CommandStatus.UnknownError != status)
            {
                return (status);
            }
            if (data.Contains("Display"))
            {
                // The reply is cut at each "Display". Every chunk, including any text before the
                // first "Display", must carry a two-part Position or the method returns
                // InternalError.
                string[] displayData = data.Split(new string[] { "Display" }, StringSplitOptions.RemoveEmptyEntries);
                List<Point> points = new List<Point>();
                foreach (string dd in displayData)
                {
                    // Each display adds its top-left corner and its bottom-right corner (position
                    // plus TotalSize) to the point list.
                    string posString = GetField(dd, "Position");
                    string[] pos = posString.Split(new char[] { ',' });
                    if (pos.Length == 2)
                    {
                        try
                        {
                            Int32 x = Convert.ToInt32(pos[0]);
                            Int32 y = Convert.ToInt32(pos[1]);
                            points.Add(new Point(x, y));
                            string[] size = Appliance.GetField(dd, "TotalSize").Split(new char[] { 'x' });
                            Int32 right = x + Convert.ToInt32(size[0]);
                            Int32 bottom = y + Convert.ToInt32(size[1]);
                            points.Add(new Point(x, y));
                            points.Add(new Point(right, bottom));
                        }
                        catch
                        {
                            return (CommandStatus.InternalError);
                        }
                    }
                    else
                    {
                        return (CommandStatus.InternalError);
                    }
                }

                // Starting from the first point, the loop finds the largest and smallest x and y
                // over all corners.
                int farthestNegativeX = points[0].X;
                int farthestNegativeY = points[0].Y;
                Size total = new Size(points[0].X, points[0].Y);

                foreach (Point p in points)
                {
                    total.Width = Math.Max(total.Width, p.X);
                    total.Height = Math.Max(total.Height, p.Y);

                    farthestNegativeX = Math.Min(farthestNegativeX, p.X);
                    farthestNegativeY = Math.Min(farthestNegativeY, p.Y);
                }
                // Width is |min x| + max x, and height likewise. Displays at 0,0 and -1920,0, each
                // 1920x1080, give min (-1920, 0) and max (1920, 1080), so the total is 3840x1080.
                totalSize = new Size(Math.Abs(farthestNegativeX) + total.Width, Math.Abs(farthestNegativeY) + total.Height);
            }

            else
            {
                // Without display blocks, a TotalSize field such as "3840x2160" is used directly.
                string totalSizeString = Appliance.GetField(data, "TotalSize");
                if (totalSizeString != string.Empty)
                {
                    // Check if display masking is turned on. 

                    if (data.Contains("Display") == false)
                    {
                        string[] ts = totalSizeString.Split(new char[] { 'x' });
                        try
                        {
                            totalSize = new Size(Convert.ToInt32(ts[0]), Convert.ToInt32(ts[1]));
                        }
                        catch
                        {
                            return (CommandStatus.InternalError);
                        }
                    }
                    else
                    {

                        string[] displays = new string[] { "Display" };
                        string[] displayData = data.Split(displays, StringSplitOptions.None);



                        string size = String.Empty;
                        string pos = String.Empty;

                        int tileWrMin = 0;
                        int tileWrMax = 0;
                        int tileHrMin = 0;
                        int tileHrMax = 0;


                        foreach (string dd in displayData)
                        {
                            size = Appliance.GetField(dd, "TotalSize");
                            pos = Appliance.GetField(dd, "Position");

                            if (size != String.Empty && pos != String.Empty)
                            {
                                string[] sizeString = size.Split(new char[] { 'x' });
                                string[] posString = pos.Split(new char[] { ',' });

                                try
                                {
                                    if (Convert.ToInt32(posString[0]) < tileWrMin)
                                    {
                                        tileWrMin = Convert.ToInt32(posString[0]);
                                    }
                                    if (Convert.ToInt32(posString[1]) < tileHrMin)
                                    {
                                        tileHrMin = Convert.ToInt32(posString[1]);
                                    }

                                    if ((Convert.ToInt32(posString[0]) + Convert.ToInt32(sizeString[0])) > tileWrMax)
                                    {
                                        tileWrMax = Convert.ToInt32(posString[0]) + Convert.ToInt32(sizeString[0]);
                                    }

                                    if ((Convert.ToInt32(posString[1]) + Convert.ToInt32(sizeString[1])) > tileHrMax)
                                    {
                                        tileHrMax = Convert.ToInt32(posString[1]) + Convert.ToInt32(sizeString[1]);
                                    }
                                }
                                catch
                                {
                                    return (CommandStatus.InternalError);
                                }
                            }

                        }
                        totalSize = new Size((tileWrMax - tileWrMin), (tileHrMax - tileHrMin));

                    }
                }
                else
                {
                    // With neither display blocks nor TotalSize, the size is mode resolution times
                    // layout grid. A 1920x1080 mode on a 2x2 layout gives 3840x2160. Any failure
                    // from either call is returned unchanged.
                    Size modeSize = new Size();
                    int modeRefresh = 0;
                    status = GetMode(out modeSize, out modeRefresh);
                    if (status != CommandStatus.OK)
                    {
                        return (status);
                    }

                    Size layoutSize = new Size();
                    status = GetOutputLayout(out layoutSize);
                    if (status != CommandStatus.OK)
                    {
                        return (status);
                    }
                    totalSize = new Size(layoutSize.Width * modeSize.Width, layoutSize.Height * modeSize.Height);
                }

            }
            return (CommandStatus.OK);

        }


        /// <summary>
        /// Asks for one output at a time, starting at index 0, until the device answers
        /// InvalidIndex. On an error return, the list keeps the rectangles collected so far.
        /// </summary>
        public CommandStatus GetMonitorPositions(out List<Rectangle> monitorPositions)
        {
            monitorPositions = new List<Rectangle>();

            int outputId = 0;
            // The loop ends only by a return: InvalidCommand hands off to the legacy path,
            // InvalidIndex ends with OK, and a malformed reply gives InternalError.
            while (true)
            {
                string monitorPositionString = this.SendCommand("GetMonitorPosition " + outputId.ToString());
                CommandStatus result = Appliance.ErrorFromResult(monitorPositionString);

                // First, let's check if the command is supported.  If it is not, we'll try the legacy methods.
                if (CommandStatus.InvalidCommand == result)
                {
                    return (GetMonitorPositionsLegacy(out monitorPositions));
                }
                if (CommandStatus.InvalidIndex == result)
                {
                    // We've reached the last output so we're done.
                    return (CommandStatus.OK);
                }

                // It looks like we get a top left and bottom right.
                string[] split = monitorPositionString.Split(new char[] { ',' });
                // The reply is read as left,top,right,bottom. "1920,0,3840,1080" becomes
                // Rectangle(1920, 0, 1920, 1080), since width and height are the right and bottom
                // edges minus the left and top.
                if (split.Length == 4)
                {
                    try
                    {
                        int left = Convert.ToInt32(split[0]);
                        int top = Convert.ToInt32(split[1]);
                        int width = Convert.ToInt32(split[2]) - left;
                        int height = Convert.ToInt32(split[3]) - top;
                        monitorPositions.Add(new Rectangle(left, top, width, height));
                    }
                    catch
                    {
                        return (CommandStatus.InternalError);
                    }
                }
                else
                {
                    return (CommandStatus.InternalError);
                }
                outputId++;
            }

        }


        #endregion

        #region Source functions

        /// <summary>
        /// Makes no capability check; whatever status ErrorFromResult finds in the reply is
        /// returned.
        /// </summary>
        public CommandStatus DeleteSource(string sourceName)
        {
            string result = SendCommand("DeleteSource \"" + sourceName + "\"");
            return (ErrorFromResult(result));
        }

        /// <summary>
        /// Each source type needs its own capability. The result starts as InvalidParameters, so a
        /// type not handled in the switch returns that without sending anything. For a VLC source
        /// named Lobby the command is: CreateSource "Lobby" VLC.
        /// </summary>
        public CommandStatus CreateSource(string sourceName, SourceSettings.SourceType sourceType)
        {
            string command = "CreateSource \"" + sourceName + "\" ";
            CommandStatus result = CommandStatus.InvalidParameters;

            string strType = string.Empty;
            switch(sourceType)
            {
                case SourceSettings.SourceType.VLC:
                    result = this.capabilities.IsSupported(Capability.Source_VLC);
                    strType = (Appliance.CommandStatus.OK == result) ? "VLC" : string.Empty;
                    break;
                case SourceSettings.SourceType.Image:
                    result = this.capabilities.IsSupported(Capability.Source_Image);
                    strType = (Appliance.CommandStatus.OK == result) ? "Image" : string.Empty;
                    break;
                case SourceSettings.SourceType.Application:
                    result = this.capabilities.IsSupported(Capability.Source_Application);
                    strType = (Appliance.CommandStatus.OK == result) ? "Application" : string.Empty;
                    break;
                case SourceSettings.SourceType.HTML:
                    result = this.capabilities.IsSupported(Capability.Source_HTML);
                    strType = (Appliance.CommandStatus.OK == result) ? "HTML" : string.Empty;
                    break;
                case SourceSettings.SourceType.IPSource:
                    result = this.capabilities.IsSupported(Capability.Source_IPSource);
                    strType = (Appliance.CommandStatus.OK == result) ? "IPSource" : string.Empty;
                    break;
            }

            if (CommandStatus.OK != result)
            {
                return (result);
            }

            result = ErrorFromResult(SendCommand(command + strType));
            return (result);
        }

        public CommandStatus GetSources(out string[] sources)
        {
            string data = SendCommand("Source");
            CommandStatus status = ErrorFromResult(data);
            if (CommandStatus.UnknownError != status)
            {
                sources = null;
                return (status);
            }
           
            // Splitting on CR, LF and double quotes strips the quotes around names. On failure,
            // sources is set to null.
            sources = data.Split(new char[] { '\r', '\n', '"' }, StringSplitOptions.RemoveEmptyEntries);
            // Array.Sort uses the default string comparer, and GetSource depends on this sorted
            // order for its binary search.
            System.Array.Sort(sources);
            
            return (CommandStatus.OK);
        }

        /// <summary>
        /// Looks the name up in the sorted list with a case-insensitive, current-culture binary
        /// search. A match builds a Source from the caller's sourceName spelling. A GetSources
        /// failure and a missing name both give NotFound.
        /// </summary>
        public CommandStatus GetSource(string sourceName, out Source source)
        {
            source = null;
            string[] sources;
            if (CommandStatus.OK == GetSources(out sources))
            {
                CaseInsensitiveComparer comparer = new CaseInsensitiveComparer(System.Globalization.CultureInfo.CurrentCulture);
                int result = System.Array.BinarySearch(sources, sourceName, comparer);
                if (result >= 0)
                {
                    source = new Source(this, sourceName);
                    return (CommandStatus.OK);
                }
            }

            return (CommandStatus.NotFound);
        }

        #endregion

        #endregion
    }
}
