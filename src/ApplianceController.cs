/*
 * Holds one shared Appliance connection and uses it to read and write SELRAFEN board network
 * settings. Connect must run first: it sets the address and port 23, checks that the controller
 * has the SELRAFEN device capability and starts the appliance. GetBoards and SetBoards then work
 * through that same static instance. Boards from GetBoards come back with IsChanged false.
 * SetBoards writes only boards flagged as changed, then reads them back and clears the flag on
 * those whose settings match.
 */
using NetworkAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace SELRAFEN_Utility
{
	public static class ApplianceController
	{
		private static Appliance appliance;
		private static string hostName;

		static ApplianceController()
		{
			appliance = new Appliance();
		}

		public static bool Connect(string host)
		{
			hostName = host;
			appliance.Address = host;
			appliance.Port = 23;
			var connectStatus = appliance.Connect();
			// A failed connection returns false before any capability check or start is tried.
			if (connectStatus != Appliance.CommandStatus.OK)
			{
				return false;
			}

			if (!CheckEssentialCapabilities())
			{
				MessageBox.Show(
					"SELRAFEN Device not found on the controller. Please connect to a different controller.",
					"", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			// Start is called only when the appliance is not already running; a failed start makes
			// Connect return false.
			if (!appliance.IsStarted)
			{
				connectStatus = appliance.Start(
					true,
					false,
					false,
					false,
					true
				);
				if (connectStatus != Appliance.CommandStatus.OK)
				{
					return false;
				}
			}
			return true;
		}

		public static void CancelConnect()
		{
			appliance.CancelConnectionAttempt();
		}

		public static SELRAFENBoardInformation[] GetBoards()
		{
			var result = new List<SELRAFENBoardInformation>();
			appliance.GetSELRAFENBoards(out var boards);
			foreach (var item in boards)
			{
				var board = new SELRAFENBoardInformation(item);
				board.Host = appliance.Address;
				board.IsChanged = false;
				result.Add(board);
			}
			return result.ToArray();
		}

		public static Appliance.CommandStatus SetBoards(List<SELRAFENBoardInformation> boards)
		{
			Appliance.CommandStatus result = Appliance.CommandStatus.OK;

			// The status of this Start call is not checked, so writing goes ahead either way.
			if (!appliance.IsStarted)
			{
				appliance.Start(
					true,
					false,
					false,
					false,
					true
				);
			}

			foreach (var board in boards)
			{
				if (board.IsChanged)
				{
					result = appliance.SetSELRAFENBoards(board);
					// The first failed write returns its status at once, so later boards are not
					// written and no read-back happens.
					if (result != Appliance.CommandStatus.OK)
					{
						return result;
					}
				}
			}

			// Re-read boards to check for all changes
			Thread.Sleep(1000);
			appliance.GetSELRAFENBoards(out var writtenBoards);
			for (var i = 0; i < writtenBoards.Length; i++)
			{
				// Read-back boards are matched to the caller's list by index. A static board
				// clears IsChanged only if its address, gateway and mask all match. For example,
				// if only the mask differs, the board stays flagged while OK is still returned.
				if (boards[i].IsChanged && boards[i].UseDHCP == writtenBoards[i].UseDHCP)
				{
					if (!boards[i].UseDHCP)
					{
						if (boards[i].IPv4IPAddress.Equals(writtenBoards[i].IPv4IPAddress) &&
							boards[i].IPv4Gateway.Equals(writtenBoards[i].IPv4Gateway) &&
							boards[i].IPv4SubnetMask.Equals(writtenBoards[i].IPv4SubnetMask))
						{
							boards[i].IsChanged = false;
						}
					}
					else
					{
						boards[i].IsChanged = false;
					}
				}
			}

			return result;
		}

		#region Helper functions

		private static bool CheckEssentialCapabilities()
		{
			var result = appliance.Capabilities.IsSupported(
				Appliance.Capability.SELRAFENDevice);
			return result == Appliance.CommandStatus.OK;
		}

		#endregion
	}
}
