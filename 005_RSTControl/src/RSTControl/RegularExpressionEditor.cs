/*
 * A WinForms dialog for editing a shared RegularExpressionFilters collection, where each rule
 * holds a description, a list of patterns and a fore and back color. The list box holds clones of
 * the collection's entries, and selecting one clones it again into currentFilter, so edits reach
 * the collection only through Update on save or Delete. EnableEditing and DisableEditing swap the
 * Save and Close buttons, and each save or delete reloads the list. The test button checks a
 * sample string against the patterns currently typed in the box, whether or not they are saved.
 * When the form is first shown, Fix walks the controls and rescales splitter distances using the
 * factor gathered in ScaleControl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using global::GalvoTra.BE;
using global::GalvoTra.Common;
using global::GalvoTra.Storage;

namespace RSTControl
{
	public class RegularExpressionEditor : Form
	{
		private IContainer components;

		private ListBox lstRules;

		private Label lblRuleName;

		private TextBox txtRuleName;

		private Button btnSetText;

		private Button btnSetBack;

		private TextBox txtColorPreview;

		private Label lblColor;

		private SplitContainer splitContainer;

		private TextBox txtExpressions;

		private Button btnTest;

		private TextBox txtTestValue;

		private Label lblTestValue;

		private Button btnSave;

		private Button btnClose;

		private Label lblNoMatch;

		private Label lblMatch;

		private Button btnDelete;

		private Button btnAdd;

		/// <summary>
		/// Working copy being edited; DisableEditing sets it to null, so SaveCurrentFilter
		/// recreates it if needed.
		/// </summary>
		private RegularExpressionFilter currentFilter = new RegularExpressionFilter();

		private RegularExpressionFilters regularExpressionFilters = new RegularExpressionFilters();

		/// <summary>
		/// Product of every factor passed to ScaleControl, so scaling by 1.25 and then 1.2 leaves
		/// 1.5.
		/// </summary>
		private SizeF scaleFactor = new SizeF(1f, 1f);

		public RegularExpressionEditor(RegularExpressionFilters filters)
		{
			// Assigned before InitializeComponent so the Load handler, which reads it, sees the
			// caller's collection.
			regularExpressionFilters = filters;
			InitializeComponent();
		}

		private void RegularExpressionEditor_Load(object sender, EventArgs e)
		{
			try
			{
				LoadFilters();
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		private void LoadFilters()
		{
			lstRules.Items.Clear();
			// Entries are added as Clone() results so the list items are separate objects from the
			// collection's.
			foreach (RegularExpressionFilter filter in (List<RegularExpressionFilter>)regularExpressionFilters)
			{
				lstRules.Items.Add((RegularExpressionFilter)filter.Clone());
			}
		}

		private void lstRules_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstRules.SelectedItem != null)
			{
				// A second clone, so typing into the editor never changes the list item until a
				// save reloads the list.
				currentFilter = (RegularExpressionFilter)((RegularExpressionFilter)lstRules.SelectedItem).Clone();
				ShowCurrentFilter();
			}
		}

		private void ShowCurrentFilter()
		{
			EnableEditing();
			txtRuleName.Text = currentFilter.RuleDescription;
			txtExpressions.Clear();
			// Each pattern is written on its own CRLF-terminated line, which is the same form
			// SaveCurrentFilter splits on.
			foreach (string expression in currentFilter.RegularExpressionValue)
			{
				TextBox textBox = txtExpressions;
				textBox.Text = textBox.Text + expression + "\r\n";
			}
			txtColorPreview.BackColor = currentFilter.BackColor;
			txtColorPreview.ForeColor = currentFilter.ForeColor;
		}

		private void EnableEditing()
		{
			btnSave.Visible = true;
			txtRuleName.Enabled = true;
			txtExpressions.Enabled = true;
			btnSetBack.Enabled = true;
			btnSetText.Enabled = true;
			btnClose.Visible = false;
		}

		private void btnSetBack_Click(object sender, EventArgs e)
		{
			try
			{
				ColorDialog colorDialog = new ColorDialog();
				colorDialog.Color = txtColorPreview.BackColor;
				DialogResult result = colorDialog.ShowDialog();
				if (result == DialogResult.OK)
				{
					txtColorPreview.BackColor = colorDialog.Color;
				}
			}
			catch
			{
			}
		}

		private void btnSetText_Click(object sender, EventArgs e)
		{
			try
			{
				ColorDialog colorDialog = new ColorDialog();
				colorDialog.Color = txtColorPreview.ForeColor;
				DialogResult result = colorDialog.ShowDialog();
				if (result == DialogResult.OK)
				{
					txtColorPreview.ForeColor = colorDialog.Color;
				}
			}
			catch
			{
			}
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			SaveCurrentFilter();
		}

		private void SaveCurrentFilter()
		{
			try
			{
				// A blank name cancels the save with no message; only the focus moves to the name
				// box.
				if (string.IsNullOrEmpty(txtRuleName.Text.Trim()))
				{
					txtRuleName.Focus();
					return;
				}
				// A line break (CRLF, or LF as Mono's TextBox gives) separates patterns, and lines are
				// stored untrimmed.
				List<string> lines = Regex.Split(txtExpressions.Text, "\r?\n").ToList<string>();
				// This first pass builds every non-blank pattern before currentFilter is touched,
				// so an invalid one throws, the catch shows its message, and the rule stays as it
				// was.
				foreach (string expression in lines)
				{
					if (!string.IsNullOrEmpty(expression.Trim()))
					{
						new Regex(expression, RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
					}
				}
				// Null after DisableEditing or a delete, so a save without a fresh selection
				// builds a new filter object.
				if (currentFilter == null)
				{
					currentFilter = new RegularExpressionFilter();
				}
				currentFilter.RuleDescription = txtRuleName.Text.Trim();
				currentFilter.RegularExpressionValue.Clear();
				foreach (string expression in lines)
				{
					if (!string.IsNullOrEmpty(expression.Trim()))
					{
						new Regex(expression, RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
						currentFilter.RegularExpressionValue.Add(expression);
					}
				}
				currentFilter.ForeColor = txtColorPreview.ForeColor;
				currentFilter.BackColor = txtColorPreview.BackColor;
				// After the update, LoadFilters rebuilds the list from the collection, and
				// DisableEditing clears currentFilter, so a further edit needs a new selection.
				regularExpressionFilters.Update(currentFilter);
				LoadFilters();
				DisableEditing();
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}

		private void DisableEditing()
		{
			currentFilter = null;
			btnSave.Visible = false;
			txtRuleName.Enabled = false;
			txtExpressions.Enabled = false;
			btnSetBack.Enabled = false;
			btnSetText.Enabled = false;
			btnClose.Visible = true;
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			try
			{
				Close();
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		/// <summary>
		/// Shows the green label as soon as any one pattern matches, skips patterns that fail to
		/// build, and shows red if none match or all lines are blank. For example, the value "AbC"
		/// against the lines "^ab" and "[" gives green, because IgnoreCase is set.
		/// </summary>
		private void btnTest_Click(object sender, EventArgs e)
		{
			try
			{
				lblMatch.Visible = false;
				lblNoMatch.Visible = false;
				List<string> lines = Regex.Split(txtExpressions.Text, "\r?\n").ToList<string>();
				foreach (string expression in lines)
				{
					if (!string.IsNullOrEmpty(expression.Trim()))
					{
						try
						{
							Regex regex = new Regex(expression, RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
							Match match = regex.Match(txtTestValue.Text);
							if (match.Success)
							{
								lblMatch.Visible = true;
								lblNoMatch.Visible = false;
								return;
							}
						}
						catch
						{
						}
					}
				}
				lblMatch.Visible = false;
				lblNoMatch.Visible = true;
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		/// <summary>
		/// Hides the previous result so it is never shown next to a different test value.
		/// </summary>
		private void txtTestValue_TextChanged(object sender, EventArgs e)
		{
			lblMatch.Visible = false;
			lblNoMatch.Visible = false;
		}

		/// <summary>
		/// The new rule gets a fresh Guid and a clone is added straight to the collection; the list
		/// box is not reloaded here, and errors are swallowed.
		/// </summary>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			try
			{
				RegularExpressionFilter regularExpressionFilter = new RegularExpressionFilter();
				regularExpressionFilter.RuleDescription = "Enter Rule Name Here...";
				regularExpressionFilter.RuleId = Guid.NewGuid();
				currentFilter = (RegularExpressionFilter)regularExpressionFilter.Clone();
				((List<RegularExpressionFilter>)regularExpressionFilters).Add((RegularExpressionFilter)currentFilter.Clone());
				ShowCurrentFilter();
			}
			catch (Exception)
			{
			}
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			try
			{
				DialogResult result = MessageBox.Show("Are you sure you want to delete this rule?", "Delete Rule", 
					MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
				if (result != DialogResult.OK)
				{
					return;
				}
				// Deletes by RuleId only when the selected item's exact type is
				// RegularExpressionFilter; the fields below are reset either way.
				if (lstRules.SelectedItem != null && lstRules.SelectedItem.GetType() == typeof(RegularExpressionFilter))
				{
					regularExpressionFilters.Delete(((RegularExpressionFilter)lstRules.SelectedItem).RuleId);
				}
				txtRuleName.Text = string.Empty;
				txtExpressions.Text = string.Empty;
				txtColorPreview.BackColor = SystemColors.Control;
				txtColorPreview.ForeColor = Color.Black;
				currentFilter = null; 
				DisableEditing();
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
			finally
			{
				// Runs even if the delete throws, so the list always reflects the collection.
				LoadFilters();
			}
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			// Accumulates rather than replaces, because auto-scaling can call this more than once.
			scaleFactor = new SizeF(scaleFactor.Width * factor.Width, scaleFactor.Height * factor.Height);
			base.ScaleControl(factor, specified);
		}

		/// <summary>
		/// Recurses through every child; a SplitContainer is adjusted before its two panels are
		/// visited.
		/// </summary>
		protected void Fix(Control c)
		{
			foreach (Control control in c.Controls)
			{
				if (control is SplitContainer)
				{
					SplitContainer container = (SplitContainer)control;
					FixSplitContainer(container);
					Fix(container.Panel1);
					Fix(container.Panel2);
				}
				else
				{
					Fix(control);
				}
			}
		}

		private void FixSplitContainer(SplitContainer container)
		{
			try
			{
				// A vertical splitter moves sideways, so it uses the width factor; a horizontal
				// one uses the height factor.
				float num = ((container.Orientation == Orientation.Vertical) ? scaleFactor.Width : scaleFactor.Height);
				if (container.FixedPanel == FixedPanel.Panel1)
				{
					// With Panel1 fixed, the distance itself scales: 132 at 1.5 becomes 198.
					container.SplitterDistance = (int)Math.Round((double)((float)container.SplitterDistance * num));
				}
				else if (container.FixedPanel == FixedPanel.Panel2)
				{
					// With Panel2 fixed, that panel grows by the factor and the splitter moves
					// left by the growth: a 200-pixel panel at 1.5 becomes 300, so the distance
					// drops by 100.
					int panelSize = ((container.Orientation == Orientation.Vertical) ? container.Panel2.ClientSize.Width : container.Panel2.ClientSize.Height);
					int scaledSize = (int)((float)panelSize * num);
					container.SplitterDistance -= scaledSize - panelSize;
				}
			}
			catch
			{
			}
		}

		private void RegularExpressionEditor_Shown(object sender, EventArgs e)
		{
			// Runs on Shown, after auto-scaling has filled in scaleFactor.
			Fix(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout; the editing controls and Save start disabled or hidden until a rule is
		/// selected or added, and Panel1 is fixed, so Fix scales the list's width.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RegularExpressionEditor));
			lstRules = new ListBox();
			lblRuleName = new Label();
			txtRuleName = new TextBox();
			btnSetText = new Button();
			btnSetBack = new Button();
			txtColorPreview = new TextBox();
			lblColor = new Label();
			splitContainer = new SplitContainer();
			btnDelete = new Button();
			btnAdd = new Button();
			lblNoMatch = new Label();
			lblMatch = new Label();
			btnClose = new Button();
			btnTest = new Button();
			txtTestValue = new TextBox();
			lblTestValue = new Label();
			btnSave = new Button();
			txtExpressions = new TextBox();
			((ISupportInitialize)splitContainer).BeginInit();
			splitContainer.Panel1.SuspendLayout();
			splitContainer.Panel2.SuspendLayout();
			splitContainer.SuspendLayout();
			SuspendLayout();
			lstRules.Dock = DockStyle.Top;
			lstRules.FormattingEnabled = true;
			lstRules.Location = new Point(0, 0);
			lstRules.Name = "lstRules";
			lstRules.Size = new Size(132, 160);
			lstRules.TabIndex = 0;
			lstRules.SelectedIndexChanged += lstRules_SelectedIndexChanged;
			lblRuleName.AutoSize = true;
			lblRuleName.Location = new Point(3, 9);
			lblRuleName.Name = "lblRuleName";
			lblRuleName.Size = new Size(60, 13);
			lblRuleName.TabIndex = 1;
			lblRuleName.Text = "Rule Name";
			txtRuleName.Enabled = false;
			txtRuleName.Location = new Point(69, 6);
			txtRuleName.Name = "txtRuleName";
			txtRuleName.Size = new Size(293, 20);
			txtRuleName.TabIndex = 2;
			btnSetText.Enabled = false;
			btnSetText.ImeMode = ImeMode.NoControl;
			btnSetText.Location = new Point(298, 30);
			btnSetText.Name = "btnSetText";
			btnSetText.Size = new Size(64, 23);
			btnSetText.TabIndex = 5;
			btnSetText.Text = "Set Text";
			btnSetText.UseVisualStyleBackColor = true;
			btnSetText.Click += btnSetText_Click;
			btnSetBack.Enabled = false;
			btnSetBack.ImeMode = ImeMode.NoControl;
			btnSetBack.Location = new Point(219, 30);
			btnSetBack.Name = "btnSetBack";
			btnSetBack.Size = new Size(64, 23);
			btnSetBack.TabIndex = 4;
			btnSetBack.Text = "Set Back";
			btnSetBack.UseVisualStyleBackColor = true;
			btnSetBack.Click += btnSetBack_Click;
			txtColorPreview.Location = new Point(69, 32);
			txtColorPreview.Name = "txtColorPreview";
			txtColorPreview.ReadOnly = true;
			txtColorPreview.Size = new Size(101, 20);
			txtColorPreview.TabIndex = 3;
			txtColorPreview.Text = "Expected Result";
			lblColor.AutoSize = true;
			lblColor.Location = new Point(3, 35);
			lblColor.Name = "lblColor";
			lblColor.Size = new Size(31, 13);
			lblColor.TabIndex = 6;
			lblColor.Text = "Color";
			splitContainer.Dock = DockStyle.Fill;
			splitContainer.FixedPanel = FixedPanel.Panel1;
			splitContainer.Location = new Point(0, 0);
			splitContainer.Name = "splitContainer";
			splitContainer.Panel1.Controls.Add(btnDelete);
			splitContainer.Panel1.Controls.Add(btnAdd);
			splitContainer.Panel1.Controls.Add(lstRules);
			splitContainer.Panel2.Controls.Add(lblNoMatch);
			splitContainer.Panel2.Controls.Add(lblMatch);
			splitContainer.Panel2.Controls.Add(btnClose);
			splitContainer.Panel2.Controls.Add(btnTest);
			splitContainer.Panel2.Controls.Add(txtTestValue);
			splitContainer.Panel2.Controls.Add(lblTestValue);
			splitContainer.Panel2.Controls.Add(btnSave);
			splitContainer.Panel2.Controls.Add(txtExpressions);
			splitContainer.Panel2.Controls.Add(lblRuleName);
			splitContainer.Panel2.Controls.Add(lblColor);
			splitContainer.Panel2.Controls.Add(txtRuleName);
			splitContainer.Panel2.Controls.Add(btnSetText);
			splitContainer.Panel2.Controls.Add(txtColorPreview);
			splitContainer.Panel2.Controls.Add(btnSetBack);
			splitContainer.Size = new Size(605, 194);
			splitContainer.SplitterDistance = 132;
			splitContainer.TabIndex = 7;
			btnDelete.BackgroundImage = (Image)ImageResources.DeleteIcon();
			btnDelete.BackgroundImageLayout = ImageLayout.Stretch;
			btnDelete.Font = new Font("Segoe UI", 8.25f);
			btnDelete.ImeMode = ImeMode.NoControl;
			btnDelete.Location = new Point(100, 161);
			btnDelete.Name = "btnDelete";
			btnDelete.Size = new Size(29, 30);
			btnDelete.TabIndex = 113;
			btnDelete.TabStop = false;
			btnDelete.UseVisualStyleBackColor = true;
			btnDelete.Click += btnDelete_Click;
			btnAdd.BackgroundImage = (Image)ImageResources.AddIcon();
			btnAdd.BackgroundImageLayout = ImageLayout.Stretch;
			btnAdd.Font = new Font("Segoe UI", 8.25f);
			btnAdd.ImeMode = ImeMode.NoControl;
			btnAdd.Location = new Point(3, 161);
			btnAdd.Name = "btnAdd";
			btnAdd.Size = new Size(29, 30);
			btnAdd.TabIndex = 112;
			btnAdd.TabStop = false;
			btnAdd.UseVisualStyleBackColor = true;
			btnAdd.Click += btnAdd_Click;
			lblNoMatch.AutoSize = true;
			lblNoMatch.BackColor = Color.Red;
			lblNoMatch.BorderStyle = BorderStyle.FixedSingle;
			lblNoMatch.ForeColor = Color.White;
			lblNoMatch.Location = new Point(97, 150);
			lblNoMatch.Name = "lblNoMatch";
			lblNoMatch.Size = new Size(24, 15);
			lblNoMatch.TabIndex = 117;
			lblNoMatch.Text = "         ";
			lblNoMatch.Visible = false;
			lblMatch.AutoSize = true;
			lblMatch.BackColor = Color.Lime;
			lblMatch.BorderStyle = BorderStyle.FixedSingle;
			lblMatch.Location = new Point(69, 150);
			lblMatch.Name = "lblMatch";
			lblMatch.Size = new Size(24, 15);
			lblMatch.TabIndex = 116;
			lblMatch.Text = "         ";
			lblMatch.Visible = false;
			btnClose.BackgroundImage = (Image)ImageResources.CloseIcon();
			btnClose.BackgroundImageLayout = ImageLayout.Stretch;
			btnClose.DialogResult = DialogResult.OK;
			btnClose.Font = new Font("Segoe UI", 8.25f);
			btnClose.ImeMode = ImeMode.NoControl;
			btnClose.Location = new Point(410, 144);
			btnClose.Name = "btnClose";
			btnClose.Size = new Size(47, 47);
			btnClose.TabIndex = 115;
			btnClose.TabStop = false;
			btnClose.UseVisualStyleBackColor = true;
			btnClose.Click += btnClose_Click;
			btnTest.BackgroundImage = (Image)ImageResources.TestIcon();
			btnTest.BackgroundImageLayout = ImageLayout.Zoom;
			btnTest.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			btnTest.ImeMode = ImeMode.NoControl;
			btnTest.Location = new Point(186, 144);
			btnTest.Name = "btnTest";
			btnTest.Size = new Size(97, 47);
			btnTest.TabIndex = 114;
			btnTest.TabStop = false;
			btnTest.Text = "TEST ";
			btnTest.TextAlign = ContentAlignment.BottomLeft;
			btnTest.UseVisualStyleBackColor = true;
			btnTest.Click += btnTest_Click;
			txtTestValue.BackColor = Color.LemonChiffon;
			txtTestValue.Location = new Point(6, 166);
			txtTestValue.Name = "txtTestValue";
			txtTestValue.Size = new Size(174, 20);
			txtTestValue.TabIndex = 113;
			txtTestValue.TextChanged += txtTestValue_TextChanged;
			lblTestValue.AutoSize = true;
			lblTestValue.Location = new Point(6, 150);
			lblTestValue.Name = "lblTestValue";
			lblTestValue.Size = new Size(56, 13);
			lblTestValue.TabIndex = 112;
			lblTestValue.Text = "Test Value";
			btnSave.BackgroundImage = (Image)ImageResources.SaveIcon();
			btnSave.BackgroundImageLayout = ImageLayout.Stretch;
			btnSave.Font = new Font("Segoe UI", 8.25f);
			btnSave.ImeMode = ImeMode.NoControl;
			btnSave.Location = new Point(357, 144);
			btnSave.Name = "btnSave";
			btnSave.Size = new Size(47, 47);
			btnSave.TabIndex = 111;
			btnSave.TabStop = false;
			btnSave.UseVisualStyleBackColor = true;
			btnSave.Visible = false;
			btnSave.Click += btnSave_Click;
			txtExpressions.Enabled = false;
			txtExpressions.Location = new Point(6, 62);
			txtExpressions.Multiline = true;
			txtExpressions.Name = "txtExpressions";
			txtExpressions.ScrollBars = ScrollBars.Both;
			txtExpressions.Size = new Size(451, 81);
			txtExpressions.TabIndex = 7;
			AutoScaleMode = AutoScaleMode.Inherit;
			base.ClientSize = new Size(605, 194);
			base.Controls.Add(splitContainer);
			base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			base.Icon = (Icon)resources.GetObject("$this.Icon");
			base.Name = "RegularExpressionEditor";
			Text = "Regular Expression Editor";
			base.Load += RegularExpressionEditor_Load;
			base.Shown += RegularExpressionEditor_Shown;
			splitContainer.Panel1.ResumeLayout(false);
			splitContainer.Panel2.ResumeLayout(false);
			splitContainer.Panel2.PerformLayout();
			((ISupportInitialize)splitContainer).EndInit();
			splitContainer.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
