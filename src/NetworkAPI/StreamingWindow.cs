using System;
using System.Drawing;

namespace NetworkAPI
{
    public partial class Appliance
    {
        /// <summary>
        /// A class that represents a window on an Nx appliance
        /// </summary>
        public class StreamingWindow
        {
            /// <summary>
            /// The index of this window
            /// </summary>
            public int Index { 
				get;
				set;
			}
			
			/// <summary>
            /// The position of this window
            /// </summary>
            public Rectangle Position { 
				get;
				set;
			}
			
			/// <summary>
            /// The streaming region of this window
            /// </summary>
            public Rectangle StreamingRegion { 
				get;
				set;
			}
			
            /// <summary>
            /// The source of this window
            /// </summary>
            public string Source { 
				get;
				set;
			}
			
            /// <summary>
            /// The z-order
            /// </summary>
            public int Z { 
				get;
				set;
			}

			/// <summary>
            /// Gets the Brightness.
            /// </summary>
            /// <value>The Brightness.</value>
            public int Brightness
            {
                get;
                set;
            }

            /// <summary>
            /// Gets the Hue.
            /// </summary>
            /// <value>The Hue.</value>
            public int Hue
            {
                get;
                set;
            }

            /// <summary>
            /// Gets the Contrast.
            /// </summary>
            /// <value>The Contrast.</value>
            public int Contrast
            {
                get;
                set;
            }

            /// <summary>
            /// Gets the Saturation.
            /// </summary>
            /// <value>The Saturation.</value>
            public int Saturation
            {
                get;
                set;
            }

			/// <summary>
			/// Creates a <see cref="StreamingWindow"/> from the result of a commend
			/// </summary>
			/// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
			/// <param name="index">Index.</param>
			/// <param name="result">Result.</param>
			/// <param name="window">Window.</param>
			public static CommandStatus FromResult(int index, string result, out StreamingWindow window)
            {
                // The out parameter is assigned first so it is set on every return path. On
                // InternalError the caller still receives a partly filled window.
                window = new StreamingWindow();
                window.Index = index;

                // Position arrives as left,top,right,bottom and is turned into a width and height.
                // For example, "10,20,110,220" becomes Rectangle(10,20,100,200). Position is
                // required: an empty field splits into one part, and any count other than four
                // returns InternalError.
                string position = Appliance.GetField(result, "Position");
                string[] positionComponents = position.Split(new char[] { ',' }, StringSplitOptions.None);
                if (positionComponents.Length == 4)
                {
                    try 
                    {
                        // A non-numeric or out-of-range part throws inside the try block and
                        // returns InternalError.
                        int x = Convert.ToInt32(positionComponents[0]);
                        int y = Convert.ToInt32(positionComponents[1]);
                        int width = Convert.ToInt32(positionComponents[2]) - x;
                        int height = Convert.ToInt32(positionComponents[3]) - y;
						window.Position = new Rectangle(x, y, width, height);
                    }
                    catch
                    {
                        return CommandStatus.InternalError;
                    }
                }
                else
                {
                    return CommandStatus.InternalError;
                }

                window.Source = GetField(result, "Source");
                // An empty Source does not stop parsing. The returned status is decided by the
                // fields that follow.
                if (window.Source == string.Empty)
                {
                    Appliance.ErrorFromResult(result);
                }
                
                string z = GetField(result, "Z");
                if (z == string.Empty)
                {
                    // A missing Z means the bottom order, 0.
                    window.Z = 0;
                }
                else
                {
                    // A non-numeric Z is converted outside any try block, so the exception leaves
                    // this method instead of producing InternalError.
                    window.Z = Convert.ToInt32(z);
                }

                // StreamingRegion is optional: a wrong part count gives an empty rectangle. If
                // there are four parts but one is not numeric, the result is still InternalError.
                string streamingRegion = Appliance.GetField(result, "StreamingRegion");
                string[] regionComponents = streamingRegion.Split(new char[] { ',' }, StringSplitOptions.None);
                if (regionComponents.Length == 4)
                {
                    try
                    {
                        int x = Convert.ToInt32(regionComponents[0]);
                        int y = Convert.ToInt32(regionComponents[1]);
                        int width = Convert.ToInt32(regionComponents[2]) - x;
                        int height = Convert.ToInt32(regionComponents[3]) - y;
                        window.StreamingRegion = new Rectangle(x, y, width, height);
                    }
                    catch
                    {
                        return CommandStatus.InternalError;
                    }
                }
                else
                {
                    window.StreamingRegion = new Rectangle(0, 0, 0, 0);
                }

                //Some source settings are available at window level
                if (GetField(result, "Brightness") != String.Empty)
                {
					// Only Brightness is checked for presence, so Hue, Contrast and Saturation
					// must also be numeric here. Unlike SourceSettings, these values are not
					// clamped.
					window.Brightness = Convert.ToInt32(GetField(result, "Brightness"));
					window.Hue = Convert.ToInt32(GetField(result, "Hue"));
					window.Contrast = Convert.ToInt32(GetField(result, "Contrast"));
					window.Saturation = Convert.ToInt32(GetField(result, "Saturation"));
                }

                return CommandStatus.OK;
            }
        }
    }
}
