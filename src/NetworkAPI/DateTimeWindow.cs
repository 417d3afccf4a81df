/*
 * Holds the display settings of a date/time window and converts them to and from text. The
 * settings are the date and time formats, alignment, colors as hex strings, background mode, font
 * and size. FromString builds a window from a split parameter string by position, and ToString
 * renders it as a series of slash options. Equals and GetHashCode give value equality in which
 * colors are compared by their parsed numeric value rather than their spelling. New instances
 * start with the defaults set by Initialize.
 */
using System;
using System.Text;

namespace NetworkAPI
{
    public partial class Appliance
    {
        public class DateTimeWindow
        {
            public string DateFormat { get; set; }
            public string TimeFormat { get; set; }
            public OverlayAlignment Alignment { get; set; }
            public string TextColor { get; set; }
            public BackgroundMode BackgroundMode { get; set; }
            public string BackgroundColor { get; set; }
            public string Font { get; set; }
            public int FontSize { get; set; }

            /// <summary>
            /// Initialize sets every property, so a new window is complete without further setup.
            /// </summary>
            public DateTimeWindow()
            {
                Initialize();
            }

            /// <summary>
            /// Copies all eight properties without running Initialize; the string properties share
            /// the same immutable string instances as the source window.
            /// </summary>
            public DateTimeWindow(DateTimeWindow dateTimeWindow)
            {
                DateFormat = dateTimeWindow.DateFormat;
                TimeFormat = dateTimeWindow.TimeFormat;
                Alignment = dateTimeWindow.Alignment;
                TextColor = dateTimeWindow.TextColor;
                BackgroundMode = dateTimeWindow.BackgroundMode;
                BackgroundColor = dateTimeWindow.BackgroundColor;
                Font = dateTimeWindow.Font;
                FontSize = dateTimeWindow.FontSize;
            }

            /// <summary>
            /// Returns the parameters of a date/time window as separate strings located in an array.
            /// </summary>
            /// <param name="windowString">Date/time window string</param>
            public static string[] SplitDateTimeWindowParameters(string windowString)
            {
                return SplitParameters(windowString);
            }

            /// <summary>
            /// Parameters are read strictly by position: 0 date format, 1 time format, 2 alignment,
            /// 3 text color, 4 background mode, 5 background color, 6 font, 7 font size. The split
            /// result therefore needs at least eight entries, and entry 7 must parse as an integer
            /// or int.Parse throws. The parameterless constructor runs Initialize first, but the
            /// initializer then overwrites all eight properties. EnumTryParse is passed the same
            /// alignment and background mode that Initialize uses as defaults.
            /// </summary>
            public static DateTimeWindow FromString(string windowString)
            {
                string[] parameters = SplitDateTimeWindowParameters(windowString);
                DateTimeWindow window = new DateTimeWindow()
                {
                    DateFormat = parameters[0],
                    TimeFormat = parameters[1],
                    Alignment = EnumTryParse<OverlayAlignment>(parameters[2], OverlayAlignment.TopRight),
                    TextColor = parameters[3],
                    BackgroundMode = EnumTryParse<BackgroundMode>(parameters[4], Appliance.BackgroundMode.Opaque),
                    BackgroundColor = parameters[5],
                    Font = parameters[6],
                    FontSize = int.Parse(parameters[7])
                };
                return window;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;

                DateTimeWindow other = obj as DateTimeWindow;
                if (other == null)
                    return false;
                else
                {
                    if (DateFormat.Equals(other.DateFormat) == false) return false;
                    if (TimeFormat.Equals(other.TimeFormat) == false) return false;
                    if (Alignment.Equals(other.Alignment) == false) return false;
                    // Colors are parsed as base-16 integers, so their spelling does not matter:
                    // "0x00FFFFFF" and "FFFFFF" both parse to 16777215 and compare equal. A string
                    // that is not hex throws FormatException.
                    long lcolor1 = Convert.ToInt32(TextColor, 16);
                    long lcolor2 = Convert.ToInt32(other.TextColor, 16);
                    if (lcolor1 != lcolor2) return false;
                    if (BackgroundMode.Equals(other.BackgroundMode) == false) return false;
                    lcolor1 = Convert.ToInt32(BackgroundColor, 16);
                    lcolor2 = Convert.ToInt32(other.BackgroundColor, 16);
                    if (lcolor1 != lcolor2) return false;
                    if (Font.Equals(other.Font) == false) return false;
                    if (FontSize.Equals(other.FontSize) == false) return false;
                    return true;
                }
            }

            public override int GetHashCode()
            {
                // Hashes the same fields Equals compares, with colors hashed through their parsed
                // value, so two windows that Equals treats as equal also get the same hash.
                return DateFormat.GetHashCode()
                       ^ TimeFormat.GetHashCode()
                       ^ Alignment.GetHashCode()
                       ^ Convert.ToInt32(TextColor, 16).GetHashCode()
                       ^ BackgroundMode.GetHashCode()
                       ^ Convert.ToInt32(BackgroundColor, 16).GetHashCode()
                       ^ Font.GetHashCode()
                       ^ FontSize.GetHashCode();
            }

            /// <summary>
            /// Date and time options are left out when null or empty; every other option is always
            /// written, each preceded by a space. With the defaults the result is
            /// /Date:"yyyy-MM-dd" /Time:"HH:mm:ss" /A:TopRight /C:0x00FFFFFF /BM:Opaque
            /// /BC:0x00000000 /F:"Arial" /FS:24.
            /// </summary>
            public override string ToString()
            {
                StringBuilder options = new StringBuilder();
                if (!string.IsNullOrEmpty(DateFormat))
                    options.Append(" /Date:\"" + DateFormat + "\"");
                if (!string.IsNullOrEmpty(TimeFormat))
                    options.Append(" /Time:\"" + TimeFormat + "\"");
                options.Append(" /A:" + Alignment.ToString());
                options.Append(" /C:" + TextColor);
                options.Append(" /BM:" + BackgroundMode.ToString());
                options.Append(" /BC:" + BackgroundColor);
                options.Append(" /F:\"" + Font + "\"");
                options.Append(" /FS:" + FontSize);
                return options.ToString();
            }

            private void Initialize()
            {
                DateFormat = "yyyy-MM-dd";
                TimeFormat = "HH:mm:ss";
                Alignment = OverlayAlignment.TopRight;
                TextColor = "0x00FFFFFF";
                BackgroundMode = Appliance.BackgroundMode.Opaque;
                BackgroundColor = "0x00000000";
                Font = "Arial";
                FontSize = 24;
            }
        }
    }
}
