namespace SELRAFEN_Utility
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.hostLabel = new System.Windows.Forms.Label();
            this.hostComboBox = new System.Windows.Forms.ComboBox();
            this.connectButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.clearHostsButton = new System.Windows.Forms.Button();
            this.applyButton = new System.Windows.Forms.Button();
            this.boardsGridView = new System.Windows.Forms.DataGridView();
            this.hostColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.serialNumberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.productNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.firmwareRevisionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.macAddressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.temperatureColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.useDHCPColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ipv4IPAddressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ipv4SubnetMaskColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ipv4GatewayColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.boardsGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // hostLabel
            // 
            this.hostLabel.AutoSize = true;
            this.hostLabel.Location = new System.Drawing.Point(12, 16);
            this.hostLabel.Name = "hostLabel";
            this.hostLabel.Text = "Host:";
            // 
            // hostComboBox
            // 
            this.hostComboBox.Location = new System.Drawing.Point(60, 12);
            this.hostComboBox.Name = "hostComboBox";
            this.hostComboBox.Size = new System.Drawing.Size(220, 21);
            this.hostComboBox.TabIndex = 0;
            // 
            // connectButton
            // 
            this.connectButton.Location = new System.Drawing.Point(290, 10);
            this.connectButton.Name = "connectButton";
            this.connectButton.Size = new System.Drawing.Size(90, 25);
            this.connectButton.TabIndex = 1;
            this.connectButton.Text = "Connect";
            this.connectButton.Click += new System.EventHandler(this.ConnectButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Enabled = false;
            this.cancelButton.Location = new System.Drawing.Point(386, 10);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(90, 25);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // clearHostsButton
            // 
            this.clearHostsButton.Location = new System.Drawing.Point(482, 10);
            this.clearHostsButton.Name = "clearHostsButton";
            this.clearHostsButton.Size = new System.Drawing.Size(90, 25);
            this.clearHostsButton.TabIndex = 3;
            this.clearHostsButton.Text = "Clear hosts";
            this.clearHostsButton.Click += new System.EventHandler(this.ClearHostsButton_Click);
            // 
            // applyButton
            // 
            this.applyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.applyButton.Enabled = false;
            this.applyButton.Location = new System.Drawing.Point(882, 426);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(90, 25);
            this.applyButton.TabIndex = 5;
            this.applyButton.Text = "Apply";
            this.applyButton.Click += new System.EventHandler(this.ApplyButton_Click);
            // 
            // boardsGridView
            // 
            this.boardsGridView.AllowUserToAddRows = false;
            this.boardsGridView.AllowUserToDeleteRows = false;
            this.boardsGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.boardsGridView.AutoGenerateColumns = false;
            this.boardsGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.hostColumn,
            this.serialNumberColumn,
            this.productNameColumn,
            this.firmwareRevisionColumn,
            this.macAddressColumn,
            this.temperatureColumn,
            this.useDHCPColumn,
            this.ipv4IPAddressColumn,
            this.ipv4SubnetMaskColumn,
            this.ipv4GatewayColumn});
            this.boardsGridView.Location = new System.Drawing.Point(12, 44);
            this.boardsGridView.Name = "boardsGridView";
            this.boardsGridView.Size = new System.Drawing.Size(960, 374);
            this.boardsGridView.TabIndex = 4;
            this.boardsGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.BoardsGridView_CellValueChanged);
            this.boardsGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.BoardsGridView_CurrentCellDirtyStateChanged);
            // 
            // hostColumn
            // 
            this.hostColumn.DataPropertyName = "Host";
            this.hostColumn.HeaderText = "Host";
            this.hostColumn.Name = "hostColumn";
            this.hostColumn.ReadOnly = true;
            // 
            // serialNumberColumn
            // 
            this.serialNumberColumn.DataPropertyName = "SerialNumber";
            this.serialNumberColumn.HeaderText = "Serial Number";
            this.serialNumberColumn.Name = "serialNumberColumn";
            this.serialNumberColumn.ReadOnly = true;
            // 
            // productNameColumn
            // 
            this.productNameColumn.DataPropertyName = "ProductName";
            this.productNameColumn.HeaderText = "Product";
            this.productNameColumn.Name = "productNameColumn";
            this.productNameColumn.ReadOnly = true;
            // 
            // firmwareRevisionColumn
            // 
            this.firmwareRevisionColumn.DataPropertyName = "FirmwareRevision";
            this.firmwareRevisionColumn.HeaderText = "Firmware";
            this.firmwareRevisionColumn.Name = "firmwareRevisionColumn";
            this.firmwareRevisionColumn.ReadOnly = true;
            // 
            // macAddressColumn
            // 
            this.macAddressColumn.DataPropertyName = "MacAddress";
            this.macAddressColumn.HeaderText = "MAC Address";
            this.macAddressColumn.Name = "macAddressColumn";
            this.macAddressColumn.ReadOnly = true;
            // 
            // temperatureColumn
            // 
            this.temperatureColumn.DataPropertyName = "Temperature";
            this.temperatureColumn.HeaderText = "Temperature";
            this.temperatureColumn.Name = "temperatureColumn";
            this.temperatureColumn.ReadOnly = true;
            // 
            // useDHCPColumn
            // 
            this.useDHCPColumn.DataPropertyName = "UseDHCP";
            this.useDHCPColumn.HeaderText = "DHCP";
            this.useDHCPColumn.Name = "useDHCPColumn";
            // 
            // ipv4IPAddressColumn
            // 
            this.ipv4IPAddressColumn.DataPropertyName = "IPv4IPAddress";
            this.ipv4IPAddressColumn.HeaderText = "IPv4 Address";
            this.ipv4IPAddressColumn.Name = "ipv4IPAddressColumn";
            // 
            // ipv4SubnetMaskColumn
            // 
            this.ipv4SubnetMaskColumn.DataPropertyName = "IPv4SubnetMask";
            this.ipv4SubnetMaskColumn.HeaderText = "IPv4 Subnet Mask";
            this.ipv4SubnetMaskColumn.Name = "ipv4SubnetMaskColumn";
            // 
            // ipv4GatewayColumn
            // 
            this.ipv4GatewayColumn.DataPropertyName = "IPv4Gateway";
            this.ipv4GatewayColumn.HeaderText = "IPv4 Gateway";
            this.ipv4GatewayColumn.Name = "ipv4GatewayColumn";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 461);
            this.Controls.Add(this.hostLabel);
            this.Controls.Add(this.hostComboBox);
            this.Controls.Add(this.connectButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.clearHostsButton);
            this.Controls.Add(this.boardsGridView);
            this.Controls.Add(this.applyButton);
            this.Name = "MainForm";
            this.Text = "SELRAFEN Utility";
            ((System.ComponentModel.ISupportInitialize)(this.boardsGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label hostLabel;
        private System.Windows.Forms.ComboBox hostComboBox;
        private System.Windows.Forms.Button connectButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button clearHostsButton;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.DataGridView boardsGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn hostColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn serialNumberColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn productNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn firmwareRevisionColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn macAddressColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn temperatureColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn useDHCPColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ipv4IPAddressColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ipv4SubnetMaskColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ipv4GatewayColumn;
    }
}
