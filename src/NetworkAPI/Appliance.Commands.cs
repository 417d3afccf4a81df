/*
 * Wraps the appliance's text command protocol in typed methods that return a CommandStatus. Each
 * method builds a command string, often after a check through the capabilities object, sends it
 * with SendCommand, and maps the reply through ErrorFromResult. When ErrorFromResult classifies a
 * reply as UnknownError, the code treats the reply as a data payload rather than a failure. That
 * payload is then split on line breaks and quotes, or read as name/value pairs through GetFields
 * and GetField. Some getters build on others: GetRecording relies on the sorted list from
 * GetRecordingNames, and GetLayout searches the list from GetLayouts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace NetworkAPI {
  public partial class Appliance {
    /// <summary>
    /// A failed capability check returns its own status before anything is sent, as in every method
    /// that starts this way. Both names are wrapped in double quotes so a name with spaces stays
    /// one argument.
    /// </summary>
    public CommandStatus RenameRecording (string originalRecordingName, string newRecordingName) {
      CommandStatus status = capabilities.IsSupported (Capability.Recording);
      if (status != CommandStatus.OK) return status;
      string command = "RenameRecording \"" + originalRecordingName + "\" \"" + newRecordingName + "\"";
      string result = SendCommand(command);
      status = ErrorFromResult(result);
      return status;
    }

    public CommandStatus DeleteRecording (string recordingName) {
      CommandStatus status = capabilities.IsSupported (Capability.Recording);
      if (status != CommandStatus.OK) return status;
      string command = "DeleteRecording \"" + recordingName + "\"";
      string result = SendCommand (command);
      status = ErrorFromResult(result);
      return status;
    }

    /// <summary>
    /// recordingNames stays null unless the device answers with data. Splitting on CR, LF and the
    /// quote character with RemoveEmptyEntries turns a reply like "A" CRLF "B" into {A, B}.
    /// </summary>
    public CommandStatus GetRecordingNames (out string[] recordingNames) {
      recordingNames = null;
      CommandStatus status = capabilities.IsSupported (Capability.Recording);
      if (status != CommandStatus.OK) return status;

      string result = SendCommand ("Recording");
      status = ErrorFromResult(result);
      // Here UnknownError means the reply matched no error code, so the reply is the name list
      // itself.
      if (status == CommandStatus.UnknownError) { // Success
        recordingNames = result.Split (new char[] { '\r', '\n', '"' }, StringSplitOptions.RemoveEmptyEntries);
        // The list is sorted so that GetRecording can binary search it.
        Array.Sort (recordingNames);
        status = CommandStatus.OK; // all OK
      }

      return status;
    }

    /// <summary>
    /// Existence is checked by fetching the whole name list and searching it. If the list cannot be
    /// fetched or the name is absent, the result is NotFound, not the underlying error. The
    /// Recording is built with the caller's spelling of the name.
    /// </summary>
    public CommandStatus GetRecording (string recordingName, out Recording recording) {
      recording = null;
      CommandStatus status = capabilities.IsSupported (Capability.Recording);
      if (status != CommandStatus.OK) return status;

      // Starts as NotFound, so every path below that does not find the name reports a missing
      // recording.
      status = CommandStatus.NotFound;
      String[] recordingNames;
      if (GetRecordingNames (out recordingNames) == CommandStatus.OK) {
        CaseInsensitiveComparer comparer = new CaseInsensitiveComparer (CultureInfo.CurrentCulture);
        // BinarySearch returns a non-negative index only on a match, and it depends on the
        // ordering made in GetRecordingNames.
        if (Array.BinarySearch (recordingNames, recordingName, comparer) >= 0) {
          recording = new Recording (this, recordingName);
          status = CommandStatus.OK;
        }
      }

      return status;
    }

    /// <summary>
    /// Only a failed capability check leaves settings null. The object is allocated before the
    /// command is sent, so a device error still hands back an empty RecordingSettings.
    /// </summary>
    public CommandStatus GetRecordingSettings (string recordingName, out RecordingSettings settings) {
      settings = null;
      CommandStatus status = capabilities.IsSupported (Capability.Recording);
      if (status != CommandStatus.OK) return status;

      settings = new RecordingSettings ();
      string command = "Recording \"" + recordingName + "\"";

      string result = SendCommand (command);
      status = ErrorFromResult(result);
      if (status == CommandStatus.UnknownError) { // Success
        // GetFields yields one row per name/value pair, with the name in column 0 and the value in
        // column 1.
        string[,] fields = GetFields (result);
        settings.RecordingName = recordingName;

        // Length counts every cell of the two-column array, so halving it gives the row count. For
        // example, 3 pairs give Length 6 and rows 0 to 2.
        for (int i = 0; i < (fields.Length / 2); i++) {
          // A value equal to the name of one of these three statuses marks a setting the device
          // could not report. It is skipped, so that property keeps its default.
          if ((fields [i, 1] == CommandStatus.Unsupported.ToString ()) ||
            (fields [i, 1] == CommandStatus.NotSupported.ToString ()) ||
            (fields [i, 1] == CommandStatus.InvalidParameters.ToString ()))
            continue;
          // Field names not listed fall through to the default case and are ignored.
          switch (fields [i, 0]) {
            case "FilePath":
              settings.FilePath = fields [i, 1];
              break;
            case "FileName":
              settings.FileName = fields [i, 1];
              break;
            case "FileSplitLengthTime":
              // Convert.ToInt32 throws a FormatException on non-numeric text, and the exception
              // reaches the caller.
              settings.FileSplitLengthTime = Convert.ToInt32 (fields [i, 1]);
              break;
            case "Username":
              settings.Username = fields [i, 1];
              break;
            case "Password":
              settings.Password = fields [i, 1];
              break;
            case "RecordingState":
              settings.State = RecordingSettings.ConvertLabelStringToState (fields [i, 1]);
              break;
            case "EncoderName":
              settings.EncoderSettings.EncoderName = fields [i, 1];
              break;
            case "Source":
              settings.EncoderSettings.SourceName = fields [i, 1];
              break;
            case "Region": {
                // Region arrives as four comma-separated parts, a,b,c,d, passed to EncoderRegion
                // in that order. The lone token Default fills all four with Default.
                string[] region = fields [i, 1].Split (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (region.Length == 1 && region[0] == "Default") {
                  settings.EncoderSettings.Region = new EncoderSettings.EncoderRegion ("Default", "Default",
                    "Default", "Default");
                  break;
                }
                settings.EncoderSettings.Region = new EncoderSettings.EncoderRegion (region[0], region[1],
                  region[2], region[3]);
                break;
              }
            case "FrameSize": {
                // FrameSize is a width,height pair, or the lone token Default for both.
                string[] frameSize = fields [i, 1].Split (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (frameSize.Length == 1 && frameSize[0] == "Default") {
                  settings.EncoderSettings.FrameWidth = "Default";
                  settings.EncoderSettings.FrameHeight = "Default";
                  break;
                }
                settings.EncoderSettings.FrameWidth = frameSize[0];
                settings.EncoderSettings.FrameHeight = frameSize[1];
                break;
              }
            case "RateControlMode":
              settings.EncoderSettings.RateControlMode = EncoderSettings.ConvertLabelStringToRateControlMode (fields [i, 1]);
              break;
            case "TargetBitRate":
              settings.EncoderSettings.TargetBitRate = fields [i, 1];
              break;
            case "MaxBitRate":
              settings.EncoderSettings.MaxBitRate = fields [i, 1];
              break;
            case "Quantization": {
                // Quantization is a min,max pair, with Default applied to both when it stands
                // alone.
                string[] qps = fields [i, 1].Split (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (qps.Length == 1 && qps[0] == "Default") {
                  settings.EncoderSettings.QpMin = "Default";
                  settings.EncoderSettings.QpMax = "Default";
                  break;
                }
                settings.EncoderSettings.QpMin = qps[0];
                settings.EncoderSettings.QpMax = qps[1];
                break;
              }
            case "Profile":
              settings.EncoderSettings.H264Profile = EncoderSettings.ConvertLabelStringToH264Profile (fields [i, 1]);
              break;
            case "GOP": {
                // GOP is an I-period,P-period pair, with the same Default shortcut.
                string[] gop = fields [i, 1].Split (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (gop.Length == 1 && gop[0] == "Default") {
                  settings.EncoderSettings.IPeriod = "Default";
                  settings.EncoderSettings.PPeriod = "Default";
                  break;
                }
                settings.EncoderSettings.IPeriod = gop[0];
                settings.EncoderSettings.PPeriod = gop[1];
                break;
              }
            case "BitDepth":
              settings.EncoderSettings.BitDepth = EncoderSettings.ConvertLabelStringToBitDepth (fields [i, 1]);
              break;
            case "Chroma":
              settings.EncoderSettings.Chroma = EncoderSettings.ConvertLabelStringToChroma (fields [i, 1]);
              break;
            case "FrameRate":
              settings.EncoderSettings.FrameRate = EncoderSettings.ConvertLabelStringToFrameRate (fields [i, 1]);
              break;
            case "ShowCursor":
              // True only for the exact, case-sensitive text On. Any other value turns the cursor
              // flag off.
              settings.EncoderSettings.ShowCursor = (fields [i, 1].Equals ("On"));
              break;
            case "EncoderState":
              settings.EncoderSettings.State = EncoderSettings.ConvertLabelStringToEncodingState (fields [i, 1]);
              break;
            default:
              break;
          }
        }
        // Reached only after a data reply. Skipped or unknown fields do not change the OK result.
        status = CommandStatus.OK; // all OK
      }

      return status;
    }

    /// <summary>
    /// Sends the quoted recording name and returns the reply status unchanged.
    /// </summary>
    public CommandStatus StartRecording (string recordingName) {
      CommandStatus status = capabilities.IsSupported (Capability.Recording);
      if (status != CommandStatus.OK) return status;

      string command = "StartRecording  \"" + recordingName + "\"";
      string result = SendCommand(command);
      status = ErrorFromResult(result);
      return status;
    }

    public CommandStatus StopRecording (string recordingName)
    {
      CommandStatus status = capabilities.IsSupported (Capability.Recording);
      if (status != CommandStatus.OK) return status;

      string command = "StopRecording \"" + recordingName + "\"";
      string result = SendCommand(command);
      status = ErrorFromResult(result);
      return status;
    }

    /// <summary>
    /// settings is passed by ref but only read. Each string property is added as a quoted switch
    /// only when it is non-null. /TL is always appended, so paramBuilder is never empty and the
    /// command is always sent. The Unsupported default is therefore always replaced by the reply's
    /// status.
    /// </summary>
    public CommandStatus SetRecordingSettings (string recordingName, ref RecordingSettings settings) {
      CommandStatus status = capabilities.IsSupported (Capability.Recording);
      if (status != CommandStatus.OK) return status;
      status = CommandStatus.Unsupported;

      StringBuilder commandBuilder = new StringBuilder ();
      StringBuilder paramBuilder = new StringBuilder ();
      commandBuilder.Append ("SetRecording \"" + recordingName + "\" ");
      // The encoder name is sent only when EncoderSettings exists and has a name.
      if ((settings.EncoderSettings != null) && (settings.EncoderSettings.EncoderName != null)) {
        paramBuilder.Append (" /E:\"" + settings.EncoderSettings.EncoderName + "\"");
      }
      if (settings.FilePath != null) {
        paramBuilder.Append (" /FilePath:\"" + settings.FilePath + "\"");
      }
      if (settings.FileName != null) {
        paramBuilder.Append (" /FileName:\"" + settings.FileName + "\"");
      }
      // Appended unconditionally, so a split length of 0 still produces " /TL:0".
      paramBuilder.Append (" /TL:" + settings.FileSplitLengthTime.ToString ());
      if (settings.Username != null) {
        paramBuilder.Append (" /Username:\"" + settings.Username + "\"");
      }
      if (settings.Password != null) {
        paramBuilder.Append (" /Password:\"" + settings.Password + "\"");
      }
      if (paramBuilder.ToString ().Length > 0) {
        commandBuilder.Append (paramBuilder.ToString ());
        string command = commandBuilder.ToString ();
        string result = SendCommand (command);
        status = ErrorFromResult (result);
      }
      return status;
    }

    /// <summary>
    /// No capability check is made. layouts is null on any error reply, and unlike recording names
    /// the list is left in device order.
    /// </summary>
    public CommandStatus GetLayouts(out string[] layouts) {
      string result = SendCommand("Layout");

      CommandStatus status = ErrorFromResult(result);
      if (status != CommandStatus.UnknownError) {
        layouts = null;
        return status;
      }

      layouts = result.Split(new char[] { '\r', '\n', '"' }, StringSplitOptions.RemoveEmptyEntries);
      return CommandStatus.OK;
    }

    /// <summary>
    /// Uses a linear, case-insensitive search, so the unsorted list from GetLayouts is enough. A
    /// failure to list layouts also reports NotFound, with layout left null.
    /// </summary>
    public CommandStatus GetLayout (string layoutName, out Layout layout) {
      layout = null;

      String[] layouts;
      if (GetLayouts (out layouts) == CommandStatus.OK) {
        if (Array.Exists (layouts, element => String.Compare (element, layoutName, true) == 0)) {
          layout = new Layout (this, layoutName);
        } else {
          return CommandStatus.NotFound;
        }
        return CommandStatus.OK;
      }
      return CommandStatus.NotFound;
    }

    /// <summary>
    /// layout and windowsList are created before anything is sent. A NotFound result or a window
    /// that fails to parse still hands back a Layout and a possibly partial list. The legacy path
    /// replaces both with its own out values.
    /// </summary>
    public CommandStatus GetLayoutAndWindows(string layoutName, out Layout layout, out List<StreamingWindow> windowsList) {
      layout = new Layout(this, layoutName);
      windowsList = new List<StreamingWindow>();

      CheckConnection();

      // use version that supports listing windows first:
      string layoutResult = SendCommand("Layout \"" + layoutName + "\" /W");

      // see if layout was not found:
      if (ErrorFromResult(layoutResult) == CommandStatus.NotFound) {
        // NotFound is reported as is and does not trigger the legacy fallback.
        return CommandStatus.NotFound;
      }

      // use legacy method if we got invalid paramenters:
      if (ErrorFromResult(layoutResult) == CommandStatus.InvalidParameters) {
        // A device that rejects the /W switch with InvalidParameters is queried through the legacy
        // method instead.
        return GetLayoutAndWindowsLegacy(layoutName, out layout, out windowsList);
      }

      // Windows are labelled "Window 0", "Window 1" and so on, each followed by CRLF. The loop
      // stops at the first missing label, so numbering must run unbroken from 0. For example,
      // "Window 0" CRLF A CRLF "Window 1" CRLF B gives window 0 the text "A" CRLF and window 1 the
      // text "B".
      int windowIndex = 0;
      string nextWindowLabel = "Window 0\r\n";
      while (layoutResult.Contains(nextWindowLabel)) {
        // strip label from window:
        int windowStart = layoutResult.IndexOf(nextWindowLabel) + nextWindowLabel.Length;
        // The next label is built before slicing because it marks where the current window's text
        // ends.
        nextWindowLabel = "Window " + (windowIndex + 1).ToString() + "\r\n";

        // strip label for next window to get latest window:
        string windowString;
        // The trailing CRLF in each label keeps "Window 1" from matching inside "Window 11". The
        // last window runs to the end of the reply.
        if (layoutResult.Contains(nextWindowLabel)) {
          int windowEnd = layoutResult.IndexOf(nextWindowLabel);
          windowString = layoutResult.Substring(windowStart, (windowEnd - windowStart));
        } else {
          windowString = layoutResult.Substring(windowStart);
        }

        // create window:
        StreamingWindow window;
        // The first window that fails to parse aborts the loop with its status. Windows parsed
        // before it stay in windowsList.
        CommandStatus status = StreamingWindow.FromResult(windowIndex, windowString, out window);
        if (status != CommandStatus.OK) {
          return status;
        }
        windowsList.Add(window);

        // look for more:
        ++windowIndex;
      }

      // success:
      return CommandStatus.OK;
    }

    /// <summary>
    /// layoutName is read from the Status reply before the error check, so on failure it holds
    /// whatever GetField returns for the error text.
    /// </summary>
    public CommandStatus GetCurrentLayout(out string layoutName) {

      string result = SendCommand("Status");

      layoutName = GetField(result, "CurrentLayout");
      if (ErrorFromResult(result) != CommandStatus.UnknownError) {
        return ErrorFromResult(result);
      }
      return CommandStatus.OK;
    }

    /// <summary>
    /// Like DeleteLayout and ApplyLayout, sends the quoted name with no capability check and
    /// returns the reply status directly.
    /// </summary>
    public CommandStatus CreateLayout(string layoutName) {
      string command = "CreateLayout \"" + layoutName + "\"";

      string result = SendCommand(command);

      return ErrorFromResult(result);
    }

    public CommandStatus DeleteLayout(string layoutName) {
      string command = "DeleteLayout \"" + layoutName + "\"";

      string result = SendCommand(command);

      return ErrorFromResult(result);
    }

    public CommandStatus ApplyLayout(string layoutName) {
      string command = "ApplyLayout \"" + layoutName + "\"";

      string result = SendCommand(command);

      return ErrorFromResult(result);
    }

    /// <summary>
    /// The board is addressed by its quoted serial number. DHCP sends the /DHCP switch alone;
    /// otherwise address, mask and gateway go as three /IPv4 switches. IPv6 fields are not sent.
    /// </summary>
    public CommandStatus SetSELRAFENBoards(SELRAFENInfo ipinfo) {
      StringBuilder commandBuilder = new StringBuilder ();
      commandBuilder.Append ("SetIPDevice \"" + ipinfo.SerialNumber + "\" ");
      if (ipinfo.UseDHCP) {
        commandBuilder.Append ("/DHCP");
      } else {
        commandBuilder.Append (string.Format ("/IPv4:{0} /IPv4Mask:{1} /IPv4Gateway:{2}", ipinfo.IPv4IPAddress, ipinfo.IPv4SubnetMask, ipinfo.IPv4Gateway));
      }
      string command = commandBuilder.ToString ();

      string result = SendCommand (command);
      return ErrorFromResult (result);
    }

    /// <summary>
    /// On an error reply ipinfo is an empty array, not null.
    /// </summary>
    public CommandStatus GetSELRAFENBoards(out SELRAFENInfo[] ipinfo) {
      List<SELRAFENInfo> selrafenBoards = new List<SELRAFENInfo> ();

      string command = "ipxdevice /all";

      string result = SendCommand(command);
      if (ErrorFromResult(result) != CommandStatus.UnknownError) {
        ipinfo = selrafenBoards.ToArray ();
        return ErrorFromResult(result);
      }

      string[] boardSep = {"HostBoardS/N:"};
      // Splitting on the marker removes it, so each chunk begins with the serial number. Any text
      // before the first marker also becomes a chunk.
      string[] boardResults = result.Split (boardSep, StringSplitOptions.RemoveEmptyEntries);
      foreach (string boardResult in boardResults) {
        SELRAFENInfo selrafenInfo = new SELRAFENInfo ();
        string[,] fields = GetFields (boardResult);
        // The code takes the first name cell from GetFields as the serial number, which is why the
        // field loop starts at row 1.
        selrafenInfo.SerialNumber = fields [0, 0];

        for (int i = 1; i < (fields.Length / 2); i++) {
          switch (fields [i, 0]) {
            case "MacAddress":
              selrafenInfo.MacAddress = fields [i, 1];
              break;
            case "DHCP":
              // Matches only upper-case ON, unlike the On used for ShowCursor.
              selrafenInfo.UseDHCP = fields [i, 1].Equals ("ON");
              break;
            case "IPv4":
              selrafenInfo.IPv4IPAddress = fields [i, 1];
              break;
            case "IPv4SubnetMask":
              selrafenInfo.IPv4SubnetMask = fields [i, 1];
              break;
            case "IPv4Gateway":
              selrafenInfo.IPv4Gateway = fields [i, 1];
              break;
            case "IPv6":
              selrafenInfo.IPv6IPAddress = fields [i, 1];
              break;
            case "IPv6SubnetMask":
              selrafenInfo.IPv6SubnetMask = fields [i, 1];
              break;
            case "IPv6Gateway":
              selrafenInfo.IPv6Gateway = fields [i, 1];
              break;
            case "Firmware":
              selrafenInfo.FirmwareRevision = fields [i, 1];
              break;
            case "ProductName":
              selrafenInfo.ProductName = fields [i, 1];
              break;
            case "Board Temperature":
              selrafenInfo.Temperature = fields [i, 1];
              break;
            default:
              break;
          }
        }

        selrafenBoards.Add (selrafenInfo);
      }

      ipinfo = selrafenBoards.ToArray ();
      return CommandStatus.OK;
    }

    /// <summary>
    /// Each shorter Start overload passes false for its missing flags and ends in the five-flag
    /// version.
    /// </summary>
    public CommandStatus Start() {
      return Start(false, false);
    }

    public CommandStatus Start(bool withoutBackground) {
      return Start(withoutBackground, false);
    }

    public CommandStatus StartScheduler () {
      // The scheduler check is a property rather than a lookup by Capability value.
      CommandStatus status = capabilities.IsSupported_Base_Scheduler;
      if (status != CommandStatus.OK) return status;
      string command = "StartScheduler";
      string result = SendCommand (command);
      return ErrorFromResult (result);
    }

    public CommandStatus StopScheduler () {
      CommandStatus status = capabilities.IsSupported_Base_Scheduler;
      if (status != CommandStatus.OK) return status;
      string command = "StopScheduler";
      string result = SendCommand (command);
      return ErrorFromResult (result);
    }

    public CommandStatus Start(bool withoutBackground, bool windowsAlwaysOnTop) {
      return Start(withoutBackground, windowsAlwaysOnTop, false);
    }

    public CommandStatus Start(bool withoutBackground, bool windowsAlwaysOnTop, bool noWindowsFrame) {
      return Start(withoutBackground, windowsAlwaysOnTop, noWindowsFrame, false);
    }

    public CommandStatus Start(bool withoutBackground, bool windowsAlwaysOnTop, bool noWindowsFrame, bool staticCapture) {
      return Start(withoutBackground, windowsAlwaysOnTop, noWindowsFrame, staticCapture, false);
    }

    /// <summary>
    /// Each requested option is added only if the device reports the matching capability;
    /// unsupported options are dropped and Start is still sent. The three window options sit inside
    /// the NoBackground branch, so they are ignored unless withoutBackground is true and supported.
    /// NoLayout is independent: (false, true, false, false, true) with every capability gives
    /// "Start NoLayout".
    /// </summary>
    public CommandStatus Start (bool withoutBackground, bool windowsAlwaysOnTop, bool noWindowsFrame, bool staticCapture
      , bool noLayout) {
      StringBuilder commandBuilder = new StringBuilder ("Start");
      if (withoutBackground && (capabilities.IsSupported (Capability.Start_NoBackground) == CommandStatus.OK)) {
        commandBuilder.Append (" NoBackground");
        if (windowsAlwaysOnTop && (capabilities.IsSupported (Capability.Start_WindowsAlwaysOnTop) == CommandStatus.OK)) {
          commandBuilder.Append (" WindowsAlwaysOnTop");
        }
        if (noWindowsFrame && (capabilities.IsSupported (Capability.Start_NoWindowsFrame) == CommandStatus.OK)) {
          commandBuilder.Append (" NoWindowsFrame");
        }
        if (staticCapture && (capabilities.IsSupported (Capability.Start_StaticCapture) == CommandStatus.OK)) {
          commandBuilder.Append (" StaticCapture");
        }
      }
      if (noLayout && (capabilities.IsSupported (Capability.Start_NoLayout) == CommandStatus.OK)) {
        commandBuilder.Append (" NoLayout");
      }
      string command = commandBuilder.ToString ();

      string result = SendCommand(command);
      return ErrorFromResult(result);
    }

    /// <summary>
    /// The client disconnects after sending, whatever the reply. The returned status is taken from
    /// the stored reply afterwards.
    /// </summary>
    public CommandStatus Stop() {
      string command = "Stop";
      string result = SendCommand(command);
      connectionClient.Disconnect();
      return ErrorFromResult(result);
    }

    /// <summary>
    /// Only raises the flag while no connection exists; once connected the call has no effect.
    /// </summary>
    public void CancelConnectionAttempt() {
        if (!IsConnected) {
          connectionAttemptCanceled = true;
        }
      }

    /// <summary>
    /// level starts at 1 and keeps that value on an error reply or when the Status reply has no
    /// APILevel field. Non-numeric text makes Convert.ToInt32 throw.
    /// </summary>
    public CommandStatus GetAPILevel(out int level) {
      level = 1;
      string command = "Status";
      string result = SendCommand(command);
      if (ErrorFromResult(result) != CommandStatus.UnknownError) {
        return ErrorFromResult(result);
      }
      string levelString = GetField(result, "APILevel");
      if (levelString != string.Empty)
      {
        level = Convert.ToInt32(levelString);
      }
      return CommandStatus.OK;
    }

    /// <summary>
    /// devices is null on an error reply. Otherwise the reply is split the same way as the
    /// recording names.
    /// </summary>
    public CommandStatus GetSELRAFENDevices (out string[] devices) {
      devices = null;
      string command = "SELRAFENDevice";

      string result = SendCommand(command);

      CommandStatus status = ErrorFromResult(result);
      if (status != CommandStatus.UnknownError) { // not supported/not found
        return status;
      }
      devices = result.Split(new char[] { '\r', '\n', '"' }, StringSplitOptions.RemoveEmptyEntries);
      return CommandStatus.OK;
    }

    /// <summary>
    /// faceNames is null on failure. The error reply is passed through ErrorFromResult a second
    /// time to produce the returned status.
    /// </summary>
    public CommandStatus GetFaceNames (out string[] faceNames) {
      string command = "GetFaceNames";
      string result = SendCommand(command);
      faceNames = null;
      if (ErrorFromResult(result) != CommandStatus.UnknownError) {
        return ErrorFromResult(result);
      }
      faceNames = result.Split(new char[] { '\r', '\n', '"' }, StringSplitOptions.RemoveEmptyEntries);
      return CommandStatus.OK;
    }

    /// <summary>
    /// A NoImages status counts as success. When the reply is literally NoImages, in any case,
    /// images stays null while OK is returned.
    /// </summary>
    public CommandStatus GetApplianceImages(out string[] images) {
      images = null;
      string command = "Image";

      string result = SendCommand(command);
      if (ErrorFromResult(result) != CommandStatus.UnknownError && ErrorFromResult(result) != CommandStatus.NoImages) {
        return ErrorFromResult(result);
      }
      if (!result.Equals("NoImages", StringComparison.CurrentCultureIgnoreCase)) {
          images = result.Split(new char[] { '\r', '\n', '"' }, StringSplitOptions.RemoveEmptyEntries);
      }

      return CommandStatus.OK;
    }

    /// <summary>
    /// The reply text is returned as the path with no trimming or splitting.
    /// </summary>
    public CommandStatus GetApplianceImagePath(out string path) {
      // default path as CommandStatus.OK, empty string path
      path = string.Empty;

      // check capability first:
      CommandStatus commandStatus = capabilities.IsSupported(Capability.Source_Image_Path);
      if (commandStatus != CommandStatus.OK)
            return commandStatus; // supported but failed, or error support check

      string command = "Image /p";

      string result = SendCommand(command);

      if (ErrorFromResult(result) != CommandStatus.UnknownError)
        return ErrorFromResult(result);

      // return path
      path = result;

      return CommandStatus.OK;
    }

    /// <summary>
    /// Builds "Mouse X Y left right ticks". For example, position (10,20) with left down, right up
    /// and -1 ticks gives "Mouse 10 20 Down Up -1".
    /// </summary>
    public CommandStatus Mouse(Point position, bool isLeftDown, bool isRightDown, int wheelTicks) {
      CommandStatus status = capabilities.IsSupported(Capability.Mouse);
      if (status != CommandStatus.OK) return status;
      string command = "Mouse "
        + position.X.ToString() + " " + position.Y.ToString()
        + (isLeftDown ? " Down " : " Up ") + (isRightDown ? "Down " : "Up ") + wheelTicks.ToString();

      string result = SendCommand(command);
      return ErrorFromResult(result);
    }

    /// <summary>
    /// An empty path sends a bare Dir. Any other path is quoted, and the reply is split into
    /// entries like the recording list.
    /// </summary>
    public CommandStatus Dir(string path, out string[] items)
    {
      items = null;
      string result = string.Empty;

      CommandStatus status = capabilities.IsSupported(Capability.Dir);
      if (status != CommandStatus.OK) return status;

      if (path == string.Empty)
        result = SendCommand("Dir");
      else
        result = SendCommand("Dir \"" + path + "\"");

      if (ErrorFromResult(result) != CommandStatus.UnknownError) {
        return ErrorFromResult(result);
      }
      items = result.Split(new char[] { '\r', '\n', '"' }, StringSplitOptions.RemoveEmptyEntries);

      return CommandStatus.OK;
    }

    /// <summary>
    /// apps is null unless the device returns data.
    /// </summary>
    public CommandStatus GetInstalledApps(out Dictionary<string, string> apps)
    {
      apps = null;

      CommandStatus status = capabilities.IsSupported(Capability.GetInstalledApps);
      if (status != CommandStatus.OK)
        return status;

      string result = SendCommand("GetInstalledApps");

      if (ErrorFromResult(result) != CommandStatus.UnknownError) {
        return ErrorFromResult(result);
      }

      string[] appArray = result.Split(new char[] { '\r', '\n', '"' }, StringSplitOptions.RemoveEmptyEntries);

      apps = new Dictionary<string, string>();
      for (int i = 0; i < appArray.Length; i++)
      {
        // Each line is cut at its first colon into key and value, so "App:C:\x" gives key App and
        // value C:\x. A line with no colon makes Substring throw, and a repeated key makes
        // Dictionary.Add throw.
        string key = appArray[i].Substring(0, appArray[i].IndexOf(':'));
        string value = appArray[i].Substring(appArray[i].IndexOf(':') + 1);
        apps.Add(key, value);
      }

      return CommandStatus.OK;
    }

    /// <summary>
    /// The scancode is sent as upper-case hex padded to at least three digits, so 28 becomes 0x01C.
    /// The key state is sent as its enum name.
    /// </summary>
    public CommandStatus Keyboard(int scancode, KeyState keyState)
    {
      CommandStatus status = capabilities.IsSupported(Capability.Keyboard);
      if (status != CommandStatus.OK) return status;

      string command = "Keyboard " + "0x" + scancode.ToString("X3")+ " " + keyState.ToString();

      string result = SendCommand(command);
      return ErrorFromResult(result);
    }

    /// <summary>
    /// Same command as the two-argument overload, with the window index appended as a decimal
    /// argument.
    /// </summary>
    public CommandStatus Keyboard(int scancode, KeyState keyState, int windowIndex)
    {
      CommandStatus status = capabilities.IsSupported(Capability.Keyboard);
      if (status != CommandStatus.OK) return status;

      string command = "Keyboard " + "0x" + scancode.ToString("X3") + " " + keyState.ToString() + " " + windowIndex.ToString();

      string result = SendCommand(command);
      return ErrorFromResult(result);
    }

    /// <summary>
    /// Success is recognised by the reply being wrapped in double quotes, not by ErrorFromResult.
    /// The first and last characters are stripped, so a reply of "abc" in quotes gives abc. Any
    /// other reply is mapped through ErrorFromResult.
    /// </summary>
    public CommandStatus GetControllerClientData(string clientName, string valueName, out string value)
    {
      value = string.Empty;
      string command = "GetControllerClientData " + "\"" + clientName + "\"" + " \"" + valueName + "\"";
      string result = SendCommand(command);

      if (result.StartsWith("\"") && result.EndsWith("\""))
      {
        value = result.Remove(result.Length - 1, 1).Remove(0, 1) ;
        return CommandStatus.OK;
      }
      else
        return ErrorFromResult(result);
    }

    /// <summary>
    /// Client name, value name and value are each quoted. There is no capability check.
    /// </summary>
    public CommandStatus SetControllerClientData(string clientName, string valueName, string value )
    {
      string command = "SetControllerClientData " + "\"" + clientName + "\"" + " \"" +valueName + "\""+ " \"" + value + "\"";
      string result = SendCommand(command);

      return ErrorFromResult(result);
    }

    public CommandStatus DeleteControllerClientData(string clientName, string valueName )
    {
      // The initial value is always overwritten by the reply status.
      CommandStatus status = CommandStatus.UnknownError;

      string command = "DeleteControllerClientData " + " \"" + clientName + "\"" + " \"" + valueName + "\"";

      string result = SendCommand(command);
      status = ErrorFromResult(result);
      return status;
    }

    /// <summary>
    /// The index is sent as a decimal number. DeleteAllScheduleItems uses /a in its place.
    /// </summary>
    public CommandStatus DeleteScheduleItem (int itemIndex) {
      CommandStatus status = capabilities.IsSupported_Base_Scheduler;
      if (status != CommandStatus.OK) return status;

      string command = "DeleteScheduleItem " + itemIndex.ToString();

      string result = SendCommand(command);
      return ErrorFromResult(result);
    }

    public CommandStatus DeleteAllScheduleItems () {
      CommandStatus status = capabilities.IsSupported_Base_Scheduler;
      if (status != CommandStatus.OK) return status;

      string command = "DeleteScheduleItem /a";

      string result = SendCommand(command);
      return ErrorFromResult(result);
    }

    /// <summary>
    /// result holds the raw reply, even when an error status is returned.
    /// </summary>
    public CommandStatus GetScheduleItems (out string result) {
      result = string.Empty;
      CommandStatus status = capabilities.IsSupported_Base_Scheduler;
      if (status != CommandStatus.OK) return status;
      result = SendCommand ("GetScheduleItems");
      if (ErrorFromResult (result) != CommandStatus.UnknownError) {
        return ErrorFromResult (result);
      }
      return CommandStatus.OK;
    }

    /// <summary>
    /// schedule is appended verbatim and unquoted, so the caller supplies the complete argument
    /// text.
    /// </summary>
    public CommandStatus AppendScheduleItem (string schedule) {
      CommandStatus status = capabilities.IsSupported_Base_Scheduler;
      if (status != CommandStatus.OK) return status;
      string command = "SetScheduleItem Append " + schedule;
      string result = SendCommand (command);
      return ErrorFromResult (result);
    }

    /// <summary>
    /// Returns a bool rather than a status and does not check the reply for an error. A failed
    /// reply simply fails the exact day/month/year 24-hour parse, leaving dateTime at
    /// DateTime.MinValue.
    /// </summary>
    public bool GetSystemTime(out DateTime dateTime) {
      string result = SendCommand("Status");
      string timeString = GetField(result, "SystemTime");
      if (DateTime.TryParseExact(timeString, "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Returns the capability status, which is OK by this point, with the SystemTime field text
    /// left unparsed.
    /// </summary>
    public CommandStatus GetDateTime(out string dateTimeString) {

      dateTimeString = string.Empty;

      CommandStatus status = capabilities.IsSupported(Capability.DateTime);
      if(status!= CommandStatus.OK) return status;

      string result = SendCommand("GetDateTime");
      if (ErrorFromResult(result) != CommandStatus.UnknownError) {
        return ErrorFromResult(result);
      }
      dateTimeString = GetField(result, "SystemTime");
      return status;
    }

    public CommandStatus SetDateTime(DateTime dateTime) {
      CommandStatus status = capabilities.IsSupported(Capability.DateTime);
      if(status!= CommandStatus.OK) return status;

      // Sends the date as month.day.year and the time with an unpadded 24-hour hour. No culture is
      // passed, so the colons in the time pattern become the current culture's time separator.
      string command = "SetDateTime " + "/Date:" + dateTime.ToString("MM.dd.yyyy") + " /Time:" + dateTime.ToString("H:mm:ss");

      string result = SendCommand(command);
      return ErrorFromResult(result);
    }

    /// <summary>
    /// Reads the "Time Zone" field, with its space, from the same GetDateTime reply. Any exception
    /// while sending or reading becomes InternalError.
    /// </summary>
    public CommandStatus GetTimeZone(out string timeZoneString) {
      timeZoneString = string.Empty;

      CommandStatus status = capabilities.IsSupported(Capability.DateTime);
      if(status!= CommandStatus.OK) return status;

      try
      {
        string result = SendCommand("GetDateTime");
        if (ErrorFromResult(result) != CommandStatus.UnknownError) {
          return ErrorFromResult(result);
        }
        timeZoneString = GetField(result, "Time Zone");
      }
      catch{
        return CommandStatus.InternalError;
      }

      return CommandStatus.OK;
    }

    public CommandStatus SetTimeZone(int timeZoneIndex) {
      CommandStatus status = capabilities.IsSupported(Capability.DateTime);
      if(status!= CommandStatus.OK) return status;

      // The index is sent as a bare decimal number.
      string command = "SetTimeZone " + timeZoneIndex;

      string result = SendCommand(command);
      return ErrorFromResult(result);
    }

    public CommandStatus GetTimeZones (out string[] timeZoneStrings) {
      timeZoneStrings = null;

      CommandStatus status = capabilities.IsSupported(Capability.DateTime);
      if(status!= CommandStatus.OK) return status;

      string result = SendCommand("GetTimeZones");
      status = ErrorFromResult(result);
      if (status != CommandStatus.UnknownError) { // command failed
        return status;
      }

      try	{
        // Split only on CR and LF, so quote characters in each entry are kept, unlike the name
        // lists above.
        timeZoneStrings = result.Split(new char[]{'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
      }
      catch {
        return CommandStatus.InternalError;
      }

      return CommandStatus.OK;
    }

    /// <summary>
    /// The parameter hides the capabilities field inside this method. The reply is split on CRLF,
    /// and more than one line counts as success without consulting ErrorFromResult. A reply of one
    /// line or none returns ErrorFromResult's status as is, which can be UnknownError, and the list
    /// still holds that line.
    /// </summary>
    public CommandStatus GetCapabilities (out List<string> capabilities) {
      capabilities = new List<string>();

      string result = SendCommand("Capabilities");

      capabilities = new List<string>(result.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));
      if(capabilities.Count > 1) return CommandStatus.OK;

      return ErrorFromResult(result);
    }
  }
}
