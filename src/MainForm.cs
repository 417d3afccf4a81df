/*
 * Connects to a controller off the UI thread, remembers each host that connected, and shows the
 * returned boards in a grid where the DHCP and IPv4 columns can be edited. The grid is bound to
 * the boards list, so a connect replaces both the list and the binding. Editing a cell flags that
 * row's board as changed, and Apply sends the whole list and reports the returned status. Apply is
 * disabled while a connect runs and is enabled again only on success, and Cancel is enabled only
 * during that wait.
 */
using NetworkAPI;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SELRAFEN_Utility
{
    /// <summary>
    /// Main window: connects to a controller and edits its SELRAFEN boards' network settings.
    /// </summary>
    public partial class MainForm : Form
    {
        private readonly HostManager hostManager = new HostManager();
        private BindingList<SELRAFENBoardInformation> boards = new BindingList<SELRAFENBoardInformation>();

        /// <summary>
        /// Creates the main window and lists the remembered hosts.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            boardsGridView.DataSource = boards;
            ShowHosts();
        }

        private void ShowHosts()
        {
            hostComboBox.Items.Clear();
            // ComboBox.Items.AddRange takes an object array, hence the ToArray<object> conversion.
            hostComboBox.Items.AddRange(hostManager.Hosts.ToArray<object>());
        }

        private async void ConnectButton_Click(object sender, EventArgs e)
        {
            // Trimming keeps surrounding spaces out of both the connect call and the remembered
            // host list.
            string host = hostComboBox.Text.Trim();
            connectButton.Enabled = applyButton.Enabled = false;
            cancelButton.Enabled = true;
            // Connect runs on a pool thread so the window stays responsive and Cancel can be
            // clicked; the code after the await resumes on the UI thread.
            bool connected = await Task.Run(() => ApplianceController.Connect(host));
            cancelButton.Enabled = false;
            connectButton.Enabled = true;
            if (!connected)
            {
                MessageBox.Show(this, "Unable to connect to the controller at \"" + host + "\".", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // A host is only remembered after a successful connect.
            hostManager.AddHost(host);
            ShowHosts();
            // A new list is built rather than refilling the old one, so the grid must be rebound
            // to it on the next line.
            boards = new BindingList<SELRAFENBoardInformation>(ApplianceController.GetBoards().ToList());
            boardsGridView.DataSource = boards;
            applyButton.Enabled = true;
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            ApplianceController.CancelConnect();
        }

        private void ApplyButton_Click(object sender, EventArgs e)
        {
            // EndEdit commits a cell still being typed in, so its value is part of the list that
            // is sent.
            boardsGridView.EndEdit();
            Appliance.CommandStatus status = ApplianceController.SetBoards(boards.ToList());
            MessageBox.Show(this, "Apply: " + status, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Refreshes every grid row from the list after the apply.
            boards.ResetBindings();
        }

        private void ClearHostsButton_Click(object sender, EventArgs e)
        {
            hostManager.ClearHosts();
            ShowHosts();
        }

        private void BoardsGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Row indexes outside the list, such as -1 for the header row, are ignored.
            if (e.RowIndex >= 0 && e.RowIndex < boards.Count)
            {
                boards[e.RowIndex].IsChanged = true;
            }
        }

        private void BoardsGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Check box cells otherwise commit only when focus leaves the cell; committing at once
            // makes CellValueChanged fire on the click itself.
            if (boardsGridView.CurrentCell is DataGridViewCheckBoxCell)
            {
                boardsGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }
    }
}
