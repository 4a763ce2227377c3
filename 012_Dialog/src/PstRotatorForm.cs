/*
 * Shows the PST rotator options from the shared program configuration in a small dialog and writes
 * edited values back to that configuration. On load the stored values fill the controls. Zero port
 * and radio numbers are replaced by defaults, which are also written back. The save button and
 * closing the form both run the same save step. While the communicator is running, the panel and
 * save button are disabled and saving changes nothing, so these settings can only be edited while
 * it is stopped.
 */
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Properties;
using Log4OmCommunicator.Storage;
using System;
using System.Windows.Forms;

public sealed partial class PstRotatorForm : ScalingSplitForm
{
    public PstRotatorForm()
    {
        InitializeComponent();
    }

    private void FormSettingsPstRotator_Closing(object sender, FormClosingEventArgs e)
    {
        SaveSettings();
    }

    private void PstRotatorSettingsForm_Load(object sender, EventArgs e)
    {
        try
        {
            cbRunPstDirect.Checked = StorageFile.TheProgramConfig.PstConfiguration.RunPstRotator;

            // A stored port of 0 is treated as unset and replaced by 12040, the same value the
            // designer gives the port box, before it is shown.
            if (StorageFile.TheProgramConfig.PstConfiguration.PortPstRotator == 0)
            {
                StorageFile.TheProgramConfig.PstConfiguration.PortPstRotator = 12040;
            }
            nudPstPort.Value = StorageFile.TheProgramConfig.PstConfiguration.PortPstRotator;

            checkPstAzimuth.Checked = StorageFile.TheProgramConfig.PstConfiguration.PstRotatorAzimuth;

            cbPstRotatorCallsign.Checked = StorageFile.TheProgramConfig.PstConfiguration.PstRotatorCallsign;

            cbPstRotatorFrequency.Checked = StorageFile.TheProgramConfig.PstConfiguration.PstRotatorFrequency;

            // The radio box has a minimum of 1, so assigning 0 to it would throw; the unset value
            // 0 is turned into 1 first.
            if (StorageFile.TheProgramConfig.PstConfiguration.PstRotatorRadio == 0)
            {
                StorageFile.TheProgramConfig.PstConfiguration.PstRotatorRadio = 1;
            }
            nudPstRotatorRadio.Value = StorageFile.TheProgramConfig.PstConfiguration.PstRotatorRadio;

            if (StorageFile.CommunicatorRunning)
            {
                btSavePstSettings.Enabled = false;
                panelPstSettings.Enabled = false;
            }
        }
        catch (Exception ex)
        {
            LogWriter.Write(ex);
        }
    }

    private void btSavePstSettings_Click(object sender, EventArgs e)
    {
        SaveSettings();
    }

    private void SaveSettings()
    {
        try
        {
            // Closing the form also calls this, so the check keeps a running communicator's
            // settings from being overwritten even though the controls were already disabled on
            // load.
            if (!StorageFile.CommunicatorRunning)
            {
                StorageFile.TheProgramConfig.PstConfiguration.RunPstRotator = cbRunPstDirect.Checked;
                StorageFile.TheProgramConfig.PstConfiguration.PortPstRotator = (int)nudPstPort.Value;
                StorageFile.TheProgramConfig.PstConfiguration.PstRotatorAzimuth = checkPstAzimuth.Checked;
                StorageFile.TheProgramConfig.PstConfiguration.PstRotatorCallsign = cbPstRotatorCallsign.Checked;
                StorageFile.TheProgramConfig.PstConfiguration.PstRotatorFrequency = cbPstRotatorFrequency.Checked;
                StorageFile.TheProgramConfig.PstConfiguration.PstRotatorRadio = (int)nudPstRotatorRadio.Value;
            }
        }
        catch (Exception ex)
        {
            LogWriter.Write(Resources.StorageConfiguration_SaveConfiguration, ex);
        }
    }

    private void FormSettings_Shown(object sender, EventArgs e)
    {
        ScaleSplitContainers(this);
    }
}
