/*
 * Holds one encoder's configuration as a mutable object and converts its enumerated settings to
 * and from display labels. Frame size, bit rates and quantizer limits are stored as strings. Their
 * setters either keep the literal "Default" or parse the text and clamp it to a fixed range, so
 * every stored number is a plain decimal string. The parameterless constructor and Reset fill a
 * complete default profile through those same setters, and the copy constructor copies another
 * instance member by member. Most converters are symmetric pairs: enum-to-label strips the "Enc_"
 * prefix from the member name, and label-to-enum adds it back before calling EnumTryParse.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace NetworkAPI
{
    public partial class Appliance
    {
        /// <summary>
        /// Implements IEquatable so two configurations can be compared setting by setting through
        /// Equals below, including the encoder's State.
        /// </summary>
        public class EncoderSettings : IEquatable<EncoderSettings>
        {
            #region Public Enumerations

            /// <summary>
            /// The member names after "Enc_" double as labels, so Enc_8 converts to "8" and Enc_10
            /// to "10". Enc_Default is 0, which is also the value an unassigned field of this type
            /// holds.
            /// </summary>
            public enum EncoderBitDepth
            {
                Enc_Default = 0,
                Enc_8 = 1,
                Enc_10 = 2,
            }
            /// <summary>
            /// Labels are the member names without the prefix: Enc_420 round-trips as "420", and
            /// Reset chooses Enc_420.
            /// </summary>
            public enum EncoderChroma
            {
                Enc_Default = 0,
                Enc_420 = 1,
                Enc_422 = 2,
                Enc_444 = 3,
            }
            /// <summary>
            /// Labels come from an explicit table such as "24 fps". Parsing removes the space and
            /// prepends "Enc_", giving "Enc_24fps", so renaming a member breaks that round trip.
            /// </summary>
            public enum EncoderFrameRate
            {
                Enc_Default = 0,
                Enc_5fps = 1,
                Enc_10fps = 2,
                Enc_15fps = 3,
                Enc_24fps = 4,
                Enc_25fps = 5,
                Enc_30fps = 6,
                Enc_50fps = 7,
                Enc_60fps = 8
            }
            /// <summary>
            /// Labels are the member names without "Enc_", for example "High422".
            /// ConvertLabelStringToH264Profile rebuilds member names from those labels, so the enum
            /// and that method's case list must stay in step.
            /// </summary>
            public enum EncoderH264Profile
            {
                Enc_Default = 0,
                Enc_Baseline = 1,
                Enc_Main = 2,
                Enc_High = 3,
                Enc_High10 = 4,
                Enc_High422 = 5,
                Enc_High444 = 6,
                Enc_Cavlv444 = 7,
            }
            /// <summary>
            /// Enc_CBR and Enc_VBR round-trip as "CBR" and "VBR". Reset selects Enc_VBR.
            /// </summary>
            public enum EncoderRateControlMode
            {
                Enc_Default = 0,
                Enc_CBR = 1,
                Enc_VBR = 2
            }
            /// <summary>
            /// No property of this class has this type, because an instance keeps width and height
            /// as separate strings. ConvertResolutionToLabelString turns a member into the same
            /// label text that the width/height converters produce.
            /// </summary>
            public enum EncoderResolution
            {
                Enc_Default = 0,
                Enc_QCIF = 1,
                Enc_CIF = 2,
                Enc_4CIF = 3,
                Enc_D1_PAL = 4,
                Enc_D1_NTSC = 5,
                Enc_HD = 6,
                Enc_FHD = 7,
                Enc_QHD = 8,
                Enc_4K = 9
            }
            /// <summary>
            /// Only the label "Active" parses to Enc_Active. Every other label, unknown ones
            /// included, yields Enc_Inactive.
            /// </summary>
            public enum EncodingState
            {
                Enc_Inactive = 0,
                Enc_Active = 1,
            }

            #endregion
            #region Public Data Types
            /// <summary>
            /// Rectangle edges kept as strings, with no parsing or range check. The fields are
            /// readonly, so changing an edge means building a new region. Because this is a struct,
            /// assigning Region copies all four edges rather than sharing them.
            /// </summary>
            public struct EncoderRegion
            {
                public readonly string Left;
                public readonly string Top;
                public readonly string Right;
                public readonly string Bottom;
                public EncoderRegion(string left, string top, string right, string bottom)
                {
                    Left = left;
                    Top = top;
                    Right = right;
                    Bottom = bottom;
                }
            }
            #endregion
            #region Private Fields
            /// <summary>
            /// Backing stores for the clamped properties below. Each holds either the literal
            /// "Default" or a decimal integer already limited to its range, never the raw input
            /// text.
            /// </summary>
            private string frameWidth;
            private string frameHeight;
            private string targetBitRate;
            private string maxBitRate;
            private string qpMin;
            private string qpMax;
            #endregion
            #region Constructors
            /// <summary>
            /// Applies the same defaults as Reset, so a new instance is at once a complete
            /// 1920x1080 VBR profile.
            /// </summary>
            public EncoderSettings()
            {
                Reset();
            }
            /// <summary>
            /// A null argument returns at once. The new object then keeps type defaults rather than
            /// Reset's values: null strings, zero-valued enums, ShowCursor false and a Region with
            /// null edges.
            /// </summary>
            public EncoderSettings(EncoderSettings settings)
            {
                if (settings == null) return;

                // Values pass through the property setters. Clamped strings are therefore parsed
                // again, but they are already in range and come out unchanged, and "Default"
                // passes through as it is.
                EncoderName = settings.EncoderName;
                SourceName = settings.SourceName;
                Region = settings.Region;
                FrameWidth = settings.FrameWidth;
                FrameHeight = settings.FrameHeight;
                RateControlMode = settings.RateControlMode;
                TargetBitRate = settings.TargetBitRate;
                MaxBitRate = settings.MaxBitRate;
                QpMin = settings.QpMin;
                QpMax = settings.QpMax;
                H264Profile = settings.H264Profile;
                IPeriod = settings.IPeriod;
                PPeriod = settings.PPeriod;
                BitDepth = settings.BitDepth;
                Chroma = settings.Chroma;
                FrameRate = settings.FrameRate;
                ShowCursor = settings.ShowCursor;
                State = settings.State;
            }
            #endregion
            #region Public Static Methods
            /// <summary>
            /// Maps each resolution member to a fixed label with its pixel size. A value outside
            /// the declared members, such as (EncoderResolution)42, reaches the default branch and
            /// yields "Default", the same text Enc_Default gives.
            /// </summary>
            public static string ConvertResolutionToLabelString(EncoderResolution resolution)
            {
                string resolutionLabelString = string.Empty;

                switch (resolution)
                {
                    case EncoderResolution.Enc_Default: resolutionLabelString = "Default"; break;
                    case EncoderResolution.Enc_QCIF: resolutionLabelString = "QCIF (176 x 144)"; break;
                    case EncoderResolution.Enc_CIF: resolutionLabelString = "CIF (352 x 288)"; break;
                    case EncoderResolution.Enc_4CIF: resolutionLabelString = "4CIF (704 x 576)"; break;
                    case EncoderResolution.Enc_D1_NTSC: resolutionLabelString = "D1 NTSC (720 x 480)"; break;
                    case EncoderResolution.Enc_D1_PAL: resolutionLabelString = "D1 PAL (720 x 576)"; break;
                    case EncoderResolution.Enc_HD: resolutionLabelString = "HD Ready (1280 x 720)"; break;
                    case EncoderResolution.Enc_FHD: resolutionLabelString = "Full HD (1920 x 1080)"; break;
                    case EncoderResolution.Enc_QHD: resolutionLabelString = "Quad HD (2560 x 1440)"; break;
                    case EncoderResolution.Enc_4K: resolutionLabelString = "4K/Ultra HD (3840 x 2160)"; break;
                    default: resolutionLabelString = "Default"; break;
                }

                return resolutionLabelString;
            }
            /// <summary>
            /// Matches the pair by exact string comparison, so "1920" and "1080" give "Full HD
            /// (1920 x 1080)", while "01920" or " 1920" gives "Default". The FrameWidth and
            /// FrameHeight setters store plain decimal text, so values read from an instance
            /// compare cleanly here.
            /// </summary>
            public static string ConvertWidthHeightStringsToLabelString(string frameWidth, string frameHeight)
            {
                string resolutionLabelString = string.Empty;

                if (frameWidth == "176" && frameHeight == "144")
                {
                    resolutionLabelString = "QCIF (176 x 144)";
                }
                else if (frameWidth == "352" && frameHeight == "288")
                {
                    resolutionLabelString = "CIF (352 x 288)";
                }
                else if (frameWidth == "704" && frameHeight == "576")
                {
                    resolutionLabelString = "4CIF (704 x 576)";
                }
                else if (frameWidth == "720" && frameHeight == "480")
                {
                    resolutionLabelString = "D1 NTSC (720 x 480)";
                }
                else if (frameWidth == "720" && frameHeight == "576")
                {
                    resolutionLabelString = "D1 PAL (720 x 576)";
                }
                else if (frameWidth == "1280" && frameHeight == "720")
                {
                    resolutionLabelString = "HD Ready (1280 x 720)";
                }
                else if (frameWidth == "1920" && frameHeight == "1080")
                {
                    resolutionLabelString = "Full HD (1920 x 1080)";
                }
                else if (frameWidth == "2560" && frameHeight == "1440")
                {
                    resolutionLabelString = "Quad HD (2560 x 1440)";
                }
                else if (frameWidth == "3840" && frameHeight == "2160")
                {
                    resolutionLabelString = "4K/Ultra HD (3840 x 2160)";
                }
                else
                {
                    resolutionLabelString = "Default";
                }

                return resolutionLabelString;
            }
            /// <summary>
            /// Inverse of the width/height label converter: a known label yields its two numbers.
            /// Any other text, "Default" and null included, sets both outputs to "Default", which
            /// the FrameWidth and FrameHeight setters accept unchanged.
            /// </summary>
            public static void ConvertLabelStringToWidthHeightStrings(string labelString, out string frameWidth, out string frameHeight)
            {
                switch (labelString)
                {
                    case "QCIF (176 x 144)": frameWidth = "176"; frameHeight = "144"; break;
                    case "CIF (352 x 288)": frameWidth = "352"; frameHeight = "288"; break;
                    case "4CIF (704 x 576)": frameWidth = "704"; frameHeight = "576"; break;
                    case "D1 NTSC (720 x 480)": frameWidth = "720"; frameHeight = "480"; break;
                    case "D1 PAL (720 x 576)": frameWidth = "720"; frameHeight = "576"; break;
                    case "HD Ready (1280 x 720)": frameWidth = "1280"; frameHeight = "720"; break;
                    case "Full HD (1920 x 1080)": frameWidth = "1920"; frameHeight = "1080"; break;
                    case "Quad HD (2560 x 1440)": frameWidth = "2560"; frameHeight = "1440"; break;
                    case "4K/Ultra HD (3840 x 2160)": frameWidth = "3840"; frameHeight = "2160"; break;
                    default: frameWidth = "Default"; frameHeight = "Default"; break;
                }
            }
            /// <summary>
            /// Listing the members matters, because only named members have a name that starts with
            /// the four-character "Enc_" prefix. Enc_CBR gives "CBR" and Enc_Default gives
            /// "Default". An undefined value such as (EncoderRateControlMode)9 skips Substring and
            /// yields "Default".
            /// </summary>
            public static string ConvertRateControlModeToLabelString(EncoderRateControlMode rateControlMode)
            {
                string rateControlModeLabelString = string.Empty;

                switch (rateControlMode)
                {
                    case EncoderRateControlMode.Enc_Default:
                    case EncoderRateControlMode.Enc_CBR:
                    case EncoderRateControlMode.Enc_VBR:
                        rateControlModeLabelString = rateControlMode.ToString().Substring(4);
                        break;
                    default: rateControlModeLabelString = "Default"; break;
                }

                return rateControlModeLabelString;
            }
            /// <summary>
            /// Only the three known labels reach EnumTryParse, with "Enc_" prepended, so "VBR"
            /// becomes "Enc_VBR". Any other text, null or a different letter case included, returns
            /// Enc_Default without parsing.
            /// </summary>
            public static EncoderRateControlMode ConvertLabelStringToRateControlMode(string labelString)
            {
                EncoderRateControlMode rateControlMode = EncoderRateControlMode.Enc_Default;

                switch (labelString)
                {
                    case "Default":
                    case "CBR":
                    case "VBR":
                        rateControlMode = EnumTryParse<EncoderRateControlMode>("Enc_" + labelString, EncoderRateControlMode.Enc_Default);
                        break;
                    default: rateControlMode = EncoderRateControlMode.Enc_Default; break;
                }

                return rateControlMode;
            }
            /// <summary>
            /// Works like the rate control converter: Enc_High10 gives "High10" and Enc_Baseline
            /// gives "Baseline", and undefined numeric values read "Default".
            /// </summary>
            public static string ConvertH264ProfileToLabelString(EncoderH264Profile h264Profile)
            {
                string h264ProfileLabelString = string.Empty;

                switch (h264Profile)
                {
                    case EncoderH264Profile.Enc_Default:
                    case EncoderH264Profile.Enc_Baseline:
                    case EncoderH264Profile.Enc_Main:
                    case EncoderH264Profile.Enc_High:
                    case EncoderH264Profile.Enc_High10:
                    case EncoderH264Profile.Enc_High422:
                    case EncoderH264Profile.Enc_High444:
                    case EncoderH264Profile.Enc_Cavlv444:
                        h264ProfileLabelString = h264Profile.ToString().Substring(4);
                        break;
                    default: h264ProfileLabelString = "Default"; break;
                }

                return h264ProfileLabelString;
            }
            /// <summary>
            /// Only the eight whitelisted labels are turned into "Enc_" + label for EnumTryParse.
            /// Text such as "high" (wrong case) or "3" never reaches it and returns Enc_Default.
            /// </summary>
            public static EncoderH264Profile ConvertLabelStringToH264Profile(string labelString)
            {
                EncoderH264Profile h264Profile = EncoderH264Profile.Enc_Default;

                switch (labelString)
                {
                    case "Default":
                    case "Baseline":
                    case "Main":
                    case "High":
                    case "High10":
                    case "High422":
                    case "High444":
                    case "Cavlv444":
                        h264Profile = EnumTryParse<EncoderH264Profile>("Enc_" + labelString, EncoderH264Profile.Enc_Default);
                        break;
                    default: h264Profile = EncoderH264Profile.Enc_Default; break;
                }

                return h264Profile;

            }
            /// <summary>
            /// The label is the bare number with no unit: Enc_10 gives "10". Undefined values fall
            /// to "Default".
            /// </summary>
            public static string ConvertBitDepthToLabelString(EncoderBitDepth bitDepth)
            {
                string bitDepthLabelString = string.Empty;

                switch (bitDepth)
                {
                    case EncoderBitDepth.Enc_Default:
                    case EncoderBitDepth.Enc_8:
                    case EncoderBitDepth.Enc_10:
                        bitDepthLabelString = bitDepth.ToString().Substring(4);
                        break;
                    default: bitDepthLabelString = "Default"; break;
                }

                return bitDepthLabelString;
            }
            /// <summary>
            /// "8" becomes "Enc_8" and "10" becomes "Enc_10" before EnumTryParse. Forms such as "8
            /// bit" are not listed and return Enc_Default.
            /// </summary>
            public static EncoderBitDepth ConvertLabelStringToBitDepth(string labelString)
            {
                EncoderBitDepth bitDepth = EncoderBitDepth.Enc_Default;

                switch (labelString)
                {
                    case "Default":
                    case "8":
                    case "10":
                        bitDepth = EnumTryParse<EncoderBitDepth>("Enc_" + labelString, EncoderBitDepth.Enc_Default);
                        break;
                    default: bitDepth = EncoderBitDepth.Enc_Default; break;
                }

                return bitDepth;
            }
            /// <summary>
            /// Enc_422 gives "422" by dropping the four-character prefix. Values outside the
            /// declared members read "Default".
            /// </summary>
            public static string ConvertChromaToLabelString(EncoderChroma chroma)
            {
                string chromaLabelString = string.Empty;

                switch (chroma)
                {
                    case EncoderChroma.Enc_Default:
                    case EncoderChroma.Enc_420:
                    case EncoderChroma.Enc_422:
                    case EncoderChroma.Enc_444:
                        chromaLabelString = chroma.ToString().Substring(4);
                        break;
                    default: chromaLabelString = "Default"; break;
                }

                return chromaLabelString;
            }
            /// <summary>
            /// Only "Default", "420", "422" and "444" are converted, by prefixing "Enc_". Anything
            /// else returns Enc_Default.
            /// </summary>
            public static EncoderChroma ConvertLabelStringToChroma(string labelString)
            {
                EncoderChroma chroma = EncoderChroma.Enc_Default;

                switch (labelString)
                {
                    case "Default":
                    case "420":
                    case "422":
                    case "444":
                        chroma = EnumTryParse<EncoderChroma>("Enc_" + labelString, EncoderChroma.Enc_Default);
                        break;
                    default: chroma = EncoderChroma.Enc_Default; break;
                }

                return chroma;
            }
            /// <summary>
            /// Uses an explicit table because labels contain a space before "fps", which member
            /// names cannot contain. Enc_24fps gives "24 fps", and ConvertLabelStringToFrameRate
            /// removes the space again.
            /// </summary>
            public static string ConvertFrameRateToLabelString(EncoderFrameRate frameRate)
            {
                String frameRateLabelString = string.Empty;

                switch (frameRate)
                {
                    case EncoderFrameRate.Enc_Default: frameRateLabelString = "Default"; break;
                    case EncoderFrameRate.Enc_5fps: frameRateLabelString = "5 fps"; break;
                    case EncoderFrameRate.Enc_10fps: frameRateLabelString = "10 fps"; break;
                    case EncoderFrameRate.Enc_15fps: frameRateLabelString = "15 fps"; break;
                    case EncoderFrameRate.Enc_24fps: frameRateLabelString = "24 fps"; break;
                    case EncoderFrameRate.Enc_25fps: frameRateLabelString = "25 fps"; break;
                    case EncoderFrameRate.Enc_30fps: frameRateLabelString = "30 fps"; break;
                    case EncoderFrameRate.Enc_50fps: frameRateLabelString = "50 fps"; break;
                    case EncoderFrameRate.Enc_60fps: frameRateLabelString = "60 fps"; break;
                    default: frameRateLabelString = "Default"; break;
                }

                return frameRateLabelString;
            }
            public static EncoderFrameRate ConvertLabelStringToFrameRate(string labelString)
            {
                EncoderFrameRate frameRate = EncoderFrameRate.Enc_Default;

                // Accepts a rate with a fractional part, but only for the eight supported whole
                // rates. "25.00" and "60.5" match, while "25", "29.97" and "12.5" do not. The
                // whole-number labels skip this step.
                if (Regex.Match(labelString, @"^(5\.\d+|10\.\d+|15\.\d+|24\.\d+|25\.\d+|30\.\d+|50\.\d+|60\.\d+)$").Success)
                {
                    // Parses with the invariant culture, so '.' is the decimal separator on any
                    // locale, then drops the fraction. "25.00" becomes the label "25 fps" and
                    // "60.5" becomes "60 fps".
                    labelString = Math.Truncate(float.Parse(labelString, CultureInfo.InvariantCulture)) + " fps";
                }

                // The suffix tests overlap, since "25 fps" also ends with "5 fps". That does no
                // harm, because the whole string, not the matched suffix, is converted next. Text
                // with none of these endings returns Enc_Default.
                if (labelString.EndsWith("Default") ||
                    labelString.EndsWith("5 fps") ||
                    labelString.EndsWith("10 fps") ||
                    labelString.EndsWith("15 fps") ||
                    labelString.EndsWith("24 fps") ||
                    labelString.EndsWith("25 fps") ||
                    labelString.EndsWith("30 fps") ||
                    labelString.EndsWith("50 fps") ||
                    labelString.EndsWith("60 fps"))
                {
                    // All whitespace is removed before the prefix is added, so "24 fps" becomes
                    // "Enc_24fps" and "Default" becomes "Enc_Default".
                    frameRate = EnumTryParse<EncoderFrameRate>("Enc_" + Regex.Replace(labelString, @"\s+", ""), EncoderFrameRate.Enc_Default);
                }
                else
                {
                    frameRate = EncoderFrameRate.Enc_Default;
                }

                return frameRate;
            }
            /// <summary>
            /// The "Inactive" case only keeps the initial Enc_Inactive. Only an exact "Active"
            /// changes the result.
            /// </summary>
            public static EncodingState ConvertLabelStringToEncodingState(string labelString)
            {
                EncodingState encodingState = EncodingState.Enc_Inactive;

                switch (labelString)
                {
                    case "Inactive": break;
                    case "Active": encodingState = EncodingState.Enc_Active; break;
                    default: encodingState = EncodingState.Enc_Inactive; break;
                }

                return encodingState;
            }

            #endregion
            #region Public Methods
            /// <summary>
            /// Compares every property, Region edge by edge, using ordinal string ==. Setters make
            /// numbers canonical, so a width set as "0720" equals one set as "720". other must not
            /// be null, because its members are read directly.
            /// </summary>
            public bool Equals(EncoderSettings other)
            {
                bool result = EncoderName == other.EncoderName &&
                                SourceName == other.SourceName &&
                                Region.Left == other.Region.Left &&
                                Region.Top == other.Region.Top &&
                                Region.Right == other.Region.Right &&
                                Region.Bottom == other.Region.Bottom &&
                                FrameWidth == other.FrameWidth &&
                                FrameHeight == other.FrameHeight &&
                                RateControlMode == other.RateControlMode &&
                                TargetBitRate == other.TargetBitRate &&
                                MaxBitRate == other.MaxBitRate &&
                                QpMin == other.QpMin &&
                                QpMax == other.QpMax &&
                                H264Profile == other.H264Profile &&
                                IPeriod == other.IPeriod &&
                                PPeriod == other.PPeriod &&
                                BitDepth == other.BitDepth &&
                                Chroma == other.Chroma &&
                                FrameRate == other.FrameRate &&
                                ShowCursor == other.ShowCursor &&
                                State == other.State;

                return result;
            }
            /// <summary>
            /// Restores the default profile through the setters, so the values are range-checked
            /// like any input. A target of 15000000 and a maximum of 22500000 are within the
            /// bit-rate limits, and QP 15 to 42 is within 0 to 51. FrameRate alone is left at
            /// Enc_Default.
            /// </summary>
            public void Reset()
            {
                EncoderName = string.Empty;
                SourceName = "Desktop";
                // A new region is needed because the edges are readonly. All four edges are "0".
                Region = new EncoderRegion("0", "0", "0", "0");
                FrameWidth = "1920";
                FrameHeight = "1080";
                RateControlMode = EncoderRateControlMode.Enc_VBR;
                TargetBitRate = "15000000";
                MaxBitRate = "22500000";
                QpMin = "15";
                QpMax = "42";
                H264Profile = EncoderH264Profile.Enc_High;
                IPeriod = "1";
                PPeriod = "1";
                BitDepth = EncoderBitDepth.Enc_8;
                Chroma = EncoderChroma.Enc_420;
                FrameRate = EncoderFrameRate.Enc_Default;
                ShowCursor = false;
                State = EncodingState.Enc_Inactive;
            }
            #endregion
            #region Public Properties
            public string EncoderName { get; set; }
            public string SourceName { get; set; }
            public EncoderRegion Region { get; set; }
            /// <summary>
            /// Anything other than the exact text "Default" goes through Convert.ToInt32, which
            /// throws on non-numeric text or values beyond Int32. The result is then clamped to 64
            /// to 4096: "5000" stores "4096", "10" stores "64" and "0800" stores "800". A null
            /// value converts to 0 and is stored as "64".
            /// </summary>
            public string FrameWidth
            {
                get { return frameWidth; }
                set { frameWidth = value == "Default" ? "Default" : Math.Min(4096, Math.Max(64, Convert.ToInt32(value))).ToString(); }
            }
            /// <summary>
            /// Uses the same 64 to 4096 clamp as FrameWidth, so a 2160-line frame fits unchanged
            /// while 5000 is stored as "4096".
            /// </summary>
            public string FrameHeight
            {
                get { return frameHeight; }
                set { frameHeight = value == "Default" ? "Default" : Math.Min(4096, Math.Max(64, Convert.ToInt32(value))).ToString(); }
            }
            public EncoderRateControlMode RateControlMode { get; set; }
            /// <summary>
            /// Clamped to 100000 to 200000000: "50000" stores "100000" and "250000000" stores
            /// "200000000". Non-numeric text throws from Convert.ToInt32.
            /// </summary>
            public string TargetBitRate
            {
                get { return targetBitRate; }
                set { targetBitRate = value == "Default" ? "Default" : Math.Min(200000000, Math.Max(100000, Convert.ToInt32(value))).ToString(); }
            }
            /// <summary>
            /// Only the upper bound of 200000000 is applied. There is no lower limit, so "0" or
            /// "-5" is stored as given, and the setter does not compare the value with
            /// TargetBitRate.
            /// </summary>
            public string MaxBitRate
            {
                get { return maxBitRate; }
                set { maxBitRate = value == "Default" ? "Default" : Math.Min(200000000, Convert.ToInt32(value)).ToString(); }
            }
            /// <summary>
            /// Clamped to 0 to 51 on its own; the setter does not check the value against QpMax.
            /// </summary>
            public string QpMin
            {
                get { return qpMin; }
                set { qpMin = value == "Default" ? "Default" : Math.Min(51, Math.Max(0, Convert.ToInt32(value))).ToString(); }
            }
            /// <summary>
            /// Same 0 to 51 clamp as QpMin: "-3" stores "0" and "60" stores "51".
            /// </summary>
            public string QpMax
            {
                get { return qpMax; }
                set { qpMax = value == "Default" ? "Default" : Math.Min(51, Math.Max(0, Convert.ToInt32(value))).ToString(); }
            }
            public EncoderH264Profile H264Profile { get; set; }
            /// <summary>
            /// Unlike the numeric settings above, IPeriod and PPeriod are plain strings with no
            /// parsing or clamping. Reset sets both to "1".
            /// </summary>
            public string IPeriod { get; set; }
            public string PPeriod { get; set; }
            public EncoderBitDepth BitDepth { get; set; }
            public EncoderChroma Chroma { get; set; }
            public EncoderFrameRate FrameRate { get; set; }
            public bool ShowCursor { get; set; }
            public EncodingState State { get; set; }
            #endregion
        }
    }
}
