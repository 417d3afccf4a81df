/*
 * Keeps a list of host strings saved as XML in the machine-wide common application data folder.
 * The constructor creates that folder if needed and then loads any saved list. AddHost and
 * ClearHosts rewrite the whole file after each change. Hosts gives callers a read-only view of the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace SELRAFEN_Utility
{
    public class HostManager
    {
        /// <summary>
        /// The folder must exist before Serialize opens a StreamWriter, because StreamWriter does
        /// not create missing directories.
        /// </summary>
        public HostManager()
        {
            string folder = Path.GetDirectoryName(Destination);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            // An empty list stays in place when no file exists yet; Deserialize replaces it
            // otherwise.
            hosts = new List<string>();
            Deserialize();
        }

        public ReadOnlyCollection<string> Hosts
        {
            get
            {
                return hosts.AsReadOnly();
            }
        }

        private string Destination
        {
            get
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                return Path.Combine(path, "SELRAFENUtility", "HostInformation.xml");
            }
        }

        public bool AddHost(string host)
        {
            // The match ignores case, so "Server1" is refused once "server1" is stored; a refused
            // host returns false and nothing is written.
            if (!hosts.Exists((string element) => element.Equals(host, StringComparison.InvariantCultureIgnoreCase)))
            {
                hosts.Add(host);
                Serialize();
                return true;
            }

            return false;
        }

        public void ClearHosts()
        {
            hosts.Clear();
            Serialize();
        }

        private void Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<string>));

            // Opening a StreamWriter on this path replaces the file's previous contents with the
            // full current list.
            using (TextWriter writer = new StreamWriter(Destination))
            {
                serializer.Serialize(writer, hosts);
            }
        }

        private void Deserialize()
        {
            Trace.WriteLine(Destination);
            if (File.Exists(Destination))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                using (FileStream fs = new FileStream(Destination, FileMode.Open, FileAccess.Read))
                {
                    hosts = (List<string>)serializer.Deserialize(fs);
                }
            }
        }

        private List<string> hosts;
    }
}
