using System;

namespace NetworkAPI
{
    /// <summary>
    /// Event args for the TCP and RS232 event delegates
    /// </summary>
    public class DataTransmissionEventArgs : EventArgs
    {
        /// <summary>
        /// Created the event args
        /// </summary>
        /// <param name="message">Data transmission from the connection</param>
        public DataTransmissionEventArgs(string message)
        {
            // Data is set only here, so handlers see the exact string passed in, which may be
            // empty.
            Data = message;
        }

        /// <summary>
        /// TCP or RS232 data transmission
        /// </summary>
        public string Data
        {
            get;
            private set;
        }
    }
}
