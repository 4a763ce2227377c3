/*
 * Checks the support form's inputs, passes them to SupportManagement to send a support request,
 * and reports the outcome in message boxes. On success it also opens a temporary folder in
 * Explorer. Any exception is logged rather than shown to the user.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using GalvoTra.BL;
using GalvoTra.Common;

namespace LogOMUI
{
  public sealed partial class SupportForm : FormBase
  {
    public SupportForm()
    {
      this.getStandardInformation();
    }

    private void sendEmailButton_Click(object sender, EventArgs e)
    {
      try
      {
        // Nothing is checked or sent until the consent checkbox is ticked.
        if (!this.SendLogCheck.Checked)
        {
          MessageBox.Show("You must agree to the privacy policy", "要求が違います", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return;
        }
        // Text is trimmed first, so whitespace-only input counts as empty; the Message field is
        // not required.
        if (string.IsNullOrEmpty(this.NameText.Text.Trim()) || string.IsNullOrEmpty(this.Email.Text.Trim()) || string.IsNullOrEmpty(this.EstimateListeningFreq.Text.Trim()))
        {
          MessageBox.Show("The name, the email and the description are mandatory fields", "要求が違います", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return;
        }
        string str = new SupportManagement().SendSupportRequest(this.NameText.Text.Trim(), this.Email.Text.Trim(), this.Message.Text.Trim(), this.EstimateListeningFreq.Text.Trim(), this.messageCallBack.Text.Trim(), this.Privacy.Checked, this.SendScreenCheck.Checked, this.EstimateSendingFreq.Text.Trim(), this.EstimateSendingFreq2.Checked);
        // A null or empty result counts as a failed send; any other string is shown to the user as
        // the request's reference.
        if (string.IsNullOrEmpty(str))
        {
          MessageBox.Show("The email has not been sent", "Email sending...", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        else
        {
          MessageBox.Show("The email has been sent successfully with ticket " + str + ". Please keep the ticket number.", "Sending Email", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          // The separate try logs a failure to start Explorer without undoing the success message
          // already shown.
          try
          {
            new Process()
            {
              StartInfo = {
                UseShellExecute = true,
                FileName = "explorer.exe",
                Arguments = Constants.Log4OMTemporaryFolder
              }
            }.Start();
          }
          catch (Exception ex)
          {
            LogWriter.Write(ex);
          }
        }
      }
      catch (Exception ex)
      {
        LogWriter.Write(ex);
      }
    }
  }
}
