/*
 * Borderless popup that shows the load, tune and plate values of the current tune setting and lets
 * the user choose a tune reminder set and one of its antennas. The constructor subscribes to
 * Storage's frequency event, and Dispose removes that subscription. On load, RefreshSetIn fills
 * the set list and selects its first entry. That selection runs cbTunes_SelectedIndexChanged,
 * which makes the set current and calls FillAntennasOut. FillAntennasOut then selects the first
 * antenna, so cbAntennas_SelectedIndexChanged passes it to Storage. Both selection handlers are
 * attached only inside these fill methods, never by the designer.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using LogOMUI.Loc;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LogOMUI.TR
{
    public sealed partial class TuneReminderPopupForm : FormBase
    {
        public TuneReminderPopupForm()
        {
            InitializeComponent();
            Storage.FreqUpdatedEvent += Storage_FreqUpdatedEvent;
        }

        /// <summary>
        /// Written on each frequency event; the labels themselves read from
        /// Storage.CurrentTuneSetting rather than from this value.
        /// </summary>
        private decimal ActualFreq;

        #region Variables

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hwnd, Int32 msg, Int32 wparam, Int32 lparam);
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        #endregion

        #region Form things


        /// <summary>
        /// Update dispalyed tune settings acording to actual frequency
        /// </summary>
        private void Storage_FreqUpdatedEvent(decimal actualValue)
        {
            try
            {
                // Logged at fatal level, unlike the other handlers, because this runs on every
                // frequency event.
                ActualFreq = actualValue;
                lblLoad.Text = Storage.CurrentTuneSetting.LoadValue.ToString();
                lblTune.Text = Storage.CurrentTuneSetting.TuneValue.ToString();
                lblPlate.Text = Storage.CurrentTuneSetting.PlateValue.ToString();
            }
            catch (Exception e)
            {
                LogWriter.Write(e,LogWriter.Log4OmLogLevel.Fatal);
            }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Restores the saved form state before the lists are built; Form_Closing stores the
            // location again.
            Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
            RefreshSetIn();
            Storage_FreqUpdatedEvent(Storage.ActualFreq);
        }

        private void Form_Closing(object sender, FormClosingEventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.AddLocation(this);
        }

        /// <summary>
        /// Antenna selected changed
        /// </summary>
        private void cbAntennas_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cbAntennas.SelectedItem != null)
                {
                    // The item is passed by its ToString() text, and the set chosen in cbTunes
                    // must already be current because GetCurrent() is read here.
                    Storage.TheTuneReminders.GetCurrent().SetCurrentAntenna(cbAntennas.SelectedItem.ToString());
                    // Writes Storage.ActualFreq back to itself once the antenna has changed.
                    Storage.ActualFreq=Storage.ActualFreq;
                }
                else
                {
                    Storage.TheTuneReminders.GetCurrent().ClearCurrentAntenna();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Tune set selection changed
        /// </summary>
        private void cbTunes_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Antennas and the tune and load labels are reset first, so a set with no antennas
                // never shows the previous set's values.
                cbAntennas.Items.Clear();
                lblTune.Text = GalvotraLocalize.ucfirst(GalvotraLocalize.LocState.Undefined);
                lblLoad.Text = GalvotraLocalize.ucfirst(GalvotraLocalize.LocState.Undefined);
                if (cbTunes.SelectedItem != null)
                {
                    Storage.TheTuneReminders.SetCurrent(cbTunes.SelectedItem.ToString());
                    FillAntennasOut();
                }
                else
                {
                    Storage.TheTuneReminders.ClearCurrent();
                }

            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Refreshes Lists
        /// </summary>
        private void RefreshSetIn()
        {
            try
            {
                // Detached so that clearing and refilling the lists does not run the selection
                // handlers on half-built contents.
                cbTunes.SelectedIndexChanged -= cbTunes_SelectedIndexChanged;
                cbAntennas.SelectedIndexChanged -= cbAntennas_SelectedIndexChanged;
                cbTunes.Items.Clear();
                cbAntennas.Items.Clear();
                lblLoad.Text = GalvotraLocalize.ucfirst(GalvotraLocalize.LocState.Undefined); ;
                lblTune.Text = GalvotraLocalize.ucfirst(GalvotraLocalize.LocState.Undefined); ;
                foreach (TuneReminder tr in Storage.TheTuneReminders)
                {
                    ObjectForListBox ufl = new ObjectForListBox(tr.TuneDescription, tr);
                    cbTunes.Items.Add(ufl);
                }
            }
            catch (Exception e)
            {
                LogWriter.Write(e);
            }
            finally
            {
                // Reattached in finally so that a failure while enumerating the reminders still
                // leaves the handlers wired.
                cbTunes.SelectedIndexChanged += cbTunes_SelectedIndexChanged;
                cbAntennas.SelectedIndexChanged += cbAntennas_SelectedIndexChanged;
                if (cbTunes.Items.Count > 0)
                {
                    // Selecting index 0 fires cbTunes_SelectedIndexChanged once, which in turn
                    // fills and selects the antennas; with no reminders nothing is selected.
                    cbTunes.SelectedIndex = 0;
                }
                // Repaints the labels from Storage's current tune setting after the selection
                // cascade has finished.
                Storage_FreqUpdatedEvent(Storage.ActualFreq);

            }
        }

        /// <summary>
        /// Refreshes antenna list
        /// </summary>
        private void FillAntennasOut()
        {
            try
            {

                // Same detach, fill, reattach pattern as RefreshSetIn, limited to the antenna list
                // of the current set.
                cbAntennas.SelectedIndexChanged -= cbAntennas_SelectedIndexChanged;
                cbAntennas.Items.Clear();
                foreach (TuneAntenna te in Storage.TheTuneReminders.GetCurrent().TuneAntennas)
                {
                    ObjectForListBox ia = new ObjectForListBox(te.AntennaDescription, te);
                    cbAntennas.Items.Add(ia);
                }
            }
            catch (Exception e)
            {
                LogWriter.Write(e);
            }
            finally
            {
                cbAntennas.SelectedIndexChanged += cbAntennas_SelectedIndexChanged;
                if (cbAntennas.Items.Count > 0)
                {
                    // Fires cbAntennas_SelectedIndexChanged, so the first antenna becomes the
                    // current one in Storage.
                    cbAntennas.SelectedIndex = 0;
                }
            }

        }

        /// <summary>
        /// Close form
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Initialize in form
        /// </summary>
        private void TuneReminderPopupForm_Shown(object sender, EventArgs e)
        {
            Fix(this);
        }

        /// <summary>
        /// Opens the tune reminder editor
        /// </summary>
        private void btnAction_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (Form frm in Application.OpenForms)
                {
                    // Exact type match, so only a TuneReminderForm itself is reused, and only the
                    // first one found is brought forward.
                    if (frm.GetType() == typeof(TuneReminderForm))
                    {
                        frm.Show();
                        frm.Activate();
                        return;
                    }
                }
                // Reached only when no editor is open, so at most one editor is created per click.
                new TuneReminderForm().Show();

            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Dispose form
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribed first, because Storage's event holds a delegate to this form and would
            // otherwise keep calling into its disposed labels.
            Storage.FreqUpdatedEvent -= Storage_FreqUpdatedEvent;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshSetIn();
        }

        private void TuneReminderPopupForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Mouse capture is released before the message is sent to this form's own handle.
                ReleaseCapture();
                SendMessage(Handle,161,2,0);
            }
        }
    }
}
