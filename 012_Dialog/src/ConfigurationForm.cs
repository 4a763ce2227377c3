/*
 * Builds the settings dialog entirely in code. Field initializers create the controls, AddRow
 * places them in fixed 34-pixel rows, the Load handler fills them from
 * StorageFile.TheProgramConfig, and StoreConfiguration writes them back to that same object. Ports
 * pass through NumericUpDown boxes limited to 0–65535 and the read position through one limited to
 * 999000000, so config values move as decimals cast to int and long.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;

/// <summary>
/// Edits the connection to the logbook server, the TCP and UDP listeners and the monitored ADIF
/// file in StorageFile.TheProgramConfig. Like the other settings dialogs it stores on Save and on
/// close, and nothing can be changed while the communicator runs.
/// </summary>
public sealed class ConfigurationForm : ScalingSplitForm
{
    private readonly TextBox serverAddressBox = new TextBox();
    private readonly NumericUpDown serverPortBox = NewPortBox();
    private readonly CheckBox tcpListenerCheckBox = new CheckBox();
    private readonly NumericUpDown tcpListenerPortBox = NewPortBox();
    private readonly CheckBox qarTestCheckBox = new CheckBox();
    private readonly NumericUpDown qarTestPortBox = NewPortBox();
    private readonly CheckBox n1mmCheckBox = new CheckBox();
    private readonly NumericUpDown n1mmPortBox = NewPortBox();
    private readonly CheckBox adifUdpCheckBox = new CheckBox();
    private readonly NumericUpDown adifUdpPortBox = NewPortBox();
    private readonly CheckBox adifMonitorCheckBox = new CheckBox();
    private readonly TextBox adifMonitorFileBox = new TextBox();
    private readonly Button browseButton = new Button();
    /// <summary>
    /// Minimum stays at the default 0 with no decimal places, so only whole positions from 0 to
    /// 999000000 can be entered.
    /// </summary>
    private readonly NumericUpDown adifMonitorPositionBox = new NumericUpDown { Maximum = 999000000 };
    private readonly Button saveButton = new Button();
    private readonly Panel settingsPanel = new Panel();

    public ConfigurationForm()
    {
        Text = "Configuration";
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        ClientSize = new Size(430, 330);
        // The panel covers the top 290 pixels of the 330-pixel client area, so the Save button at
        // y 296 lies outside it and is enabled or disabled on its own.
        settingsPanel.SetBounds(0, 0, 430, 290);
        Controls.Add(settingsPanel);

        AddRow(0, new Label { Text = "Logbook server" }, serverAddressBox, serverPortBox);
        AddRow(1, tcpListenerCheckBox, null, tcpListenerPortBox, "TCP add-message listener");
        AddRow(2, qarTestCheckBox, null, qarTestPortBox, "QAR-Test UDP");
        AddRow(3, n1mmCheckBox, null, n1mmPortBox, "N1MM UDP");
        AddRow(4, adifUdpCheckBox, null, adifUdpPortBox, "ADIF UDP");
        AddRow(5, adifMonitorCheckBox, null, null, "Monitor ADIF file");
        // The button takes the text "..." and gets the 120-pixel width because a second control
        // follows. The file box spans x 135 to 420 because this row has no port box.
        AddRow(6, browseButton, adifMonitorFileBox, null, "...");
        AddRow(7, new Label { Text = "Read position" }, adifMonitorPositionBox, null);

        saveButton.Text = "Save";
        saveButton.SetBounds(340, 296, 80, 26);
        Controls.Add(saveButton);

        saveButton.Click += (sender, e) => StoreConfiguration();
        browseButton.Click += BrowseAdifFile;
        Load += ConfigurationForm_Load;
        FormClosing += (sender, e) => StoreConfiguration();
        Shown += (sender, e) => ScaleSplitContainers(this);
    }

    private static NumericUpDown NewPortBox()
    {
        return new NumericUpDown { Maximum = 65535 };
    }

    private void AddRow(int row, Control first, Control second, Control port, string text = null)
    {
        // Rows start 10 pixels down and are 34 pixels apart: row 3 sits at y 112 and row 7 at y
        // 248, inside the 290-pixel panel.
        var top = 10 + row * 34;
        if (text != null)
        {
            first.Text = text;
        }
        // A first control on its own is 250 wide. Otherwise it is 120 wide, and the second control
        // starts at x 135: it is 190 wide when a port box follows at x 335, and 285 wide when none
        // does, so each row ends at x 420.
        first.SetBounds(10, top, second == null ? 250 : 120, 24);
        settingsPanel.Controls.Add(first);
        if (second != null)
        {
            second.SetBounds(135, top, port == null ? 285 : 190, 24);
            settingsPanel.Controls.Add(second);
        }
        if (port != null)
        {
            port.SetBounds(335, top, 85, 24);
            settingsPanel.Controls.Add(port);
        }
    }

    private void ConfigurationForm_Load(object sender, EventArgs e)
    {
        try
        {
            var config = StorageFile.TheProgramConfig;
            serverAddressBox.Text = config.Log4OmServerAddress;
            // Setting Value outside a box's range throws ArgumentOutOfRangeException. The catch
            // then logs it, and the remaining fields and the Enabled lines below are left as they
            // were.
            serverPortBox.Value = config.Log4OmServerTCPPort;
            tcpListenerCheckBox.Checked = config.TcpIncomingAddMessageEnabled;
            tcpListenerPortBox.Value = config.TcpIncomingPort;
            qarTestCheckBox.Checked = config.UdpIncomingQarTestEnabled;
            qarTestPortBox.Value = config.UdpQarIncomingPort;
            n1mmCheckBox.Checked = config.UdpIncomingN1MMEnabled;
            n1mmPortBox.Value = config.UdpN1MMIncomingPort;
            adifUdpCheckBox.Checked = config.UdpAdifIncomingEnabled;
            adifUdpPortBox.Value = config.UdpAdifIncomingPort;
            adifMonitorCheckBox.Checked = config.AdifMonitorForImportEnabled;
            adifMonitorFileBox.Text = config.AdifMonitorForImportFilename;
            adifMonitorPositionBox.Value = config.AdifMonitorForImportActualPosition;

            settingsPanel.Enabled = !StorageFile.CommunicatorRunning;
            saveButton.Enabled = !StorageFile.CommunicatorRunning;
        }
        catch (Exception ex)
        {
            LogWriter.Write(ex);
        }
    }

    private void StoreConfiguration()
    {
        try
        {
            // While the communicator runs, nothing is written, neither on Save nor on close.
            if (StorageFile.CommunicatorRunning) return;

            var config = StorageFile.TheProgramConfig;
            config.Log4OmServerAddress = serverAddressBox.Text.Trim();
            // The boxes hold whole numbers only, so the casts from decimal lose nothing.
            config.Log4OmServerTCPPort = (int)serverPortBox.Value;
            config.TcpIncomingAddMessageEnabled = tcpListenerCheckBox.Checked;
            config.TcpIncomingPort = (int)tcpListenerPortBox.Value;
            config.UdpIncomingQarTestEnabled = qarTestCheckBox.Checked;
            config.UdpQarIncomingPort = (int)qarTestPortBox.Value;
            config.UdpIncomingN1MMEnabled = n1mmCheckBox.Checked;
            config.UdpN1MMIncomingPort = (int)n1mmPortBox.Value;
            config.UdpAdifIncomingEnabled = adifUdpCheckBox.Checked;
            config.UdpAdifIncomingPort = (int)adifUdpPortBox.Value;
            config.AdifMonitorForImportEnabled = adifMonitorCheckBox.Checked;
            // Another file is read from its start.
            if (config.AdifMonitorForImportFilename != adifMonitorFileBox.Text.Trim())
            {
                // This comparison must run before the filename is overwritten below, and the
                // zeroed box is then what gets stored. For example, switching from a.adi at
                // position 5000 to b.adi stores position 0.
                adifMonitorPositionBox.Value = 0;
            }
            config.AdifMonitorForImportFilename = adifMonitorFileBox.Text.Trim();
            config.AdifMonitorForImportActualPosition = (long)adifMonitorPositionBox.Value;
        }
        catch (Exception ex)
        {
            LogWriter.Write("Error StoreConfiguration()", ex);
        }
    }

    private void BrowseAdifFile(object sender, EventArgs e)
    {
        using (var dialog = new OpenFileDialog())
        {
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Only the text box changes here; the file reaches the configuration when
                // StoreConfiguration runs on Save or on close.
                adifMonitorFileBox.Text = dialog.FileName;
            }
        }
    }
}
