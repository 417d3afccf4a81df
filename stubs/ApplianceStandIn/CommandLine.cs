using System;
using System.Collections.Generic;
using System.Text;

namespace ApplianceStandIn
{
    /// <summary>
    /// One command line as the controller reads it: the command word, its positional
    /// arguments and its "/Name:value" option words. Quotes group words; a doubled quote
    /// inside quotes stands for one quote.
    /// </summary>
    public class CommandLine
    {
        /// <summary>
        /// Splits a command line.
        /// </summary>
        public CommandLine(string text)
        {
            Text = text;
            Arguments = new List<string>();
            Options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            List<string> quotedWords = new List<string>();
            List<string> words = Split(text, quotedWords);
            Name = words.Count > 0 ? words[0] : string.Empty;
            for (int i = 1; i < words.Count; i++)
            {
                string word = words[i];
                if (word.StartsWith("/") && word.Length > 1 && !quotedWords.Contains(word))
                {
                    int colon = word.IndexOf(':');
                    Options[colon < 0 ? word.Substring(1) : word.Substring(1, colon - 1)] =
                        colon < 0 ? string.Empty : word.Substring(colon + 1);
                }
                else
                {
                    Arguments.Add(word);
                }
            }
        }

        /// <summary>The whole command line.</summary>
        public string Text { get; private set; }

        /// <summary>The command word.</summary>
        public string Name { get; private set; }

        /// <summary>The positional arguments, unquoted.</summary>
        public List<string> Arguments { get; private set; }

        /// <summary>The option words by name, values unquoted ("" for a bare flag).</summary>
        public Dictionary<string, string> Options { get; private set; }

        /// <summary>The positional argument at the index, or null.</summary>
        public string Argument(int index)
        {
            return index < Arguments.Count ? Arguments[index] : null;
        }

        /// <summary>The value of an option word, or null when it is absent.</summary>
        public string Option(string name)
        {
            string value;
            return Options.TryGetValue(name, out value) ? value : null;
        }

        private static List<string> Split(string text, List<string> quotedWords)
        {
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            bool inQuotes = false;
            bool quoted = false;
            bool startsQuoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"')
                {
                    if (inQuotes && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        word.Append('"');
                        i++;
                    }
                    else
                    {
                        startsQuoted |= word.Length == 0 && !quoted;
                        inQuotes = !inQuotes;
                        quoted = true;
                    }
                }
                else if (char.IsWhiteSpace(c) && !inQuotes)
                {
                    Add(words, word, quoted, startsQuoted, quotedWords);
                    quoted = startsQuoted = false;
                }
                else
                {
                    word.Append(c);
                }
            }
            Add(words, word, quoted, startsQuoted, quotedWords);
            return words;
        }

        private static void Add(List<string> words, StringBuilder word, bool quoted, bool startsQuoted, List<string> quotedWords)
        {
            if (word.Length > 0 || quoted)
            {
                words.Add(word.ToString());
                if (startsQuoted)
                {
                    quotedWords.Add(word.ToString());
                }
            }
            word.Clear();
        }
    }
}
