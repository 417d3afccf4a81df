/*
 * Plain property bag with no logic. VideoInputs is the only numeric value and UseDHCP the only
 * flag; revisions, temperature and all addresses stay as strings.
 */
namespace NetworkAPI
{
    public partial class Appliance
    {
        public class SELRAFENInfo
        {
            public string SerialNumber { get; set; }
            public string ProductName { get; set; }
            public string HardwareRevision { get; set; }
            public string FirmwareRevision { get; set; }
            public string BiosVersion { get; set; }
            public int VideoInputs { get; set; }
            public bool UseDHCP { get; set; }
            public string MacAddress { get; set; }
            /// <summary>
            /// Kept as text, so no unit or numeric range is enforced here.
            /// </summary>
            public string Temperature { get; set; }
            public string IPv4IPAddress { get; set; }
            public string IPv4SubnetMask { get; set; }
            public string IPv4Gateway { get; set; }
            public string IPv6IPAddress { get; set; }
            public string IPv6SubnetMask { get; set; }
            public string IPv6Gateway { get; set; }
        }
    }
}
