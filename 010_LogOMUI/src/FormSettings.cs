/*
 * Handlers for a settings form that start, stop and report the HTTP (WCF) and TCP services.
 * StartServices copies the service name and port from bak and baj into aua.WcfConfiguration, then
 * builds a localhost URL and starts WCF, then TCP. ShowStatus reads Storage.WCFRunning to set the
 * baq label and toggle the bai and bah buttons. It then calls UpdateUrl, which writes the stored
 * configuration back into the controls.
 */
#region Imported Types

using System;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using GalvoTra.TCPServer;
using GalvoTra.WCF;

#endregion

namespace LogOMUI
{
    public sealed partial class FormSettings : FormBase
    {
private void CheckStatus(object sender, EventArgs e)
        {
            // GetStatus runs first so that ShowStatus reads a current Storage.WCFRunning.
            WCFManagement.GetStatus();
            ShowStatus();
        }
      
private void RefreshUrl(object sender, EventArgs e)
        {
            UpdateUrl();
        }
      
private void StartServices(object sender, EventArgs e)
        {
            try
            {
                // if service is currently running
                // do not update settings
                if (Storage.WCFRunning)
                {
                    return;
                }


                // A port of 0 or an empty name is rejected before anything is stored, so the
                // configuration is left unchanged.
                if (string.IsNullOrEmpty(bak.Text) || (int)baj.Value == 0)
                {
                    MessageBox.Show("Both WCF service name & port must be set", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                aua.WcfConfiguration.ServiceName = bak.Text;
                aua.WcfConfiguration.Port = (int)baj.Value;
                //setting the useTCP flag
                aua.WcfConfiguration.UseTCP = ban.Checked;

                
                // The name is trimmed here but stored untrimmed above, e.g. port 8080 and name "
                // Svc " give "localhost:8080/OMService/Svc".
                string url = "localhost:" + ((int)baj.Value).ToString() + "/OMService/" + bak.Text.Trim();
                LogWriter.Write("Settings update with WCF URL " + url, LogWriter.Log4OmLogLevel.Info);
                WCFManagement.RunServices((url));
                try
                {
                    // The TCP port comes from Storage.TheUserConfiguration, not from the form, and
                    // any TCP start error is swallowed so the WCF status still shows.
                    TCPServer.RunServices(Storage.TheUserConfiguration.WcfConfiguration.TcpPort);
                }
                catch
                {

                }
                ShowStatus();
            }
            catch (Exception e1)
            {
                ShowStatus();
                LogWriter.Write("Error : saving WCF settings ", e1);
                MessageBox.Show(e1.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

private void StopServices(object sender, EventArgs e)
        {
            try
            {
                GalvoTra.Common.LogWriter.Write("Stoping HTTP access",LogWriter.Log4OmLogLevel.Info);
                // WCF is stopped before TCP, so an exception here skips the TCP stop; ShowStatus
                // still runs after the catch.
                WCFManagement.StopServices();
                LogWriter.Write("Stopped HTTP access",LogWriter.Log4OmLogLevel.Info);

                LogWriter.Write("Stoping TCP access", LogWriter.Log4OmLogLevel.Info);
                TCPServer.StopServices();
                LogWriter.Write("Stopped TCP access", LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception Ex)
            {
                LogWriter.Write("Error stopping services",Ex);
            }

            ShowStatus();
        }

private void ShowStatus() {
            try {
                if (Storage.WCFRunning) {
                    baq.Text = "Running";
                    baq.ForeColor = System.Drawing.Color.Black;
                    baq.BackColor = System.Drawing.Color.LightGreen;
                    // Only the WCF flag decides the button states; TCP state is not checked.
                    bai.Enabled = false;
                    bah.Enabled = true;
                }
                else {
                    baq.Text = "Stopped";
                    baq.ForeColor = System.Drawing.Color.White;
                    baq.BackColor = System.Drawing.Color.Red;
                    bai.Enabled = true;
                    bah.Enabled = false;
                }
                UpdateUrl ();
            } catch {
                // Any exception while reading the status shows "Unknown" and enables bai, so a
                // start can still be tried.
                baq.Text = "Unknown";
                baq.ForeColor = System.Drawing.SystemColors.ControlText;
                baq.BackColor = System.Drawing.SystemColors.Control;
                bai.Enabled = true;
                bah.Enabled = false;
            }
        }
      
private void UpdateUrl() {
            try {
                bag.Text = "Http Port number " + aua.WcfConfiguration.Port.ToString ();
                bag.Text += "/OMService/" + aua.WcfConfiguration.ServiceName;
                bak.Text = aua.WcfConfiguration.ServiceName;
                // These defaults fill only the controls; e.g. a stored port 0 leaves bag reading
                // "Http Port number 0/OMService/" while baj shows 8080.
                if (string.IsNullOrEmpty (bak.Text)) {
                    bak.Text = "OMService";
                }
                baj.Value = aua.WcfConfiguration.Port;
                if (baj.Value == 0) {
                    baj.Value = 8080;
                }
            } catch {
                bag.Text = string.Empty;
            }
        }
        
    }
}
