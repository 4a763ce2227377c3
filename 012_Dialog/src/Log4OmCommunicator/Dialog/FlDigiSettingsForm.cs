using System;
using System.Windows.Forms;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;
using IniParser;
using Log4OmCommunicator.BE;
using Log4Om.Shared;

namespace Log4OmCommunicator.Dialog {
      public sealed class FlDigiSettingsForm : ScalingSplitForm {
            private System.ComponentModel.IContainer components;
            private Button buttonSave;
            private Panel panelConnection;
            private Label labelConnectionHeader;
            private Panel panelAdif;
            private Label labelAdifHeader;
            private Label labelPort;
            private NumericUpDown numericPort;
            private CheckBox checkBoxEnabled;
            private Button buttonBrowse;
            private TextBox textBoxAdifPath;
            private CheckBox checkBoxReceiveFreq;
            private CheckBox checkBoxSendFreq;
            private TextBox textBoxAddress;
            private Label labelAddress;
            private Label labelAdifPath;
            private Label labelPosition;
            private NumericUpDown numericPosition;

            public FlDigiSettingsForm() {
                  InitializeComponent();
            }

            private void buttonSave_Click(object sender, EventArgs e) {
                   StoreConfiguration();
            }

            /// <summary>
            /// Runs on Save and again on closing, so Save followed by Close writes the same values
            /// twice. The early return also skips the position field, so nothing at all is stored
            /// while running.
            /// </summary>
            private void StoreConfiguration() {
                  try {

                        // Is the communicator running?
                        if (StorageFile.CommunicatorRunning) return;
                        
                        StorageFile.TheProgramConfig.FlDigiEnabled = checkBoxEnabled.Checked;
                        StorageFile.TheProgramConfig.FlDigiAddress = textBoxAddress.Text;
                        
                        // IsNullOrEmpty does not treat a blank string such as " " as empty, so
                        // that is stored unchanged. Only a truly empty box gets the default.
                        if(string.IsNullOrEmpty(StorageFile.TheProgramConfig.FlDigiAddress)) {
                              StorageFile.TheProgramConfig.FlDigiAddress = "127.0.0.1";
                        }

                        // NumericUpDown gives a decimal, and the designer caps this control at
                        // 100000. A value of 0 becomes 7362.
                        StorageFile.TheProgramConfig.FlDigiPort = (int)numericPort.Value;
                        if(StorageFile.TheProgramConfig.FlDigiPort == 0) {
                              StorageFile.TheProgramConfig.FlDigiPort = 7362;
                        }

                        StorageFile.TheProgramConfig.FlDigiSendFreq = checkBoxSendFreq.Checked;
                        StorageFile.TheProgramConfig.FlDigiReceiveFreq = checkBoxReceiveFreq.Checked;
                        // Only the ADIF path is trimmed; the address is stored exactly as typed.
                        StorageFile.TheProgramConfig.FlDigiAdifPath = textBoxAdifPath.Text.Trim();

                        // The designer caps this control at 999000000, which always fits in a
                        // long.
                        StorageFile.TheProgramConfig.FlDigiMonitorForImportActualPosition = (long)numericPosition.Value;

                  } catch (Exception ex) {
                        LogWriter.Write("Error StoreConfiguration()", ex);
                  }
            }

            private void FlDigiSettingsForm_Load(object sender, EventArgs e) {
                  try {
                        checkBoxEnabled.Checked = StorageFile.TheProgramConfig.FlDigiEnabled;

                        textBoxAddress.Text = StorageFile.TheProgramConfig.FlDigiAddress;
                        if (string.IsNullOrEmpty(textBoxAddress.Text)) {
                              textBoxAddress.Text = "127.0.0.1";
                        }

                        // If a stored port is above the control's maximum of 100000, this
                        // assignment throws. The catch then skips every later step, including the
                        // Enabled settings.
                        numericPort.Value = StorageFile.TheProgramConfig.FlDigiPort;
                        if (numericPort.Value == 0) {
                              numericPort.Value = 7362;
                        }

                        checkBoxSendFreq.Checked = StorageFile.TheProgramConfig.FlDigiSendFreq;
                        checkBoxReceiveFreq.Checked = StorageFile.TheProgramConfig.FlDigiReceiveFreq;
                        textBoxAdifPath.Text = StorageFile.TheProgramConfig.FlDigiAdifPath;

                        // Keeps the UI in line with StoreConfiguration's early return, which
                        // ignores edits while running.
                        checkBoxEnabled.Enabled = !StorageFile.CommunicatorRunning;
                        checkBoxReceiveFreq.Enabled = !StorageFile.CommunicatorRunning;
                        checkBoxSendFreq.Enabled = !StorageFile.CommunicatorRunning;
                        textBoxAddress.Enabled = !StorageFile.CommunicatorRunning;
                        textBoxAdifPath.Enabled = !StorageFile.CommunicatorRunning;
                        numericPort.Enabled = !StorageFile.CommunicatorRunning;
                        buttonBrowse.Enabled = !StorageFile.CommunicatorRunning;

                        // numericPosition stays enabled while running, but StoreConfiguration
                        // discards any change made to it then.
                        numericPosition.Value = StorageFile.TheProgramConfig.FlDigiMonitorForImportActualPosition;

                  } catch (Exception ex) {
                        LogWriter.Write(ex);
                  }
            }
            
            /// <summary>
            /// Cancelling the dialog leaves the current path as it is. Any exception is swallowed
            /// without logging.
            /// </summary>
            private void buttonBrowse_Click(object sender, EventArgs e) {
                  try {
                        var dialog = new OpenFileDialog();
                        if (dialog.ShowDialog() != DialogResult.OK) {
                              return;
                        }

                        textBoxAdifPath.Text = dialog.FileName;

                  } catch { }
            }

            /// <summary>
            /// Saves however the form is closed, so edits are kept even without pressing Save.
            /// </summary>
            private void FlDigiSettingsForm_FormClosing(object sender, FormClosingEventArgs e) {
                  StoreConfiguration();
            }

            /// <summary>
            /// Scales the split containers on Shown, once the form and its controls exist.
            /// </summary>
            private void FlDigiSettingsForm_Shown(object sender, EventArgs e) {
                  ScaleSplitContainers(this);
            }

            protected override void Dispose(bool disposing) {
                  if (disposing && components != null) {
                        components.Dispose();
                  }
                  base.Dispose(disposing);
            }

            /// <summary>
            /// ApplyResources pulls each control's text and layout from the form's resources.
            /// Layout stays suspended until every control is added, and the Load, Shown and
            /// FormClosing handlers are wired at the end.
            /// </summary>
            private void InitializeComponent() {
                  var resources = new System.ComponentModel.ComponentResourceManager(typeof(FlDigiSettingsForm));
                  panelConnection = new Panel();
                  checkBoxReceiveFreq = new CheckBox();
                  checkBoxSendFreq = new CheckBox();
                  textBoxAddress = new TextBox();
                  labelAddress = new Label();
                  labelPort = new Label();
                  numericPort = new NumericUpDown();
                  labelConnectionHeader = new Label();
                  checkBoxEnabled = new CheckBox();
                  panelAdif = new Panel();
                  labelPosition = new Label();
                  numericPosition = new NumericUpDown();
                  labelAdifPath = new Label();
                  buttonBrowse = new Button();
                  textBoxAdifPath = new TextBox();
                  labelAdifHeader = new Label();
                  buttonSave = new Button();
                  panelConnection.SuspendLayout();
                  ((System.ComponentModel.ISupportInitialize)numericPort).BeginInit();
                  panelAdif.SuspendLayout();
                  ((System.ComponentModel.ISupportInitialize)numericPosition).BeginInit();
                  SuspendLayout();

                  // panelConnection
                  panelConnection.Controls.Add(checkBoxReceiveFreq);
                  panelConnection.Controls.Add(checkBoxSendFreq);
                  panelConnection.Controls.Add(textBoxAddress);
                  panelConnection.Controls.Add(labelAddress);
                  panelConnection.Controls.Add(labelPort);
                  panelConnection.Controls.Add(numericPort);
                  panelConnection.Controls.Add(labelConnectionHeader);
                  panelConnection.Controls.Add(checkBoxEnabled);
                  resources.ApplyResources(panelConnection, nameof(panelConnection));
                  panelConnection.Name = nameof(panelConnection);

                  // checkBoxReceiveFreq
                  resources.ApplyResources(checkBoxReceiveFreq, nameof(checkBoxReceiveFreq));
                  checkBoxReceiveFreq.Name = nameof(checkBoxReceiveFreq);
                  checkBoxReceiveFreq.UseVisualStyleBackColor = true;

                  // checkBoxSendFreq
                  resources.ApplyResources(checkBoxSendFreq, nameof(checkBoxSendFreq));
                  checkBoxSendFreq.Name = nameof(checkBoxSendFreq);
                  checkBoxSendFreq.UseVisualStyleBackColor = true;

                  // textBoxAddress
                  resources.ApplyResources(textBoxAddress, nameof(textBoxAddress));
                  textBoxAddress.Name = nameof(textBoxAddress);

                  // labelAddress
                  resources.ApplyResources(labelAddress, nameof(labelAddress));
                  labelAddress.Name = nameof(labelAddress);

                  // labelPort
                  resources.ApplyResources(labelPort, nameof(labelPort));
                  labelPort.Name = nameof(labelPort);

                  // numericPort
                  resources.ApplyResources(numericPort, nameof(numericPort));
                  numericPort.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
                  numericPort.Name = nameof(numericPort);
                  numericPort.Value = new decimal(new int[] { 7362, 0, 0, 0 });

                  // labelConnectionHeader
                  labelConnectionHeader.BackColor = System.Drawing.Color.SteelBlue;
                  labelConnectionHeader.BorderStyle = BorderStyle.FixedSingle;
                  resources.ApplyResources(labelConnectionHeader, nameof(labelConnectionHeader));
                  labelConnectionHeader.ForeColor = System.Drawing.Color.White;
                  labelConnectionHeader.Name = nameof(labelConnectionHeader);

                  // checkBoxEnabled
                  resources.ApplyResources(checkBoxEnabled, nameof(checkBoxEnabled));
                  checkBoxEnabled.Name = nameof(checkBoxEnabled);
                  checkBoxEnabled.UseVisualStyleBackColor = true;

                  // panelAdif
                  panelAdif.Controls.Add(labelPosition);
                  panelAdif.Controls.Add(numericPosition);
                  panelAdif.Controls.Add(labelAdifPath);
                  panelAdif.Controls.Add(buttonBrowse);
                  panelAdif.Controls.Add(textBoxAdifPath);
                  panelAdif.Controls.Add(labelAdifHeader);
                  resources.ApplyResources(panelAdif, nameof(panelAdif));
                  panelAdif.Name = nameof(panelAdif);

                  // labelPosition
                  resources.ApplyResources(labelPosition, nameof(labelPosition));
                  labelPosition.Name = nameof(labelPosition);

                  // numericPosition
                  resources.ApplyResources(numericPosition, nameof(numericPosition));
                  numericPosition.Maximum = new decimal(new int[] { 999000000, 0, 0, 0 });
                  numericPosition.Name = nameof(numericPosition);

                  // labelAdifPath
                  resources.ApplyResources(labelAdifPath, nameof(labelAdifPath));
                  labelAdifPath.Name = nameof(labelAdifPath);

                  // buttonBrowse
                  resources.ApplyResources(buttonBrowse, nameof(buttonBrowse));
                  buttonBrowse.Name = nameof(buttonBrowse);
                  buttonBrowse.UseVisualStyleBackColor = true;
                  buttonBrowse.Click += new EventHandler(buttonBrowse_Click);

                  // textBoxAdifPath
                  resources.ApplyResources(textBoxAdifPath, nameof(textBoxAdifPath));
                  textBoxAdifPath.Name = nameof(textBoxAdifPath);

                  // labelAdifHeader
                  labelAdifHeader.BackColor = System.Drawing.Color.SteelBlue;
                  labelAdifHeader.BorderStyle = BorderStyle.FixedSingle;
                  resources.ApplyResources(labelAdifHeader, nameof(labelAdifHeader));
                  labelAdifHeader.ForeColor = System.Drawing.Color.White;
                  labelAdifHeader.Name = nameof(labelAdifHeader);

                  // buttonSave
                  buttonSave.BackgroundImage = ImageResources.GetBitmap03();
                  resources.ApplyResources(buttonSave, nameof(buttonSave));
                  buttonSave.Name = nameof(buttonSave);
                  buttonSave.UseVisualStyleBackColor = true;
                  buttonSave.Click += new EventHandler(buttonSave_Click);

                  // FlDigiSettingsForm
                  AutoScaleMode = AutoScaleMode.Inherit;
                  resources.ApplyResources(this, "$this");
                  Controls.Add(panelAdif);
                  Controls.Add(panelConnection);
                  Controls.Add(buttonSave);
                  FormBorderStyle = FormBorderStyle.FixedSingle;
                  MaximizeBox = false;
                  MinimizeBox = false;
                  Name = nameof(FlDigiSettingsForm);
                  FormClosing += new FormClosingEventHandler(FlDigiSettingsForm_FormClosing);
                  Load += new EventHandler(FlDigiSettingsForm_Load);
                  Shown += new EventHandler(FlDigiSettingsForm_Shown);
                  panelConnection.ResumeLayout(false);
                  panelConnection.PerformLayout();
                  ((System.ComponentModel.ISupportInitialize)numericPort).EndInit();
                  panelAdif.ResumeLayout(false);
                  panelAdif.PerformLayout();
                  ((System.ComponentModel.ISupportInitialize)numericPosition).EndInit();
                  ResumeLayout(false);
            }
      }
}
