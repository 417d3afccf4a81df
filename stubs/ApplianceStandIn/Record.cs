using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ApplianceStandIn
{
    /// <summary>
    /// A named object of the controller (source, layout, window, encoder, RTSP server, recording):
    /// its "Name: value" fields in the order the controller lists them, its text overlays and its client data.
    /// </summary>
    public class Record
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Creates a record from label/value pairs.
        /// </summary>
        public Record(params string[] pairs)
        {
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                this[pairs[i]] = pairs[i + 1];
            }
            OverlayTexts = new List<string>();
            ClientData = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            ScheduleItems = new List<string>();
            Windows = new List<Record>();
        }

        /// <summary>The OverlayText values, in the TextOverlay.FromString shape.</summary>
        public List<string> OverlayTexts { get; private set; }

        /// <summary>Client data by "client/value" key.</summary>
        public Dictionary<string, string> ClientData { get; private set; }

        /// <summary>The object's schedule items.</summary>
        public List<string> ScheduleItems { get; private set; }

        /// <summary>A layout's windows, by index.</summary>
        public List<Record> Windows { get; private set; }

        /// <summary>
        /// A field's value, or null; setting null removes the field, setting a new label appends it.
        /// </summary>
        public string this[string label]
        {
            get
            {
                int index = fields.FindIndex(f => f.Key == label);
                return index < 0 ? null : fields[index].Value;
            }
            set
            {
                int index = fields.FindIndex(f => f.Key == label);
                if (value == null)
                {
                    if (index >= 0)
                    {
                        fields.RemoveAt(index);
                    }
                }
                else if (index < 0)
                {
                    fields.Add(new KeyValuePair<string, string>(label, value));
                }
                else
                {
                    fields[index] = new KeyValuePair<string, string>(label, value);
                }
            }
        }

        /// <summary>
        /// Sets fields from a command's option words through an option-to-label map;
        /// returns false when the command has an option that the map lacks.
        /// </summary>
        public bool Apply(CommandLine command, IDictionary<string, string> labels)
        {
            if (command.Options.Keys.Any(o => !labels.ContainsKey(o)))
            {
                return false;
            }
            foreach (KeyValuePair<string, string> option in command.Options)
            {
                this[labels[option.Key]] = option.Value;
            }
            return true;
        }

        /// <summary>
        /// A deep copy: fields, overlays, client data, schedule items and windows.
        /// </summary>
        public Record Copy()
        {
            Record copy = new Record();
            copy.fields.AddRange(fields);
            copy.OverlayTexts.AddRange(OverlayTexts);
            foreach (KeyValuePair<string, string> data in ClientData)
            {
                copy.ClientData[data.Key] = data.Value;
            }
            copy.ScheduleItems.AddRange(ScheduleItems);
            copy.Windows.AddRange(Windows.Select(w => w.Copy()));
            return copy;
        }

        /// <summary>
        /// The fields as "Name: value" lines (a field with an empty label is a line of its own),
        /// then one OverlayText line per text overlay.
        /// </summary>
        public override string ToString()
        {
            return string.Join("\r\n", fields.Select(f => f.Key.Length == 0 ? f.Value : f.Key + ": " + f.Value)
                .Concat(OverlayTexts.Select(t => "OverlayText: " + t)));
        }
    }
}
