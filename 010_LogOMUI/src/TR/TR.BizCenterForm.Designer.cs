using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using RSTControl;

namespace LogOMUI.TR
{
  public sealed class TuneReminderForm : FormBase
  {
    private System.ComponentModel.IContainer components;
    private Storage.FreqUpdatedHandler freqUpdatedHandler;
    private ComboBox comboBand;
    private Label label1;
    private Label label2;
    private ComboBox comboAntennas;
    private Button buttonNewAntenna;
    private Button buttonDeleteAntenna;
    private Button buttonDeleteTune;
    private Button buttonAddFreq;
    private TextBox textAntenna;
    private TextBox textBand;
    private NumericUpDown numericTune;
    private NumericUpDown numericLoad;
    private Label label3;
    private Label label4;
    private GroupBox groupBox1;
    private FrequencyControl frequencyControl1;
    private Button buttonAddTune;
    private ListBox listBoxTune;
    private BandControl bandControlTune;
    private Button buttonDeleteTuneFreq;
    private Label label6;
    private NumericUpDown numericPlate;
    public TuneReminderForm()
    {
      this.getStandardInformation();
    }
    private void bandControlTune_ValueChangedEvent(string band)
    {
      this.refreshListBoxTune();
    }
    private void comboAntennas_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        this.listBoxTune.Items.Clear();
        if (this.comboAntennas.SelectedItem != null)
        {
          Storage.TheTuneReminders.GetCurrent().SetCurrentAntenna(this.comboAntennas.SelectedItem.ToString());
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
      finally
      {
        this.refreshListBoxTune();
      }
    }
    private void comboBand_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        this.comboAntennas.Items.Clear();
        this.listBoxTune.Items.Clear();
        if (this.comboBand.SelectedItem != null)
        {
          Storage.TheTuneReminders.SetCurrent(this.comboBand.SelectedItem.ToString());
          this.refreshComboBoxAntenna();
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
    private void TuneReminderForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      Storage.TheUserConfiguration.FormPositions.AddLocation(this);
    }
    private void buttonNewBand_Click(object sender, EventArgs e)
    {
      try
      {
        if (string.IsNullOrEmpty(this.textAntenna.Text))
        {
          return;
        }
        if (!Storage.TheTuneReminders.IsTunerExisting(this.textAntenna.Text))
        {
          TuneReminder tuner = new TuneReminder();
          tuner.TuneDescription = this.textAntenna.Text.ToUpper().Trim();
          Storage.TheTuneReminders.SaveTuner(tuner);
          this.textAntenna.Text = string.Empty;
          this.refreshComboBoxBands();
        }
      }
      catch (Exception ex)
      {
        LogWriter.Write(ex);
      }
    }
    private void refreshComboBoxBands()
    {
      try
      {
        this.comboBand.SelectedIndexChanged -= new EventHandler(this.comboBand_SelectedIndexChanged);
        this.comboAntennas.SelectedIndexChanged -= new EventHandler(this.comboAntennas_SelectedIndexChanged);
        this.comboBand.Items.Clear();
        this.comboAntennas.Items.Clear();
        this.listBoxTune.Items.Clear();
        foreach (TuneReminder nextTuner in Storage.TheTuneReminders)
        {
          ObjectForListBox item = new ObjectForListBox((string) nextTuner.TuneDescription, (object) nextTuner);
          this.comboBand.Items.Add((object) item);
        }
      }
      catch (Exception ex)
      {
        LogWriter.Write(ex);
      }
      finally
      {
        this.comboBand.SelectedIndexChanged += new EventHandler(this.comboBand_SelectedIndexChanged);
        this.comboAntennas.SelectedIndexChanged += new EventHandler(this.comboAntennas_SelectedIndexChanged);
        if (this.comboBand.Items.Count > 0)
        {
          this.comboBand.SelectedIndex = 0;
        }
      }
    }
    private void refreshComboBoxAntenna()
    {
      try
      {
        this.comboAntennas.SelectedIndexChanged -= new EventHandler(this.comboAntennas_SelectedIndexChanged);
        this.comboAntennas.Items.Clear();
        foreach (TuneAntenna nextTuneAntenna in Storage.TheTuneReminders.GetCurrent().TuneAntennas)
        {
          ObjectForListBox item = new ObjectForListBox((string) nextTuneAntenna.AntennaDescription, (object) nextTuneAntenna);
          this.comboAntennas.Items.Add((object) item);
        }
      }
      catch (Exception ex)
      {
        LogWriter.Write(ex);
      }
      finally
      {
        this.comboAntennas.SelectedIndexChanged += new EventHandler(this.comboAntennas_SelectedIndexChanged);
        if (this.comboAntennas.Items.Count > 0)
        {
          this.comboAntennas.SelectedIndex = 0;
        }
      }
    }
    private void buttonNewTuneForBand_Click(object sender, EventArgs e)
    {
      try
      {
        if (Storage.TheTuneReminders.GetCurrent() == null)
        {
          return;
        }
        if (string.IsNullOrEmpty(this.textBand.Text.Trim()))
        {
          return;
        }
        TuneAntenna antena = new TuneAntenna();
        antena.AntennaDescription = this.textBand.Text.Trim().ToUpper();
        Storage.TheTuneReminders.GetCurrent().SaveAntenna(antena);
        this.textBand.Text = string.Empty;
      }
      catch (Exception ex)
      {
        LogWriter.Write(ex);
      }
      finally
      {
        this.refreshComboBoxAntenna();
      }
    }
    private void refreshListBoxTune()
    {
      try
      {
        this.listBoxTune.Items.Clear();
        if (!string.IsNullOrEmpty(this.bandControlTune.GetBand()))
        {
          foreach (TuneSetting nextSetting in Storage.TheTuneReminders.GetCurrent().GetCurrentAntenna().GetTuneByBand(this.bandControlTune.GetBand()))
          {
            this.listBoxTune.Items.Add((object) nextSetting);
          }
        }
        else
        {
          foreach (TuneSetting nextSetting in Storage.TheTuneReminders.GetCurrent().GetCurrentAntenna().TuneSettings)
          {
            this.listBoxTune.Items.Add((object) nextSetting);
          }
        }
      }
      catch (Exception ex)
      {
        LogWriter.Write(ex);
      }
    }
    protected override void Dispose(bool disposing)
    {
      Storage.FreqUpdatedEvent -= this.freqUpdatedHandler;
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }
    private void getStandardInformation()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof (TuneReminderForm));
      this.comboBand = new ComboBox();
      this.label1 = new Label();
      this.label2 = new Label();
      this.comboAntennas = new ComboBox();
      this.textAntenna = new TextBox();
      this.textBand = new TextBox();
      this.numericTune = new NumericUpDown();
      this.numericLoad = new NumericUpDown();
      this.label3 = new Label();
      this.label4 = new Label();
      this.groupBox1 = new GroupBox();
      this.label6 = new Label();
      this.numericPlate = new NumericUpDown();
      this.frequencyControl1 = new FrequencyControl();
      this.buttonAddTune = new Button();
      this.listBoxTune = new ListBox();
      this.bandControlTune = new BandControl();
      this.buttonDeleteTuneFreq = new Button();
      this.buttonDeleteAntenna = new Button();
      this.buttonNewAntenna = new Button();
      this.buttonAddFreq = new Button();
      this.buttonDeleteTune = new Button();
      ((ISupportInitialize) this.numericTune).BeginInit();
      ((ISupportInitialize) this.numericLoad).BeginInit();
      this.groupBox1.SuspendLayout();
      ((ISupportInitialize) this.numericPlate).BeginInit();
      this.SuspendLayout();
      this.comboBand.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboBand.FormattingEnabled = true;
      resources.ApplyResources(this.comboBand, "comboBand");
      this.comboBand.Name = "comboBand";
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      this.comboAntennas.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboAntennas.FormattingEnabled = true;
      resources.ApplyResources(this.comboAntennas, "comboAntennas");
      this.comboAntennas.Name = "comboAntennas";
      resources.ApplyResources(this.textAntenna, "textAntenna");
      this.textAntenna.Name = "textAntenna";
      resources.ApplyResources(this.textBand, "textBand");
      this.textBand.Name = "textBand";
      this.numericTune.DecimalPlaces = 1;
      resources.ApplyResources(this.numericTune, "numericTune");
      this.numericTune.Maximum = new decimal(new int[] {
        1000,
        0,
        0,
        0
      });
      this.numericTune.Name = "numericTune";
      this.numericLoad.DecimalPlaces = 1;
      resources.ApplyResources(this.numericLoad, "numericLoad");
      this.numericLoad.Maximum = new decimal(new int[] {
        1000,
        0,
        0,
        0
      });
      this.numericLoad.Name = "numericLoad";
      resources.ApplyResources(this.label3, "label7");
      this.label3.Name = "label7";
      resources.ApplyResources(this.label4, "label8");
      this.label4.Name = "label8";
      this.groupBox1.Controls.Add(this.label6);
      this.groupBox1.Controls.Add(this.numericPlate);
      this.groupBox1.Controls.Add(this.frequencyControl1);
      this.groupBox1.Controls.Add(this.buttonAddTune);
      this.groupBox1.Controls.Add(this.numericTune);
      this.groupBox1.Controls.Add(this.label4);
      this.groupBox1.Controls.Add(this.numericLoad);
      this.groupBox1.Controls.Add(this.label3);
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      this.numericPlate.DecimalPlaces = 1;
      resources.ApplyResources(this.numericPlate, "numericPlate");
      this.numericPlate.Maximum = new decimal(new int[] {
        1000,
        0,
        0,
        0
      });
      this.numericPlate.Name = "numericPlate";
      this.frequencyControl1.BackColor = Color.Transparent;
      resources.ApplyResources(this.frequencyControl1, "frequencyControl1");
      this.frequencyControl1.Name = "frequencyControl1";
      this.frequencyControl1.Value = new decimal(new int[] {
        0,
        0,
        0,
        196608
      });
      this.frequencyControl1.VisibleLock = true;
      this.buttonAddTune.BackgroundImage = (Image) ImageResources.GetImage139();
      resources.ApplyResources(this.buttonAddTune, "buttonAddTune");
      this.buttonAddTune.Name = "buttonAddTune";
      this.buttonAddTune.UseVisualStyleBackColor = true;
      this.buttonAddTune.Click += new EventHandler((object sender, EventArgs e) => {
        try
        {
          if (this.frequencyControl1.Value == Decimal.Zero)
          {
            return;
          }
          TuneSetting setting = new TuneSetting();
          setting.Band = Storage.TheBandPlan.GetBand(this.frequencyControl1.Value);
          setting.Frequency = this.frequencyControl1.Value;
          setting.TuneValue = this.numericTune.Value;
          setting.PlateValue = this.numericPlate.Value;
          setting.LoadValue = this.numericLoad.Value;
          Storage.TheTuneReminders.GetCurrent().GetCurrentAntenna().SaveSetting(setting);
          if (this.bandControlTune.GetBand() != setting.Band)
          {
            this.bandControlTune.SetBand(setting.Band);
          }
        }
        catch (Exception ex)
        {
          LogWriter.Write(ex);
        }
        finally
        {
          this.refreshListBoxTune();
        }
      });
      this.listBoxTune.FormattingEnabled = true;
      resources.ApplyResources(this.listBoxTune, "listBoxTune");
      this.listBoxTune.Name = "listBoxTune";
      this.bandControlTune.AllowBlankBand = true;
      resources.ApplyResources(this.bandControlTune, "bandControlTune");
      this.bandControlTune.LockVisible = true;
      this.bandControlTune.Name = "bandControlTune";
      this.buttonDeleteTuneFreq.BackgroundImage = (Image) ImageResources.GetImage140();
      resources.ApplyResources(this.buttonDeleteTuneFreq, "buttonDeleteTuneFreq");
      this.buttonDeleteTuneFreq.Name = "buttonDeleteTuneFreq";
      this.buttonDeleteTuneFreq.UseVisualStyleBackColor = true;
      this.buttonDeleteTuneFreq.Click += new EventHandler((object sender, EventArgs e) => {
        try
        {
          if (this.listBoxTune.SelectedItem != null)
          {
            Storage.TheTuneReminders.GetCurrent().GetCurrentAntenna().DeleteSetting(((TuneSetting) this.listBoxTune.SelectedItem).Frequency);
          }
        }
        catch (Exception ex)
        {
          LogWriter.Write(ex);
        }
        finally
        {
          this.refreshListBoxTune();
        }
      });
      this.buttonDeleteAntenna.BackgroundImage = (Image) ImageResources.GetImage140();
      resources.ApplyResources(this.buttonDeleteAntenna, "buttonDeleteAntenna");
      this.buttonDeleteAntenna.Name = "buttonDeleteAntenna";
      this.buttonDeleteAntenna.UseVisualStyleBackColor = true;
      this.buttonDeleteAntenna.Click += new EventHandler((object sender, EventArgs e) => {
        try
        {
          if (this.comboAntennas.SelectedItem != null)
          {
            Storage.TheTuneReminders.GetCurrent().TuneAntennas.Remove(Storage.TheTuneReminders.GetCurrent().GetCurrentAntenna());
            this.listBoxTune.Items.Clear();
          }
        }
        catch (Exception ex)
        {
          LogWriter.Write(ex);
        }
        finally
        {
          this.refreshComboBoxAntenna();
        }
      });
      this.buttonNewAntenna.BackgroundImage = (Image) ImageResources.GetImage139();
      resources.ApplyResources(this.buttonNewAntenna, "buttonNewAntenna");
      this.buttonNewAntenna.Name = "buttonNewAntenna";
      this.buttonNewAntenna.UseVisualStyleBackColor = true;
      this.buttonNewAntenna.Click += new EventHandler(this.buttonNewTuneForBand_Click);
      this.buttonAddFreq.BackgroundImage = (Image) ImageResources.GetImage139();
      resources.ApplyResources(this.buttonAddFreq, "buttonAddFreq");
      this.buttonAddFreq.Name = "buttonAddFreq";
      this.buttonAddFreq.UseVisualStyleBackColor = true;
      this.buttonAddFreq.Click += new EventHandler(this.buttonNewBand_Click);
      this.buttonDeleteTune.BackgroundImage = (Image) ImageResources.GetImage140();
      resources.ApplyResources(this.buttonDeleteTune, "buttonDeleteTune");
      this.buttonDeleteTune.Name = "buttonDeleteTune";
      this.buttonDeleteTune.UseVisualStyleBackColor = true;
      this.buttonDeleteTune.Click += new EventHandler((object sender, EventArgs e) => {
        try
        {
          if (this.comboBand.SelectedItem != null)
          {
            Storage.TheTuneReminders.Remove(Storage.TheTuneReminders.GetCurrent());
          }
        }
        catch (Exception ex)
        {
          LogWriter.Write(ex);
        }
        finally
        {
          this.refreshComboBoxBands();
        }
      });
      resources.ApplyResources((object) this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.buttonDeleteTuneFreq);
      this.Controls.Add(this.listBoxTune);
      this.Controls.Add(this.bandControlTune);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.textBand);
      this.Controls.Add(this.textAntenna);
      this.Controls.Add(this.buttonDeleteAntenna);
      this.Controls.Add(this.buttonNewAntenna);
      this.Controls.Add(this.buttonDeleteTune);
      this.Controls.Add(this.buttonAddFreq);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.comboAntennas);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.comboBand);
      this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
      this.Name = "TuneReminderForm";
      this.FormClosing += new FormClosingEventHandler(this.TuneReminderForm_FormClosing);
      this.Load += (sender, e) => {
        Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
        this.frequencyControl1.Value = Storage.ActualFreq;
        Storage.FreqUpdatedEvent += this.freqUpdatedHandler = freq => {
          try
          {
            this.frequencyControl1.Value = freq;
            this.bandControlTune.SetBand(Storage.TheBandPlan.GetBand(freq));
          }
          catch (Exception ex)
          {
            LogWriter.Write(ex);
          }
        };
        this.comboBand.SelectedIndexChanged += new EventHandler(this.comboBand_SelectedIndexChanged);
        this.comboAntennas.SelectedIndexChanged += new EventHandler(this.comboAntennas_SelectedIndexChanged);
        this.bandControlTune.LoadBands(Storage.TheBandList.ToArray());
        this.bandControlTune.ValueChangedEvent += new BandControl.ValueChangedHandler(this.bandControlTune_ValueChangedEvent);
        this.refreshComboBoxBands();
      };
      this.Shown += (sender, e) => this.Fix(this);
      ((ISupportInitialize) this.numericTune).EndInit();
      ((ISupportInitialize) this.numericLoad).EndInit();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      ((ISupportInitialize) this.numericPlate).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
