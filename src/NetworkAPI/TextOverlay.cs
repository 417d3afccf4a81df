using System;
using System.Collections.Generic;

namespace NetworkAPI
{
    /// <summary>
    /// A class describing an NetVX appliance. Includes static methods to find appliances on the network. 
    /// </summary>
    public partial class Appliance
    {
        /// <summary>
        /// Create an object to hold the data for a text overlay.
        /// </summary>
        public partial class TextOverlay
        {
            /// <summary>
            /// Constructor
            /// </summary>
            public TextOverlay()
            {
                // Only the two non-copy constructors call Initialize.
                Initialize();
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="message">The overlay message.</param>
            public TextOverlay(string message)
            {
                Message = message;
                // Message is set before Initialize runs, so whatever Initialize assigns to Message
                // takes precedence.
                Initialize();
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="overlay">the overlay to copy.</param>
            public TextOverlay(TextOverlay overlay)
            {
                // A null overlay throws NullReferenceException here. Each property is copied by
                // hand and Initialize is not called. A property added to the class must be added
                // here too, or copies keep that type's default value.
                Message = overlay.Message;
                Alignment = overlay.Alignment;
                BackgroundColor = overlay.BackgroundColor;
                BackgroundMode = overlay.BackgroundMode;
                BlinkOff = overlay.BlinkOff;
                BlinkOn = overlay.BlinkOn;
                ScrollSpeed = overlay.ScrollSpeed;
                Font = overlay.Font;
                FontSize = overlay.FontSize;
                Proportional = overlay.Proportional;
                TextColor = overlay.TextColor;
                this.BlendingType = overlay.BlendingType;
                Alpha = overlay.Alpha;
                DestinationColorKey = overlay.DestinationColorKey;
            }


            /// <summary>
            /// The overlay message.
            /// </summary>
            public string Message
            {
                get;
                set;
            }

            ///<summary>
            /// The overlay alignment.
            ///</summary>
            public OverlayAlignment Alignment
            {
                get;
                set;
            }

            /// <summary>
            /// The text color. This can be a 148 color space string value or an 8 byte RGBA color.
            /// </summary>
            public string TextColor
            {
                get;
                set;
            }

            /// <summary>
            /// The type of background mode
            /// </summary>
            public BackgroundMode BackgroundMode
            {
                get;
                set;
            }

            /// <summary>
            /// The text background color. This can be a 148 color space string value or an 8 byte RGBA color.
            /// </summary>
            public string BackgroundColor
            {
                get;
                set;
            }

            /// <summary>
            /// The name of the font family.
            /// </summary>
            public string Font
            {
                get;
                set;
            }

            /// <summary>
            /// The font size should match a true type font with the same name. Any size can be specified.
            /// </summary>
            public int FontSize
            {
                get;
                set;
            }

            /// <summary>
            /// Use propotional pitch fonts.
            /// </summary>
            public bool Proportional
            {
                get;
                set;
            }

            ///<summary>
            /// Scroll speed. Always 0 if source is not a layout.
            ///</summary>
            public int ScrollSpeed
            {
                get;
                set;
            }

            ///<summary>
            /// The amount of time to display overlay. A value of 0 always displays the overlay.
            ///</summary>
            public int BlinkOn
            {
                get;
                set;
            }

            ///<summary>
            /// The amount of time to not display overlay. 
            ///</summary>
            public int BlinkOff
            {
                get;
                set;
            }

            /// <summary>
            /// The blending type of the overlay to the video.
            /// </summary>
            public BlendingType BlendingType
            {
                get;
                set;
            }

            /// <summary>
            /// The alpha level of the overlay on the video.
            /// </summary>
            public int Alpha
            {
                get;
                set;
            }

            /// <summary>
            /// The destination color key.
            /// </summary>
            public string DestinationColorKey
            {
                get;
                set;
            }

            /// <summary>
            /// Compare two text overlay lists.
            /// </summary>
            /// <param name="firstList">first list to compare.</param>
            /// <param name="secondList">second list to compare.</param>
            /// <returns>True if the lists are the same.</returns>
            public static bool CompareList(List<TextOverlay> firstList, List<TextOverlay> secondList)
            {
                // A null list throws. Lists of different sizes return false before either list is
                // sorted.
                if (firstList.Count != secondList.Count)
                {
                    return false;
                }

                // List.Sort works in place, so both caller lists stay reordered after this call,
                // even though ref only passes the variable. Sorting first lets lists that hold the
                // same overlays in a different order compare equal. List.Sort is not stable, so
                // overlays that SortOnPosition ranks as equal may end up in either order.
                SortList(ref firstList);
                SortList(ref secondList);

                for (int index = 0; index < firstList.Count; index++)
                {
                    // Items are matched with the element type's Equals, so separate objects match
                    // only as far as that Equals treats them alike.
                    if (!firstList[index].Equals(secondList[index]))
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Sorts the list in station order.
            /// </summary>
            /// <param name="list">The list to sort.</param>
            public static void SortList(ref List<TextOverlay> list)
            {
                list.Sort(new SortOnPosition());
            }

            /// <summary>
            /// Parses a string containing a list of space delimited parameters.
            /// </summary>
            /// <param name="overlayString">The parameter string.</param>
            /// <returns>A string array containing the parameters.</returns>
            public static string[] SplitTextOverlayParameters(string overlayString)
            {
                List<string> parameters = new List<string>();
                // The last quote in the string closes the message, so any quotes inside the
                // message stay in it. For "\"Hi\",TopLeft", index is 3. The message becomes "Hi"
                // (from position 1, length 2), and ",TopLeft" goes to SplitParameters.
                int index = overlayString.LastIndexOf('"');

                // The first character is taken as the opening quote without a check. With no quote
                // (index -1), the whole string goes to SplitParameters. With a quote only at
                // position 0, the rest of the string goes there and no message is split off.
                if (index > 0)
                {
                    parameters.Add(overlayString.Substring(1, index - 1));
                    parameters.AddRange(SplitParameters(overlayString.Substring(index + 1)));
                }
                else
                {
                    parameters.AddRange(SplitParameters(overlayString.Substring(index + 1)));
                }

                return parameters.ToArray();
            }

            /// <summary>
            /// Create a overlay text object from an string retrieved from the server.
            /// </summary>
            /// <param name="overlayString">the overlay string</param>
            /// <returns>TextOverlay object</returns>
            public static TextOverlay FromString(string overlayString)
            {
                // At least eight parameters are needed; fewer throw IndexOutOfRangeException. A
                // FontSize that is not a whole number throws FormatException.
                string[] parameters = SplitTextOverlayParameters(overlayString);

                TextOverlay textOverlay = new TextOverlay();
                textOverlay.Message = parameters[0];

                textOverlay.Alignment = EnumTryParse<OverlayAlignment>(parameters[1], OverlayAlignment.TopLeft);
                textOverlay.TextColor = parameters[2];
                textOverlay.BackgroundMode = EnumTryParse<BackgroundMode>(parameters[3], BackgroundMode.Transparent);
                textOverlay.BackgroundColor = parameters[4];
                textOverlay.Font = parameters[5];
                textOverlay.FontSize = int.Parse(parameters[6]);
                // Only the exact, case-sensitive word Proportional gives true; NonProportional or
                // any other text gives false.
                textOverlay.Proportional = parameters[7].Equals("Proportional");

                // Scroll and blink values are read only when all three are present (11 or more
                // parameters). With 9 or 10 parameters, the extra values are dropped and all three
                // become 0. Non-numeric text there throws FormatException.
                if (parameters.Length > 10)
                {
                    textOverlay.ScrollSpeed = Convert.ToInt32(parameters[8]);
                    textOverlay.BlinkOn = Convert.ToInt32(parameters[9]);
                    textOverlay.BlinkOff = Convert.ToInt32(parameters[10]);
                }
                else
                {
                    textOverlay.ScrollSpeed = 0;
                    textOverlay.BlinkOn = 0;
                    textOverlay.BlinkOff = 0;
                }

                // Blending and alpha need 13 or more parameters; with 12, the value at index 11 is
                // ignored. The destination key at index 13 is optional and falls back to the same
                // value the else branch uses.
                if (parameters.Length > 12)
                {
                    textOverlay.BlendingType = EnumTryParse<BlendingType>(parameters[11], BlendingType.Default);
                    textOverlay.Alpha = Convert.ToInt32(parameters[12]);
                    textOverlay.DestinationColorKey = (parameters.Length > 13) ? parameters[13] : "0x00000000";
                }
                else
                {
                    textOverlay.BlendingType = BlendingType.Default;
                    textOverlay.Alpha = 255;
                    textOverlay.DestinationColorKey = "0x00000000";
                }

                return textOverlay;
            }
        }
    }
}
