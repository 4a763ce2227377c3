/*
 * A small dialog for editing the callsign, name, note, SIG, SIG info, QTH and country data of one
 * entry held as a QSO. SetQso stores a clone and fills the controls; pressing Done copies the
 * controls back into that clone with SaveEditedCall and closes with DialogResult.OK, after which
 * GetQso returns another clone, so the caller's object is never changed in place. Typing a
 * callsign looks up its country and updates the DXCC control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GalvoTra.Storage;
using Storage = GalvoTra.Storage;
using GalvoTra.BE;
using GalvoTra.Common;

namespace LogOMUI.NetControl
{
  public sealed class NetCallEntry : FormBase
  {
    #region Containers

    private IContainer components;
    private TextBox txtCall;
    private Label label5;
    private TextBox txtName;
    private Label label7;
    private Button btnDone;
    private Label label8;
    private TextBox txtNote;
    private Label label10;
    private TextBox txtSig;
    private TextBox txtSigInfo;
    private Label label14;
    private TextBox txtQth;
    private Label label9;
    private DXCCControl.DXCCControl dXCCControl1;
    /// <summary>
    /// Working copy; it starts as an empty QSO so the form can be shown without calling SetQso
    /// first.
    /// </summary>
    private QSO editedQso = new QSO();
    #endregion

    #region Public methods
    public NetCallEntry() 
    {
      InitializeComponent();
    }

    /// <summary>
    /// Return call edited by user
    /// </summary>
    public QSO GetQso()
    {
      return (QSO)(this.editedQso.Clone());
    }

    /// <summary>
    /// Edit call
    /// </summary>
    /// <param name="qso"></param>
    public void SetQso(QSO qso)
    {
        // If this runs before the form loads, the Load handler calls ShowEditedCall again once the
        // DXCC control has its country list.
        this.editedQso = (QSO)qso.Clone();
        ShowEditedCall();
    }
    #endregion

    #region Private methods

    private void ShowEditedCall()
    {
      // Any error while filling the controls is silently ignored, leaving the remaining fields as
      // they were.
      try
      {
        txtCall.Text = this.editedQso.Call;
        txtName.Text = this.editedQso.Name;
        txtNote.Text = this.editedQso.Comment;
        txtSig.Text = this.editedQso.Sig;
        txtSigInfo.Text = this.editedQso.SigInfo;
        txtQth.Text = this.editedQso.Qth;

        dXCCControl1.SetCountryByDxcc(editedQso.Dxcc, editedQso.Ituz, editedQso.Cqz);
      }
      catch
      {
      }
    }
    private void SaveEditedCall()
    {
      try
      {
        // Call, Name, Comment and Qth are trimmed while Sig and SigInfo are stored as typed; the
        // country fields come from whatever the DXCC control currently shows.
        this.editedQso.Call = txtCall.Text.Trim();
        this.editedQso.Name = txtName.Text.Trim();
        this.editedQso.Comment = txtNote.Text.Trim();
          this.editedQso.Sig = txtSig.Text;
        this.editedQso.SigInfo = txtSigInfo.Text;
        this.editedQso.Qth = txtQth.Text.Trim();
        this.editedQso.Country = dXCCControl1.CountryName;
        this.editedQso.Dxcc = dXCCControl1.Dxcc;
        this.editedQso.Ituz = dXCCControl1.ITU;
        this.editedQso.Cqz = dXCCControl1.CQ;
        this.editedQso.Pfx = dXCCControl1.Pfx;
        this.editedQso.Cont = dXCCControl1.Cont;
      }
      catch (Exception ex)
      {
        LogWriter.Write(ex);
      }
    }
    private void NetCallEntry_FormClosing(object sender, FormClosingEventArgs e)
    {
      try
      {
        // The window position is saved only when a user configuration is loaded, and any error
        // here is ignored so closing always proceeds.
        if (Storage.Storage.TheUserConfiguration != null)
        {
          Storage.Storage.TheUserConfiguration.FormPositions.AddLocation(this);
        }
      }
      catch
      { ;}
    }
    private void NetCallEntry_Shown(object sender, EventArgs e)
    {
      Fix(this);
    }
    #endregion
    #region Event handling
    #endregion
    #region Class implementation
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(NetCallEntry));
      txtCall = new System.Windows.Forms.TextBox();
      label5 = new System.Windows.Forms.Label();
      txtName = new System.Windows.Forms.TextBox();
      label7 = new System.Windows.Forms.Label();
      label8 = new System.Windows.Forms.Label();
      txtNote = new System.Windows.Forms.TextBox();
      btnDone = new System.Windows.Forms.Button();
      label10 = new System.Windows.Forms.Label();
      txtSig = new System.Windows.Forms.TextBox();
      txtSigInfo = new System.Windows.Forms.TextBox();
      label14 = new System.Windows.Forms.Label();
      txtQth = new System.Windows.Forms.TextBox();
      label9 = new System.Windows.Forms.Label();
      dXCCControl1 = new DXCCControl.DXCCControl();
      SuspendLayout();
      // 
      // txtCall
      // 
      txtCall.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
      resources.ApplyResources(txtCall, "txtCall");
      txtCall.Name = "txtCall";
      txtCall.KeyUp += new KeyEventHandler((sender, e) =>
      {
        try
        {
          Country country = Storage.Storage.TheCountries.SearchCallsign(txtCall.Text.Trim(), DateTime.UtcNow.ToString("dd-MMM-yy HH:mm"));

          dXCCControl1.SetCountry(country);
        }
        catch
        {
;        }
      });
      // 
      // label5
      // 
      resources.ApplyResources(label5, "label5");
      label5.Name = "label5";
      // 
      // txtName
      // 
      resources.ApplyResources(txtName, "txtName");
      txtName.Name = "txtName";
      // 
      // label7
      // 
      resources.ApplyResources(label7, "label7");
      label7.Name = "label7";
      // 
      // label8
      // 
      resources.ApplyResources(label8, "label8");
      label8.Name = "label8";
      // 
      // txtNote
      // 
      resources.ApplyResources(txtNote, "txtNote");
      txtNote.Name = "txtNote";
      // 
      // btnDone
      // 
      btnDone.BackgroundImage = (Image)ImageResources.GetImage024();
      resources.ApplyResources(btnDone, "btnDone");
      btnDone.Name = "btnDone";
      btnDone.UseVisualStyleBackColor = true;
      btnDone.Click += new EventHandler((sender, e) =>
      {
        SaveEditedCall();

        DialogResult = DialogResult.OK;
      });
      // 
      // label10
      // 
      resources.ApplyResources(label10, "label10");
      label10.Name = "label10";
      // 
      // txtSig
      // 
      resources.ApplyResources(txtSig, "txtSig");
      txtSig.Name = "txtSig";
      // 
      // txtSigInfo
      // 
      resources.ApplyResources(txtSigInfo, "txtSigInfo");
      txtSigInfo.Name = "txtSigInfo";
      // 
      // label14
      // 
      resources.ApplyResources(label14, "label14");
      label14.Name = "label14";
      // 
      // txtQth
      // 
      resources.ApplyResources(txtQth, "txtQth");
      txtQth.Name = "txtQth";
      // 
      // label9
      // 
      resources.ApplyResources(label9, "label9");
      label9.Name = "label9";
      // 
      // dXCCControl1
      // 
      dXCCControl1.BackColor = Color.Transparent;
      dXCCControl1.CQ = 0;
      dXCCControl1.ITU = 0;
      resources.ApplyResources(dXCCControl1, "dXCCControl1");
      dXCCControl1.Name = "dXCCControl1";
      // 
      // Form4
      // 
      AcceptButton = btnDone;
      AutoScaleMode = AutoScaleMode.Inherit;
      BackColor = Color.LightSteelBlue;
      resources.ApplyResources(this, "$this");
      Controls.Add(dXCCControl1);
      Controls.Add(txtQth);
      Controls.Add(label9);
      Controls.Add(txtSigInfo);
      Controls.Add(label14);
      Controls.Add(label10);
      Controls.Add(txtSig);
      Controls.Add(txtNote);
      Controls.Add(label8);
      Controls.Add(btnDone);
      Controls.Add(txtCall);
      Controls.Add(label5);
      Controls.Add(txtName);
      Controls.Add(label7);
      DoubleBuffered = true;
      FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      Name = "Form4";
      ShowInTaskbar = false;
      FormClosing += new FormClosingEventHandler(NetCallEntry_FormClosing);
      Load += new EventHandler((sender, e) =>
      {
        try
        {
          if (Storage.Storage.TheUserConfiguration != null)
          {
            Storage.Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
          }

          dXCCControl1.CountriesList = Storage.Storage.TheCountries;

          ShowEditedCall();
        }
        catch (Exception)
        {
          throw;
        }
      });
      Shown += new EventHandler(NetCallEntry_Shown);

      ResumeLayout(false);
      PerformLayout();
    }
    #endregion
    #endregion
  }
}
