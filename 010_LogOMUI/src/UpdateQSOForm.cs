/*
 * Lets the user edit one QSO in a property grid and, on OK, marks it as a dirty update and passes
 * it to the current database's SaveQso. The Qso setter is where the grid gets bound, so LoadQso
 * and direct assignment both refresh it. A failed save is logged and shown, and the window stays
 * open so the user can try again or cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;

namespace LogOMUI
{
    /// <summary>
    /// Edits one logged QSO: every field of the QSO in a property grid; OK saves it to the log and
    /// closes with DialogResult.OK, Cancel closes without saving.
    /// </summary>
    public sealed class UpdateQSOForm : FormBase
    {
        private readonly PropertyGrid qsoPropertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private readonly Panel buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = 36 };
        private readonly Button okButton = new Button { Text = "OK", Location = new Point(8, 6) };
        private readonly Button cancelButton = new Button { Text = "Cancel", Location = new Point(90, 6), DialogResult = DialogResult.Cancel };
        private QSO qso = new QSO();

        public UpdateQSOForm()
        {
            Text = "Edit QSO";
            ClientSize = new Size(480, 600);
            buttonPanel.Controls.Add(okButton);
            buttonPanel.Controls.Add(cancelButton);
            Controls.Add(qsoPropertyGrid);
            // The panel is added last, so WinForms docks it first: it takes the bottom 36 pixels
            // and the Fill grid gets the rest.
            Controls.Add(buttonPanel);
            CancelButton = cancelButton;
            okButton.Click += OnSave;
            // Shown modeless (WCF EditQSO), a DialogResult alone does not close the window.
            cancelButton.Click += (s, e) => { if (!Modal) Close(); };
        }

        public QSO Qso
        {
            get { return qso; }
            set
            {
                qso = value;
                // The grid writes edits straight into this object, so OnSave saves the same
                // instance the caller passed in.
                qsoPropertyGrid.SelectedObject = qso;
            }
        }

        public void LoadQso(QSO qsoToEdit)
        {
            Qso = qsoToEdit;
        }

        private void OnSave(object sender, EventArgs e)
        {
            try
            {
                // Both values are set before SaveQso, so the QSO reaches it marked as a changed
                // record to update.
                qso.Dirty = true;
                qso.Action = QsoAction.Update;
                DatabaseManagement.CurrentDatabase.SaveQso(qso);
                DialogResult = DialogResult.OK;
                if (!Modal) Close();
            }
            catch (Exception ex)
            {
                LogWriter.Write("Edit: cannot save QSO", ex);
                MessageBox.Show(ex.Message, "Edit QSO", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
