/*
 * Holds a user control for attaching activation codes to a QSO. LoadActivation stores a catalogue
 * of programs, and the Set* methods narrow it by country number, date, band and emission type to
 * fill the program combo. Choosing a program loads its activations into a second combo, which the
 * code box filters. BtnAdd or a background scan of comment strings then appends "program@code"
 * entries to the checked list, which GetValue and SetValue read and write.
 */
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ActivationsControl
{
    public partial class ActivationControl : UserControl
    {

        #region Inner declaration
        /// <summary>
        /// Country number used by both filter stages; 0 means none, and failed parses also give 0.
        /// </summary>
        int dxcc;
        /// <summary>
        /// Starts at the current UTC time and is reset to it by Clear; the program and activation
        /// filters compare it inclusively against ValidFrom and ValidTo.
        /// </summary>
        DateTime date = DateTime.UtcNow;
        string band = String.Empty;
        BandPlanEmissionTypeEnum emissionType;
        /// <summary>
        /// Static, so every instance of the control shares this manager, including its AbortChecks
        /// flag.
        /// </summary>
        static ActivationManagement actMan = new ActivationManagement();
        /// <summary>
        /// Private clones of the catalogue given to LoadActivation; filtering never changes these
        /// entries.
        /// </summary>
        List<QsoActivationProgram> allProgram = new List<QsoActivationProgram>();
        /// <summary>
        /// Programs that pass the current criteria; they fill the program combo and are the program
        /// set passed to the comment scan.
        /// </summary>
        List<QsoActivationProgram> filteredPrograms = new List<QsoActivationProgram>();
        /// <summary>
        /// The program returned by the manager for the chosen combo entry; null after Clear, which
        /// disables the activation list, description lookup and Add.
        /// </summary>
        QsoActivationProgram filteredProgram = new QsoActivationProgram();
        /// <summary>
        /// A new worker is created for each CheckComments call; it is null until the first scan.
        /// </summary>
        BackgroundWorker bgParser;
        #endregion

        public ActivationControl()
        {
            InitializeComponent();
        }

        #region Public Methods
        /// <summary>
        /// Replaces the catalogue with clones of the given list but does not refilter, so the combo
        /// shows the new programs only after one of the Set* methods runs. If the list is null, the
        /// exception is logged and the catalogue stays empty.
        /// </summary>
        public void LoadActivation(List<QsoActivationProgram> officialActivationsList)
        {
            allProgram = new List<QsoActivationProgram>();
            try
            {
                foreach (QsoActivationProgram qap in officialActivationsList)
                {
                    allProgram.Add((QsoActivationProgram)qap.Clone());
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        /// <summary>
        /// Sets all four criteria and then filters once, rather than four times through the single
        /// setters.
        /// </summary>
        public void SetAllSearchParameters(string dxcc, DateTime date, string band, BandPlanEmissionTypeEnum emissionType)
        {
            try
            {
                this.date = date;
                this.band = band;
                this.emissionType = emissionType;
                try
                {
                    int dx = 0;
                    // TryParse writes 0 when parsing fails, so an empty or non-numeric string such
                    // as "abc" selects the no-country case.
                    Int32.TryParse(dxcc, out dx);
                    this.dxcc = dx;
                }
                catch (Exception) 
                {
                    this.dxcc = 0;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                // Runs from finally, so the program list is rebuilt even if storing a parameter
                // threw.
                FilterCurrentProgram();
            }
        }
        /// <summary>
        /// Updates only the country and refilters; a non-numeric string gives 0, just as in
        /// SetAllSearchParameters.
        /// </summary>
        public void SetDxcc(string dxcc)
        {
            try
            {
                int dx = 0;
                Int32.TryParse(dxcc, out dx);
                this.dxcc = dx;
            }
            catch (Exception)
            {
                this.dxcc = 0;
            }
            finally
            {
                FilterCurrentProgram();
            }
        }
        public void SetQsoDate(DateTime date)
        {
            this.date = date;
            FilterCurrentProgram();
        }
        public void SetBand(string band)
        {
            this.band = band;
            FilterCurrentProgram();
        }
        public void SetMode(BandPlanEmissionTypeEnum emissionType)
        {
            this.emissionType = emissionType;
            FilterCurrentProgram();
        }
        /// <summary>
        /// Rebuilds filteredPrograms from the catalogue and then refills the combos, which drops
        /// any program or activation already chosen. A program is kept only if it passes the
        /// country, date, band and emission rules in that order.
        /// </summary>
        void FilterCurrentProgram()
        {
            try
            {
                filteredPrograms = new List<QsoActivationProgram>();
                foreach (QsoActivationProgram prog in allProgram)
                {
                    // With no country set, only programs that have no country list pass. With a
                    // country set, a program passes if its list is empty or contains the number as
                    // a string, e.g. dxcc 248 matches a list holding "248".
                    if (dxcc == 0 && prog.DxccList.Count > 0)
                        continue;
                    if (dxcc != 0 && prog.DxccList.Count > 0 && !prog.DxccList.Contains(dxcc.ToString()))
                        continue;
                    if (date >= prog.ValidFrom && date <= prog.ValidTo)
                    {
                        // Programs without band limits accept any band. Limited programs need an
                        // exact string match, and an empty band rejects them before
                        // band.ToString() is reached.
                        if (String.IsNullOrEmpty(band) && prog.ValidBands.Count > 0)
                            continue;
                        if (prog.ValidBands.Count > 0 && !prog.ValidBands.Contains(band.ToString()))
                            continue;
                        // Inside this switch, continue skips to the next program in the foreach.
                        // Emission types other than the three listed add no restriction.
                        switch (emissionType)
                        {
                            case BandPlanEmissionTypeEnum.CW:
                                if (!prog.IsCw)
                                    continue;
                                break;
                            case BandPlanEmissionTypeEnum.DIGITAL:
                                if (!prog.IsDigital)
                                    continue;
                                break;
                            case BandPlanEmissionTypeEnum.PHONE:
                                if (!prog.IsPhone)
                                    continue;
                                break;
                            default:
                                break;
                        }
                        filteredPrograms.Add((QsoActivationProgram)prog.Clone());
                    }
                }
                FillProgramList();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        /// <summary>
        /// Resets the selection, the labels, the country and the date. Band, emission type and both
        /// program lists keep their values. Pass full = true to also empty the list of attached
        /// codes.
        /// </summary>
        public void Clear(bool full)
        {
            try
            {
                cmbActivation.Items.Clear();
                cmbActivation.Text = String.Empty;
                cmbActivationProgram.Items.Clear();
                if (full) { checkedListActivationInQso.Items.Clear(); }
                dxcc = 0;
                date = DateTime.UtcNow;
                filteredProgram = null;
                txtActivationCode.Text = String.Empty;
                lblDescription.Text = String.Empty;
                lblGroup.Text = String.Empty;
                lblSubGroup.Text = String.Empty;
                // CancelAsync only requests a stop; the running scan may still finish, but its
                // result is discarded on completion.
                if (bgParser != null && bgParser.IsBusy)
                    bgParser.CancelAsync();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        /// <summary>
        /// Returns every entry in the list, checked or not; the check marks only choose what
        /// BtnCancel removes.
        /// </summary>
        public List<String> GetValue()
        {
            try
            {
                List<String> list = new List<string>();
                foreach (var value in checkedListActivationInQso.Items)
                {
                    list.Add(value.ToString());
                }
                return list;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            return new List<string>();
        }
        /// <summary>
        /// Replaces the list with the given codes and drops blank or whitespace-only strings. A
        /// null entry throws at Trim, so the entries added before it stay and the error is logged.
        /// </summary>
        public void SetValue(List<String> activations)
        {
            try
            {
                checkedListActivationInQso.Items.Clear();
                foreach (string value in activations)
                {
                    if (!String.IsNullOrWhiteSpace(value.Trim()))
                    {
                        checkedListActivationInQso.Items.Add(value);
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Also empties the activation combo, because its contents belong to the previous program.
        /// Index -1 leaves no program selected, so no activation list is loaded until the user
        /// chooses one.
        /// </summary>
        void FillProgramList()
        {
            try
            {
                cmbActivationProgram.Items.Clear();
                cmbActivation.Items.Clear();
                cmbActivation.Text = String.Empty;
                foreach (var prog in filteredPrograms)
                {
                    cmbActivationProgram.Items.Add(prog);
                }
                cmbActivationProgram.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        private void CmbActivationProgram_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cmbActivationProgram.SelectedItem != null &&
                    cmbActivationProgram.SelectedItem.GetType() == typeof(QsoActivationProgram))
                {
                    // Fetches the program from the manager by its code instead of using the combo
                    // entry, and its QsoActivationItems feed FillActivationList.
                    filteredProgram = actMan.GetActivationProgram(((QsoActivationProgram)cmbActivationProgram.SelectedItem).ActivationProgramCode, true);
                    // If the box held text, clearing it raises TextChanged, which already refills
                    // the list. The explicit call below covers a box that was already empty.
                    txtActivationCode.Clear();
                    FillActivationList();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        private void CmbActivation_TextChanged(object sender, EventArgs e)
        {
            FillDescription();
        }
        /// <summary>
        /// Lists the selected program's activations that are Valid, share the country when both
        /// sides are non-zero, and include the date. When the code box has text, an activation also
        /// needs a case-insensitive substring match on its code or description, so " ab " matches
        /// code "XAB1".
        /// </summary>
        void FillActivationList()
        {
            try
            {
                cmbActivation.Items.Clear();
                cmbActivation.Text = String.Empty;
                if (filteredProgram != null)
                {
                    foreach (QsoActivation act in filteredProgram.QsoActivationItems)
                    {
                        if (act.Valid)
                        {
                            if (dxcc > 0 && act.Dxcc > 0 && dxcc != act.Dxcc)
                                continue;
                            if (date > act.ValidTo || date < act.ValidFrom)
                                continue;
                            if (String.IsNullOrEmpty(txtActivationCode.Text.Trim()))
                            {
                                cmbActivation.Items.Add(act);
                                continue;
                            }
                            if (act.ActivationCode.ToUpper().Contains(txtActivationCode.Text.ToUpper().Trim()) ||
                                act.ActivationCodeDescription.ToUpper().Contains(txtActivationCode.Text.Trim().ToUpper()))
                                cmbActivation.Items.Add(act);

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                // Selecting the only match changes the combo text, which raises TextChanged and
                // fills the description labels at once.
                if (cmbActivation.Items.Count == 1)
                    cmbActivation.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Called on every text change of the activation combo; empty text clears the three labels.
        /// </summary>
        private void FillDescription()
        {
            try
            {
                if (String.IsNullOrEmpty(cmbActivation.Text))
                {
                    lblDescription.Text = String.Empty;
                    lblGroup.Text = String.Empty;
                    lblSubGroup.Text = String.Empty;
                    return;
                }
                else if (filteredProgram != null && cmbActivation.SelectedItem != null &&
                    cmbActivation.SelectedItem.GetType() == typeof(QsoActivation))
                {
                    // Fetches the activation again from the program by code and date; if that
                    // returns null, the labels keep their previous text.
                    QsoActivation act = filteredProgram.GetByCode(((QsoActivation)cmbActivation.SelectedItem).ActivationCode, date);
                    if (act != null)
                    {
                        lblDescription.Text = act.ActivationCodeDescription;
                        lblGroup.Text = act.ActivationCodeGroup;
                        lblSubGroup.Text = act.ActivationCodeSubGroup;
                    }
                }
                else
                {
                    lblDescription.Text = String.Empty;
                    lblGroup.Text = String.Empty;
                    lblSubGroup.Text = String.Empty;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        /// <summary>
        /// Appends the selected activation unless the same string is already in the list; it does
        /// nothing without a program and an activation selected.
        /// </summary>
        private  void BtnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (filteredProgram != null)
                {
                    if (cmbActivation.SelectedItem != null &&
                        cmbActivation.SelectedItem.GetType() == typeof(QsoActivation))
                    {
                        QsoActivation activation = (QsoActivation)cmbActivation.SelectedItem;
                        if (activation != null)
                        {
                            // Codes are stored as RealProgramCode@ActivationCode, for example
                            // "ABC" and "12" give "ABC@12", as the readers split them. The
                            // background scan uses the same format, so the duplicate check covers
                            // both sources.
                            string qsoActivationCode = activation.RealProgramCode + "@" + activation.ActivationCode;
                            if (!checkedListActivationInQso.Items.Contains(qsoActivationCode))
                            {
                                checkedListActivationInQso.Items.Add(qsoActivationCode);
                                return;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        /// <summary>
        /// Refilters the activation combo on every keystroke, but only after a program has been
        /// chosen.
        /// </summary>
        private void TxtActivationCode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (filteredProgram != null)
                {
                    FillActivationList();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        private void BtnCancel_Click(object sender, EventArgs e) // Remove checked
        {
            try
            {
                // Runs backwards because each Remove also shrinks CheckedItems; a forward index
                // would skip the entry that slides into the removed slot.
                for (int i = checkedListActivationInQso.CheckedItems.Count - 1; i >= 0; i--)
                {
                    checkedListActivationInQso.Items.Remove(checkedListActivationInQso.CheckedItems[i]);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        /// <summary>
        /// The label may be too small for long text, so the full value is shown in a message box,
        /// and any error is ignored.
        /// </summary>
        private void LblDescription_Click(object sender, EventArgs e) // Show complete description
        {
            try
            {
                MessageBox.Show(lblDescription.Text, "Descrizione");
            }
            catch
            {
            }
        }
        private void LblGroup_Click(object sender, EventArgs e) // Show complete description
        {
            try
            {
                MessageBox.Show(lblGroup.Text, "Gruppo");
            }
            catch
            {
            }
        }
        private void LblSubGenere_Click(object sender, EventArgs e) // Show complete description
        {
            try
            {
                MessageBox.Show(lblSubGroup.Text, "SubGenere");
            }
            catch
            {
            }
        }
        /// <summary>
        /// Scans the comment strings in the background for activations and adds them to the list;
        /// an empty list starts nothing and leaves any running scan alone. A scan already running
        /// is aborted through the shared flag and cancelled. DoEvents keeps messages flowing until
        /// that scan has finished, and this also lets other UI events run in the meantime.
        /// </summary>
        public void CheckComments(List<string> Comments)
        {
            try
            {
                if(Comments.Count == 0)
                    return;
                if(bgParser != null && bgParser.IsBusy)
                {
                    actMan.AbortChecks = true;
                    bgParser.CancelAsync();
                    while (bgParser.IsBusy)
                    {
                        Application.DoEvents();
                    }
                }
                bgParser = new BackgroundWorker();
                bgParser.WorkerSupportsCancellation = true;
                bgParser.DoWork += BgParser_DoWork;
                bgParser.RunWorkerCompleted += BgParser_RunWorkerCompleted;
                bgParser.RunWorkerAsync(Comments);
                // The red label marks a scan in progress; the completion handler hides it, and a
                // click on it aborts the scan.
                lblDb.Visible = true;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void BgParser_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Result is null when DoWork threw, so nothing is added. DoWork never sets
                // e.Cancel, so a cancelled scan is detected through CancellationPending and dropped.
                BackgroundWorker worker = sender as BackgroundWorker;
                if (worker != null && worker.CancellationPending)
                    return;
                if (e.Result != null && e.Result.GetType() == typeof(List<QsoActivation>))
                {
                    // Invoke runs the list update on the control's own thread.
                    this.Invoke(new EventHandler(delegate
                    {
                        foreach (QsoActivation qAct in (List<QsoActivation>)e.Result)
                        {
                            string qsoActivationCode = qAct.RealProgramCode + "@" + qAct.ActivationCode;
                            if (!checkedListActivationInQso.Items.Contains(qsoActivationCode))
                            {
                                checkedListActivationInQso.Items.Add(qsoActivationCode);
                            }
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                // Runs in finally, so the busy label is hidden even when the result is dropped or
                // adding fails.
                lblDb.Visible = false;
            }
        }

        /// <summary>
        /// Runs on a worker thread and reads filteredPrograms and dxcc from the fields when the
        /// scan starts. Only the comment list travels through the event argument.
        /// </summary>
        private void BgParser_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                e.Result = actMan.ParseCommentsEngine((List<string>)e.Argument, filteredPrograms, dxcc);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        /// <summary>
        /// Cancels the worker and raises AbortChecks on the shared manager so that the engine can
        /// stop early.
        /// </summary>
        private void LblDb_Click(object sender, EventArgs e)
        {
            try
            {
                if (bgParser != null && bgParser.IsBusy)
                {
                    bgParser.CancelAsync();
                    actMan.AbortChecks = true;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        #endregion

        #region Debug
        /// <summary>
        /// Acts only on a right-button press with an empty program combo; any exception from the
        /// message box is swallowed and not logged.
        /// </summary>
        private void CmbActivationProgram_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right && String.IsNullOrEmpty(cmbActivationProgram.Text))
                {
                    MessageBox.Show(cmbActivationProgram.Text);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same check as the program combo handler, applied to the activation combo.
        /// </summary>
        private void CmbActivation_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right && String.IsNullOrEmpty(cmbActivation.Text))
                {
                    MessageBox.Show(cmbActivation.Text);
                }
            }
            catch
            {
            }
        }
        #endregion
    }

}
