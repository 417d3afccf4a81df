using NetworkAPI;
using SELRAFEN_Utility;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace SELRAFENUtility.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void ConnectGetAndSetBoardsOnPort23()
        {
            using (var standIn = new StandIn(23))
            {
                Assert.True(ApplianceController.Connect("127.0.0.1"));
                Assert.True(standIn.Appliance.Connect() == Appliance.CommandStatus.OK && standIn.Appliance.IsStarted);

                var boards = ApplianceController.GetBoards().ToList();
                Assert.Equal(3, boards.Count);
                Assert.Equal("127.0.0.1", boards[0].Host);
                Assert.Equal("N/A", boards[2].Temperature);
                Assert.True(boards[1].UseDHCP);
                // Writing the boards back as read, with none marked changed, returns OK.
                Assert.Equal(Appliance.CommandStatus.OK, ApplianceController.SetBoards(boards));

                boards[1].UseDHCP = false;
                boards[1].IPv4IPAddress = "172.20.0.9";
                boards[1].IPv4SubnetMask = "255.255.0.0";
                boards[1].IPv4Gateway = "172.20.0.1";
                boards[2].UseDHCP = true;
                // Both edited boards are marked IsChanged; after a successful SetBoards the flags
                // are cleared, as checked next.
                boards[1].IsChanged = boards[2].IsChanged = true;
                Assert.Equal(Appliance.CommandStatus.OK, ApplianceController.SetBoards(boards));
                Assert.False(boards[1].IsChanged || boards[2].IsChanged);

                var written = ApplianceController.GetBoards();
                // Board 0 is untouched and stays static, board 1 now has the static addresses set
                // above, and board 2 has switched to DHCP.
                Assert.Equal(new[] { false, false, true }, written.Select(b => b.UseDHCP));
                Assert.Equal("172.20.0.9", written[1].IPv4IPAddress);
                Assert.Equal("172.20.0.1", written[1].IPv4Gateway);
            }
        }

        [Fact]
        public void ABoardThatRefusesTheChangeStaysChanged()
        {
            using (new StandIn(23))
            {
                Assert.True(ApplianceController.Connect("127.0.0.1"));
                var boards = ApplianceController.GetBoards().ToList();
                // 300 is out of range for an IPv4 octet, so the controller answers
                // InvalidIPV4Format and the board keeps IsChanged set, leaving it marked for the
                // next write.
                boards[0].IPv4IPAddress = "300.1.1.1";
                boards[0].IsChanged = true;
                Assert.Equal(Appliance.CommandStatus.InvalidIPV4Format, ApplianceController.SetBoards(boards));
                Assert.True(boards[0].IsChanged);
            }
        }

        [Fact]
        public void HostManagerRemembersHostsOnceAndClearsThem()
        {
            var hosts = new HostManager();
            var remembered = hosts.Hosts.ToList();
            try
            {
                hosts.ClearHosts();
                Assert.True(hosts.AddHost("Controller-A"));
                // Host names compare without regard to case, so this second add is refused and the
                // first spelling is kept.
                Assert.False(hosts.AddHost("controller-a"));
                Assert.True(hosts.AddHost("10.0.0.5"));
                // The hosts are read without asking for write access: here another reader lets the file only be read.
                string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SELRAFENUtility", "HostInformation.xml");
                using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // A new HostManager reads the hosts back from the file in the order they were
                    // added.
                    Assert.Equal(new[] { "Controller-A", "10.0.0.5" }, new HostManager().Hosts);
                }

                hosts.ClearHosts();
                Assert.Empty(hosts.Hosts);
                Assert.Empty(new HostManager().Hosts);
            }
            finally
            {
                // ClearHosts wiped the shared file, so the finally block puts back the hosts that
                // were there before the test.
                remembered.ForEach(h => hosts.AddHost(h));
            }
        }
    }
}
