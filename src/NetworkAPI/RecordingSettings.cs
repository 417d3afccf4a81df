/*
 * Describes one recording job: its name, output file location, split length, credentials and
 * state, plus the encoder settings it records with. New instances and Reset get empty strings, a
 * zero split length, the inactive state and a fresh EncoderSettings. The copy constructor copies
 * each value and gives the copy its own EncoderSettings object. State labels convert to and from
 * the enum by stripping or adding the "Rec_" prefix. Two Equals overloads compare the same
 * members, and only the second compares State, and only when asked.
 */
using System;

namespace NetworkAPI
{
    public partial class Appliance
    {
        /// <summary>
        /// Class for recording settings
        /// </summary>
        public partial class RecordingSettings : IEquatable<RecordingSettings>
        {
            /// <summary>
            /// The members take the implicit values 0 and 1. Their names after "Rec_" are the
            /// labels "Inactive" and "Active".
            /// </summary>
            public enum RecordingState
            {
                Rec_Inactive,
                Rec_Active
            }

            #region Public Methods
            public RecordingSettings()
            {
                Reset();
            }
            #endregion

            /// <summary>
            /// A null argument leaves every property at its type default, with EncoderSettings
            /// null. Otherwise the encoder settings are copied into a new object instead of being
            /// shared. A null source EncoderSettings therefore produces an EncoderSettings holding
            /// type defaults, not null.
            /// </summary>
            public RecordingSettings(RecordingSettings settings)
            {
                if (settings != null)
                {
                    this.RecordingName = settings.RecordingName;
                    this.FilePath = settings.FilePath;
                    this.FileName = settings.FileName;
                    this.FileSplitLengthTime = settings.FileSplitLengthTime;
                    this.Username = settings.Username;
                    this.Password = settings.Password;
                    this.State = settings.State;
                    this.EncoderSettings = new EncoderSettings(settings.EncoderSettings);
                }
            }

            public string RecordingName { get; set; }

            public string FilePath { get; set; }

            public string FileName { get; set; }

            /// <summary>
            /// A plain int with no range check. Reset sets it to 0.
            /// </summary>
            public int FileSplitLengthTime { get; set; }

            public string Username { get; set; }

            public string Password { get; set; }

            public RecordingState State { get; set; }

            public EncoderSettings EncoderSettings { get; set; }

            public static string ConvertStateToLabelString(RecordingState state)
            {
                string stateLabelString = string.Empty;

                switch (state)
                {
                    case RecordingState.Rec_Inactive:
                    case RecordingState.Rec_Active:
                        // Cutting the four-character "Rec_" prefix turns Rec_Active into "Active".
                        // Values outside the two members take the default branch and read
                        // "Inactive".
                        stateLabelString = state.ToString().Substring(4);
                        break;

                    default:
                        stateLabelString = "Inactive";
                        break;
                }

                return stateLabelString;
            }

            public static RecordingState ConvertLabelStringToState(string labelString)
            {
                RecordingState state = RecordingState.Rec_Inactive;

                switch (labelString)
                {
                    case "Inactive":
                    case "Active":
                        // The generic type argument is inferred from Rec_Inactive. Only "Inactive"
                        // and "Active" get here, as "Rec_Inactive" or "Rec_Active", and every
                        // other label returns Rec_Inactive directly.
                        state = EnumTryParse("Rec_" + labelString, RecordingState.Rec_Inactive);
                        break;

                    default:
                        state = RecordingState.Rec_Inactive;
                        break;
                }

                return state;
            }

            /// <summary>
            /// Equals method for comparing objects
            /// </summary>
            /// <param name="other">Second object of the same type</param>
            /// <returns></returns>
            public bool Equals(RecordingSettings other)
            {
                // State is not compared, but the encoder settings are, through their own Equals,
                // which does include the encoder's State. A one-argument call binds here rather
                // than to the overload with the optional flag, because C# prefers the candidate
                // with no omitted optional parameters. Both this EncoderSettings and other must be
                // non-null.
                return (this.RecordingName == other.RecordingName) &&
                       (this.FilePath == other.FilePath) &&
                       (this.FileName == other.FileName) &&
                       (this.FileSplitLengthTime == other.FileSplitLengthTime) &&
                       (this.Username == other.Username) &&
                       (this.Password == other.Password) &&
                       this.EncoderSettings.Equals(other.EncoderSettings);
            }

            /// <summary>
            /// Runs the same member checks as the one-argument overload. With false it gives the
            /// same result, so it matters only when the flag is passed explicitly as true.
            /// </summary>
            public bool Equals(RecordingSettings other, bool withStateCompare = false)
            {
                Boolean result;

                result = (this.RecordingName == other.RecordingName) &&
                       (this.FilePath == other.FilePath) &&
                       (this.FileName == other.FileName) &&
                       (this.FileSplitLengthTime == other.FileSplitLengthTime) &&
                       (this.Username == other.Username) &&
                       (this.Password == other.Password) &&
                       this.EncoderSettings.Equals(other.EncoderSettings);

                if (withStateCompare)
                {
                    result = result && (this.State == other.State);
                }

                return result;
            }

            /// <summary>
            /// Reset settings to original
            /// </summary>
            public void Reset()
            {
                RecordingName = string.Empty;
                FilePath = string.Empty;
                FileName = string.Empty;
                FileSplitLengthTime = 0;
                Username = string.Empty;
                Password = string.Empty;

                State = RecordingState.Rec_Inactive;

                // A new EncoderSettings replaces the old object instead of resetting it, so any
                // other holder of the previous object keeps its values.
                this.EncoderSettings = new EncoderSettings();
            }
        }
    }
}
