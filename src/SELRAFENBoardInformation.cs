/*
 * Extends the API's board record with the controller host it was read from and an IsChanged flag
 * that marks boards whose settings still need writing.
 */
using NetworkAPI;

namespace SELRAFEN_Utility
{
	public class SELRAFENBoardInformation : NetworkAPI.Appliance.SELRAFENInfo
	{
		public SELRAFENBoardInformation()
		{
			Host = string.Empty;
		}

		public SELRAFENBoardInformation(Appliance.SELRAFENInfo parent)
		{
			SerialNumber = parent.SerialNumber;
			ProductName = parent.ProductName;
			HardwareRevision = parent.HardwareRevision;
			FirmwareRevision = parent.FirmwareRevision;
			BiosVersion = parent.BiosVersion;
			VideoInputs = parent.VideoInputs;
			IPv4Gateway = parent.IPv4Gateway;
			IPv4IPAddress = parent.IPv4IPAddress;
			IPv4SubnetMask = parent.IPv4SubnetMask;
			IPv6Gateway = parent.IPv6Gateway;
			IPv6IPAddress = parent.IPv6IPAddress;
			IPv6SubnetMask = parent.IPv6SubnetMask;
			UseDHCP = parent.UseDHCP;
			MacAddress = parent.MacAddress;
			// A null or empty temperature is shown as "N/A". This constructor leaves IsChanged
			// false and Host null until the caller sets them.
			Temperature = string.IsNullOrEmpty(parent.Temperature)
				? "N/A"
				: parent.Temperature;
		}

		#region Properties

		public string Host { get; set; }

		public bool IsChanged { get; set; }

		#endregion
	}
}
