/*
 * Lets the user choose one writable string property of QSO and a value, then passes both with the
 * whole Log to EditMultipleQso in a single call. Success closes the dialog with OK; a failure is
 * logged and shown, and the form stays open so the user can try again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;

namespace LogOMUI
{
    /// <summary>
    /// Bulk modification of the QSOs of a list: one QSO field is set to the same value in all of
    /// them.
    /// </summary>
    public sealed class FormMassiveQsoUpdate : FormBase
    {
        private readonly Log log;
        private readonly ComboBox fieldComboBox = new ComboBox { Location = new Point(90, 12), Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox valueTextBox = new TextBox { Location = new Point(90, 42), Width = 200 };
        private readonly Button applyButton = new Button { Text = "Apply", Location = new Point(90, 74) };

        public FormMassiveQsoUpdate(Log log)
        {
            this.log = log;
            // The title shows how many QSOs the change will reach, taken from log.Count.
            Text = "Modify " + log.Count + " QSO";
            ClientSize = new Size(310, 110);
            Controls.Add(new Label { Text = "Field", Location = new Point(8, 15), AutoSize = true });
            Controls.Add(new Label { Text = "New value", Location = new Point(8, 45), AutoSize = true });
            Controls.Add(fieldComboBox);
            Controls.Add(valueTextBox);
            Controls.Add(applyButton);
            // The string fields of a QSO, by property name (the log accepts property or column names).
            fieldComboBox.Items.AddRange(typeof(QSO).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite).Select(p => (object)p.Name).OrderBy(n => n).ToArray());
            applyButton.Click += OnApply;
        }

        private void OnApply(object sender, EventArgs e)
        {
            // With no field chosen, Apply does nothing.
            if (fieldComboBox.SelectedItem == null)
                return;
            try
            {
                // A one-entry dictionary of field and trimmed value; a blank box sends an empty
                // string.
                DatabaseManagement.CurrentDatabase.EditMultipleQso(new Dictionary<string, string> { { fieldComboBox.SelectedItem.ToString(), valueTextBox.Text.Trim() } }, log);
                // Setting DialogResult closes the form when it is shown as a dialog.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Bulk modification failed", ex);
                // Shows the error with the form's title as the caption.
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
