/*
 * Reads an appliance's output layout size by sending the Output command through the appliance
 * given at construction and parsing the reply's OutputLayout field into a Size.
 */
using System;
using System.Drawing;

namespace NetworkAPI
{
    public partial class Appliance
    {
        public partial class OutputInfo
        {            
            private Appliance appliance;
            private NetworkAPICapabilities capabilities = new NetworkAPICapabilities();
            
            public OutputInfo(Appliance appliance)
            {
                this.appliance = appliance;
            }

            public CommandStatus GetOutputLayout(out Size layoutSize)
            {
                layoutSize = new Size();

                string result = appliance.SendCommand("Output");
                CommandStatus errorReply = ErrorFromResult(result);
                if (errorReply != CommandStatus.UnknownError)
                    return errorReply;

                string sLayoutSize = GetField(result, "OutputLayout");

                // A field such as "1920x1080" splits into 1920 and 1080. A non-numeric part or a
                // missing second part throws inside the try and returns InternalError.
                string[] parts = sLayoutSize.Split('x');
                try
                {
                    layoutSize = new Size(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]));
                }
                catch
                {
                    return CommandStatus.InternalError;
                }

                return CommandStatus.OK;
            }
        }
    }
}
