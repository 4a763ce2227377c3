namespace StatisticControl
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using GalvoTra.BE;

    public class FormShowContacts : FormBase
    {
        #region Delegates
        public delegate void ContextMenuClickHandler(string action, string qsoId);
        #endregion Delegates

        #region Delegate Members
        public event ContextMenuClickHandler ContextMenuClickEvent;
        #endregion Delegate Members

        #region Constructor
        public FormShowContacts()
        {
            InitializeComponent();
            dataGridContacts.RefreshCompletedEvent += new DataGridViewCustom.Log4OMDataGrid.RefreshCompletedHandler(this.dataGridContacts_RefreshCompletedEvent);
            dataGridContacts.ContextMenuClickEvent += new DataGridViewCustom.Log4OMDataGrid.ContextMenuClickHandler(this.dataGridContacts_ContextMenuClickEvent);
        }
        #endregion Constructor

        #region Private Delegate Methods
        private void dataGridContacts_ContextMenuClickEvent(string action, string QsoId)
        {
            ContextMenuClickEvent?.Invoke(action, QsoId);
        }
        #endregion Private Delegate Methods

        #region Private Methods
        private void ResetFormValues(Control c)
        {
            foreach (Control cc in c.Controls)
            {
                if ((cc.GetType() == typeof(Label)) && ((Label)cc).Name.StartsWith("row"))
                {
                    ((Label)cc).Text = string.Empty;
                    ((Label)cc).Tag = null;
                }

                if (cc.HasChildren)
                {
                    this.ResetFormValues(cc);
                }
            }
        }
        private void dataGridContacts_RefreshCompletedEvent()
        {
            int amount;
            string key;
            Dictionary<string, int> contSum = new Dictionary<string, int>();
            Dictionary<string, int> eqslContSend = new Dictionary<string, int>();
            Dictionary<string, int> eqslContRevd = new Dictionary<string, int>();
            Dictionary<string, int> lotwContSend = new Dictionary<string, int>();
            Dictionary<string, int> lotwContRevd = new Dictionary<string, int>();
            Dictionary<string, int> logSumTypes = new Dictionary<string, int>();

            // resetting to unknown
            ResetFormValues(this);

            foreach (QSO qso in dataGridContacts.TempLog)
            {
                // Collect log summary types 
                if (logSumTypes.ContainsKey(qso.QslSent))
                {
                    amount = logSumTypes[qso.QslSent];
                    amount++;
                    logSumTypes[qso.QslSent] = amount;
                }
                else
                {
                    logSumTypes.Add(qso.QslSent, 1);
                }

                // contact sum for local log,
                // counting the ARRL confirmed contacts separately
                if ((contSum.ContainsKey(qso.QslRcvd)))
                {
                    if ((qso.QslRcvd == "Y") && (qso.GetSubmissionStatus(SubmissionTypeEnum.ARRL) == SubmissionStatusEnum.Submitted))
                    {
                        if (contSum.ContainsKey("R"))
                        {
                            amount = contSum["R"];
                            amount++;
                            contSum["R"] = amount;
                        }
                        else
                        {
                            contSum.Add("R", 1);
                        }
                    }
                    else
                    {
                        key = qso.QslRcvd;
                        amount = contSum[key];
                        amount++;
                        contSum[key] = amount;
                    }
                }
                else if ((qso.QslRcvd == "Y") && (qso.GetSubmissionStatus(SubmissionTypeEnum.ARRL) == SubmissionStatusEnum.Submitted))
                {
                    if (contSum.ContainsKey("R"))
                    {
                        amount = contSum["R"];
                        amount++;
                        contSum["R"] = amount;
                    }
                    else
                    {
                        contSum.Add("R", 1);
                    }
                }
                else
                {
                    contSum.Add(qso.QslRcvd, 1);
                }

                // EQSL
                if (eqslContSend.ContainsKey(qso.EqslQslSent))
                {
                    key = qso.EqslQslSent;
                    amount = eqslContSend[key];
                    amount++;
                    eqslContSend[key] = amount;
                }
                else
                {
                    eqslContSend.Add(qso.EqslQslSent, 1);
                }

                if (eqslContRevd.ContainsKey(qso.EqslQslRcvd)) // make groups
                {
                    key = qso.EqslQslRcvd;
                    amount = eqslContRevd[key];
                    amount++;
                    eqslContRevd[key] = amount;
                }
                else
                {
                    eqslContRevd.Add(qso.EqslQslRcvd, 1);
                }

                // LOTW
                if (lotwContSend.ContainsKey(qso.LotwQslSent))
                {
                    key = qso.LotwQslSent;
                    amount = lotwContSend[key];
                    amount++;
                    lotwContSend[key] = amount;
                }
                else
                {
                    lotwContSend.Add(qso.LotwQslSent, 1);
                }

                if (lotwContRevd.ContainsKey(qso.LotwQslRcvd))
                {
                    key = qso.LotwQslRcvd;
                    amount = lotwContRevd[key];
                    amount++;
                    lotwContRevd[key] = amount;
                }
                else
                {
                    lotwContRevd.Add(qso.LotwQslRcvd, 1);
                }
            }

            // Show numbers
            int no_rearranged = 0;
            foreach (KeyValuePair<string, int> kv in contSum)
            {
                switch (kv.Key)
                {
                    case "No":
                        row_noqslrcvd.Text = contSum["No"].ToString();
                        row_noqslrcvd.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "R":
                        row_requested.Text = contSum["R"].ToString();
                        QueryParameters qps1 = new QueryParameters();
                        qps1.Add(new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, "Y"));
                        qps1.ArrlSubmitted();
                        row_requested.Tag = qps1;
                        break;
                    case "Y":
                        row_yesqslrcvd.Text = contSum["Y"].ToString();
                        row_yesqslrcvd.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "V":
                        row_verified.Text = contSum["V"].ToString();
                        row_verified.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "E":
                        row_excluded_qslrcvd.Text = contSum["E"].ToString();
                        row_excluded_qslrcvd.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "K":
                        row_arrl_dxcc.Text = contSum["K"].ToString();
                        row_arrl_dxcc.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    default:
                        no_rearranged = no_rearranged + kv.Value;
                        break;
                }
                if (no_rearranged > 0)
                {
                    row_not_rearranged.Text = no_rearranged.ToString();
                    row_not_rearranged.Tag = new QueryParameter(Qsl.not_rearranged_qsl_rcvd);
                }
            }
            no_rearranged = 0;
            foreach (KeyValuePair<string, int> kv in eqslContSend)
            {
                switch (kv.Key)
                {
                    case "N":
                        row_eqsl_qsl_sent_N.Text = eqslContSend["N"].ToString();
                        row_eqsl_qsl_sent_N.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.EQSL_QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "Y":
                        row_eqsl_qsl_sent_Y.Text = eqslContSend["Y"].ToString();
                        row_eqsl_qsl_sent_Y.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.EQSL_QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "V":
                        row_eqsl_qsl_sent_V.Text = eqslContSend["V"].ToString();
                        row_eqsl_qsl_sent_V.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.EQSL_QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "E":
                        row_eqsl_qsl_sent_E.Text = eqslContSend["E"].ToString();
                        row_eqsl_qsl_sent_E.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.EQSL_QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "K":
                        row_eqsl_qsl_sent_K.Text = eqslContSend["K"].ToString();
                        row_eqsl_qsl_sent_K.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.EQSL_QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    default:
                        no_rearranged = no_rearranged + kv.Value;
                        break;
                }
                if (no_rearranged > 0)
                {
                    row_eqsl_not_rearranged.Text = no_rearranged.ToString();
                    row_eqsl_not_rearranged.Tag = new QueryParameter(Qsl.not_rearranged_eqsl_qsl_sent);
                }
            }
            no_rearranged = 0;
            foreach (KeyValuePair<string, int> kv in lotwContSend)
            {
                switch (kv.Key)
                {
                    case "N":
                        row_lotw_qsl_sent_N.Text = lotwContSend["N"].ToString();
                        row_lotw_qsl_sent_N.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.LOTW_QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "Y":
                        row_lotw_qsl_sent_Y.Text = lotwContSend["Y"].ToString();
                        row_lotw_qsl_sent_Y.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.LOTW_QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "V":
                        row_lotw_qsl_sent_V.Text = lotwContSend["V"].ToString();
                        row_lotw_qsl_sent_V.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.LOTW_QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "E":
                        row_lotw_qsl_sent_E.Text = lotwContSend["E"].ToString();
                        row_lotw_qsl_sent_E.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.LOTW_QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "K":
                        row_lotw_qsl_sent_K.Text = lotwContSend["K"].ToString();
                        row_lotw_qsl_sent_K.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.LOTW_QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    default:
                        no_rearranged = no_rearranged + kv.Value;
                        break;
                }
                if (no_rearranged > 0)
                {
                    row_lotw_not_rearranged.Text = no_rearranged.ToString();
                    row_lotw_not_rearranged.Tag = new QueryParameter(Qsl.not_rearranged_lotw_qsl_sent);
                }
            }
            no_rearranged = 0;
            foreach (KeyValuePair<string, int> kv in lotwContRevd)
            {
                switch (kv.Key)
                {
                    case "No":
                        row_lotw_qsl_rcvd_N.Text = lotwContRevd["No"].ToString();
                        row_lotw_qsl_rcvd_N.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.LOTW_QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "Y":
                        row_lotw_qsl_rcvd_Y.Text = lotwContRevd["Y"].ToString();
                        row_lotw_qsl_rcvd_Y.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.LOTW_QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "V":
                        row_lotw_qsl_rcvd_V.Text = lotwContRevd["V"].ToString();
                        row_lotw_qsl_rcvd_V.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.LOTW_QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "E":
                        row_lotw_qsl_rcvd_E.Text = lotwContRevd["E"].ToString();
                        row_lotw_qsl_rcvd_E.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.LOTW_QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "K":
                        row_lotw_qsl_rcvd_K.Text = lotwContRevd["K"].ToString();
                        row_lotw_qsl_rcvd_K.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.LOTW_QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    default:
                        no_rearranged = no_rearranged + kv.Value;
                        break;
                }
                if (no_rearranged > 0)
                {
                    row_lotw_qsl_rcvd_not_rearranged.Text = no_rearranged.ToString();
                    row_lotw_qsl_rcvd_not_rearranged.Tag = new QueryParameter(Qsl.not_rearranged_lotw_qsl_rcvd);
                }
            }

            no_rearranged = 0;
            foreach (KeyValuePair<string, int> kv in eqslContRevd)
            {
                switch (kv.Key)
                {
                    case "No":
                        row_eqsl_qsl_rcvd_N.Text = eqslContRevd["No"].ToString();
                        row_eqsl_qsl_rcvd_N.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.EQSL_QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "Y":
                        row_eqsl_qsl_rcvd_Y.Text = eqslContRevd["Y"].ToString();
                        row_eqsl_qsl_rcvd_Y.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.EQSL_QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "V":
                        row_eqsl_qsl_rcvd_V.Text = eqslContRevd["V"].ToString();
                        row_eqsl_qsl_rcvd_V.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.EQSL_QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "E":
                        row_eqsl_qsl_rcvd_E.Text = eqslContRevd["E"].ToString();
                        row_eqsl_qsl_rcvd_E.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.EQSL_QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "K":
                        row_eqsl_qsl_rcvd_K.Text = eqslContRevd["K"].ToString();
                        row_eqsl_qsl_rcvd_K.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.EQSL_QSL_RCVD, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    default:
                        no_rearranged = no_rearranged + kv.Value;
                        break;
                }
                if (no_rearranged > 0)
                {
                    row_eqsl_qsl_rcvd_not_rearranged.Text = no_rearranged.ToString();
                    row_eqsl_qsl_rcvd_not_rearranged.Tag = new QueryParameter(Qsl.not_rearranged_eqsl_qsl_rcvd);
                }
            }

            no_rearranged = 0;
            foreach (KeyValuePair<string, int> kv in logSumTypes)
            {
                switch (kv.Key)
                {
                    case "N":
                        row_qsl_sent_N.Text = logSumTypes["N"].ToString();
                        row_qsl_sent_N.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "Y":
                        row_qsl_sent_Y.Text = logSumTypes["Y"].ToString();
                        row_qsl_sent_Y.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "V":
                        row_qsl_sent_V.Text = logSumTypes["V"].ToString();
                        row_qsl_sent_V.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "E":
                        row_qsl_sent_E.Text = logSumTypes["E"].ToString();
                        row_qsl_sent_E.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    case "K":
                        row_qsl_sent_K.Text = logSumTypes["K"].ToString();
                        row_qsl_sent_K.Tag = new QueryParameter(GalvoTra.BE.Condition.And, QSO.Columns.QSL_SENT, GalvoTra.BE.Condition.CompareEqual, kv.Key);
                        break;
                    default:
                        no_rearranged = no_rearranged + kv.Value;
                        break;
                }
                if (no_rearranged > 0)
                {
                    row_qsl_sent_not_rearranged.Text = no_rearranged.ToString();
                    row_qsl_sent_not_rearranged.Tag = new QueryParameter(Qsl.not_rearranged_qsl_sent);
                }
            }
        }
        #endregion Private Methods

        #region Public Methods
        public void SetConfigType(ConfigurationType configType)
        {
            dataGridContacts.ConfigType = configType;
        }

        public void UpdateGrid(QueryParameters qps, Statistic stat)
        {
            lastQueryParameters = qps;
            dataGridContacts.Update(qps);
            statistic = stat;
        }
        #endregion Public Methods

        #region Private Delegate Methods

        /// <summary>
        /// Handle a request to update the statistical display.
        /// </summary>
        /// <param name="sender">Component requesting the update.</param>
        /// <param name="e">Event arguments.</param>
        private void lblStats_Click(object sender, EventArgs e)
        {
            try
            {
                if (((Label)sender).Tag == null) return;
                QueryParameters qp = lastQueryParameters.Clone();
                if (((Label)sender).Tag.GetType() == typeof(QueryParameter)) qp.Add((QueryParameter)((Label)sender).Tag);
                else if (((Label)sender).Tag.GetType() == typeof(QueryParameters))
                {
                    foreach (QueryParameter sel in (QueryParameters)((Label)sender).Tag)
                    {
                        qp.Add(sel);
                    }
                }
                dataGridContacts.Update(qp);
            }
            catch { }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            dataGridContacts.Update(lastQueryParameters);
        }
        #endregion Private Delegate Methods

        #region Form Events
        private void FormContacts_Shown(object sender, EventArgs e)
        {
            Fix(this);
        }

        /// <summary>
        /// Dispose the form, including the designer objects.
        /// </summary>
        /// <param name="disposing">Dispose of the designer graphics also.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // Call the base class method to actually do the disposal.
            base.Dispose(disposing);
        }
        #endregion Form Events

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormShowContacts));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.row_requested = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.label71 = new System.Windows.Forms.Label();
            this.label72 = new System.Windows.Forms.Label();
            this.row_lotw_not_rearranged = new System.Windows.Forms.Label();
            this.row_lotw_qsl_sent_K = new System.Windows.Forms.Label();
            this.row_lotw_qsl_sent_V = new System.Windows.Forms.Label();
            this.row_lotw_qsl_sent_E = new System.Windows.Forms.Label();
            this.row_lotw_qsl_sent_N = new System.Windows.Forms.Label();
            this.row_lotw_qsl_sent_Y = new System.Windows.Forms.Label();
            this.row_eqsl_not_rearranged = new System.Windows.Forms.Label();
            this.row_eqsl_qsl_sent_K = new System.Windows.Forms.Label();
            this.row_eqsl_qsl_sent_V = new System.Windows.Forms.Label();
            this.row_eqsl_qsl_sent_E = new System.Windows.Forms.Label();
            this.row_eqsl_qsl_sent_N = new System.Windows.Forms.Label();
            this.row_eqsl_qsl_sent_Y = new System.Windows.Forms.Label();
            this.row_qsl_sent_not_rearranged = new System.Windows.Forms.Label();
            this.row_qsl_sent_K = new System.Windows.Forms.Label();
            this.row_qsl_sent_V = new System.Windows.Forms.Label();
            this.row_qsl_sent_E = new System.Windows.Forms.Label();
            this.row_qsl_sent_N = new System.Windows.Forms.Label();
            this.row_qsl_sent_Y = new System.Windows.Forms.Label();
            this.row_lotw_qsl_rcvd_not_rearranged = new System.Windows.Forms.Label();
            this.row_lotw_qsl_rcvd_K = new System.Windows.Forms.Label();
            this.row_lotw_qsl_rcvd_V = new System.Windows.Forms.Label();
            this.row_lotw_qsl_rcvd_E = new System.Windows.Forms.Label();
            this.row_lotw_qsl_rcvd_Y = new System.Windows.Forms.Label();
            this.row_lotw_qsl_rcvd_N = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.row_eqsl_qsl_rcvd_not_rearranged = new System.Windows.Forms.Label();
            this.row_eqsl_qsl_rcvd_K = new System.Windows.Forms.Label();
            this.row_eqsl_qsl_rcvd_V = new System.Windows.Forms.Label();
            this.row_eqsl_qsl_rcvd_E = new System.Windows.Forms.Label();
            this.row_eqsl_qsl_rcvd_Y = new System.Windows.Forms.Label();
            this.row_eqsl_qsl_rcvd_N = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.label35 = new System.Windows.Forms.Label();
            this.label41 = new System.Windows.Forms.Label();
            this.label48 = new System.Windows.Forms.Label();
            this.label49 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.label39 = new System.Windows.Forms.Label();
            this.row_not_rearranged = new System.Windows.Forms.Label();
            this.row_arrl_dxcc = new System.Windows.Forms.Label();
            this.row_verified = new System.Windows.Forms.Label();
            this.row_excluded_qslrcvd = new System.Windows.Forms.Label();
            this.row_yesqslrcvd = new System.Windows.Forms.Label();
            this.row_noqslrcvd = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dataGridContacts = new DataGridViewCustom.Log4OMDataGrid();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.label18);
            this.splitContainer1.Panel1.Controls.Add(this.label17);
            this.splitContainer1.Panel1.Controls.Add(this.row_requested);
            this.splitContainer1.Panel1.Controls.Add(this.button1);
            this.splitContainer1.Panel1.Controls.Add(this.label71);
            this.splitContainer1.Panel1.Controls.Add(this.label72);
            this.splitContainer1.Panel1.Controls.Add(this.row_lotw_not_rearranged);
            this.splitContainer1.Panel1.Controls.Add(this.row_lotw_qsl_sent_K);
            this.splitContainer1.Panel1.Controls.Add(this.row_lotw_qsl_sent_V);
            this.splitContainer1.Panel1.Controls.Add(this.row_lotw_qsl_sent_E);
            this.splitContainer1.Panel1.Controls.Add(this.row_lotw_qsl_sent_N);
            this.splitContainer1.Panel1.Controls.Add(this.row_lotw_qsl_sent_Y);
            this.splitContainer1.Panel1.Controls.Add(this.row_eqsl_not_rearranged);
            this.splitContainer1.Panel1.Controls.Add(this.row_eqsl_qsl_sent_K);
            this.splitContainer1.Panel1.Controls.Add(this.row_eqsl_qsl_sent_V);
            this.splitContainer1.Panel1.Controls.Add(this.row_eqsl_qsl_sent_E);
            this.splitContainer1.Panel1.Controls.Add(this.row_eqsl_qsl_sent_N);
            this.splitContainer1.Panel1.Controls.Add(this.row_eqsl_qsl_sent_Y);
            this.splitContainer1.Panel1.Controls.Add(this.row_qsl_sent_not_rearranged);
            this.splitContainer1.Panel1.Controls.Add(this.row_qsl_sent_K);
            this.splitContainer1.Panel1.Controls.Add(this.row_qsl_sent_V);
            this.splitContainer1.Panel1.Controls.Add(this.row_qsl_sent_E);
            this.splitContainer1.Panel1.Controls.Add(this.row_qsl_sent_N);
            this.splitContainer1.Panel1.Controls.Add(this.row_qsl_sent_Y);
            this.splitContainer1.Panel1.Controls.Add(this.row_lotw_qsl_rcvd_not_rearranged);
            this.splitContainer1.Panel1.Controls.Add(this.row_lotw_qsl_rcvd_K);
            this.splitContainer1.Panel1.Controls.Add(this.row_lotw_qsl_rcvd_V);
            this.splitContainer1.Panel1.Controls.Add(this.row_lotw_qsl_rcvd_E);
            this.splitContainer1.Panel1.Controls.Add(this.row_lotw_qsl_rcvd_Y);
            this.splitContainer1.Panel1.Controls.Add(this.row_lotw_qsl_rcvd_N);
            this.splitContainer1.Panel1.Controls.Add(this.label26);
            this.splitContainer1.Panel1.Controls.Add(this.row_eqsl_qsl_rcvd_not_rearranged);
            this.splitContainer1.Panel1.Controls.Add(this.row_eqsl_qsl_rcvd_K);
            this.splitContainer1.Panel1.Controls.Add(this.row_eqsl_qsl_rcvd_V);
            this.splitContainer1.Panel1.Controls.Add(this.row_eqsl_qsl_rcvd_E);
            this.splitContainer1.Panel1.Controls.Add(this.row_eqsl_qsl_rcvd_Y);
            this.splitContainer1.Panel1.Controls.Add(this.row_eqsl_qsl_rcvd_N);
            this.splitContainer1.Panel1.Controls.Add(this.label27);
            this.splitContainer1.Panel1.Controls.Add(this.label28);
            this.splitContainer1.Panel1.Controls.Add(this.label31);
            this.splitContainer1.Panel1.Controls.Add(this.label35);
            this.splitContainer1.Panel1.Controls.Add(this.label41);
            this.splitContainer1.Panel1.Controls.Add(this.label48);
            this.splitContainer1.Panel1.Controls.Add(this.label49);
            this.splitContainer1.Panel1.Controls.Add(this.label21);
            this.splitContainer1.Panel1.Controls.Add(this.label23);
            this.splitContainer1.Panel1.Controls.Add(this.label29);
            this.splitContainer1.Panel1.Controls.Add(this.label30);
            this.splitContainer1.Panel1.Controls.Add(this.label39);
            this.splitContainer1.Panel1.Controls.Add(this.row_not_rearranged);
            this.splitContainer1.Panel1.Controls.Add(this.row_arrl_dxcc);
            this.splitContainer1.Panel1.Controls.Add(this.row_verified);
            this.splitContainer1.Panel1.Controls.Add(this.row_excluded_qslrcvd);
            this.splitContainer1.Panel1.Controls.Add(this.row_yesqslrcvd);
            this.splitContainer1.Panel1.Controls.Add(this.row_noqslrcvd);
            this.splitContainer1.Panel1.Controls.Add(this.label3);
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dataGridContacts);
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label17
            // 
            this.label17.BackColor = System.Drawing.Color.Gold;
            this.label17.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label17, "label17");
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Name = "label17";
            // 
            // row_requested
            // 
            this.row_requested.BackColor = System.Drawing.Color.White;
            this.row_requested.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_requested, "row_requested");
            this.row_requested.ForeColor = System.Drawing.Color.Black;
            this.row_requested.Name = "row_requested";
            this.row_requested.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // label71
            // 
            this.label71.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label71, "label71");
            this.label71.Name = "label71";
            // 
            // label72
            // 
            this.label72.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label72, "label72");
            this.label72.Name = "label72";
            // 
            // row_lotw_not_rearranged
            // 
            this.row_lotw_not_rearranged.BackColor = System.Drawing.Color.White;
            this.row_lotw_not_rearranged.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_lotw_not_rearranged, "row_lotw_not_rearranged");
            this.row_lotw_not_rearranged.ForeColor = System.Drawing.Color.Black;
            this.row_lotw_not_rearranged.Name = "row_lotw_not_rearranged";
            this.row_lotw_not_rearranged.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_lotw_qsl_sent_K
            // 
            this.row_lotw_qsl_sent_K.BackColor = System.Drawing.Color.White;
            this.row_lotw_qsl_sent_K.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_lotw_qsl_sent_K, "row_lotw_qsl_sent_K");
            this.row_lotw_qsl_sent_K.ForeColor = System.Drawing.Color.Black;
            this.row_lotw_qsl_sent_K.Name = "row_lotw_qsl_sent_K";
            this.row_lotw_qsl_sent_K.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_lotw_qsl_sent_V
            // 
            this.row_lotw_qsl_sent_V.BackColor = System.Drawing.Color.White;
            this.row_lotw_qsl_sent_V.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_lotw_qsl_sent_V, "row_lotw_qsl_sent_V");
            this.row_lotw_qsl_sent_V.ForeColor = System.Drawing.Color.Black;
            this.row_lotw_qsl_sent_V.Name = "row_lotw_qsl_sent_V";
            this.row_lotw_qsl_sent_V.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_lotw_qsl_sent_E
            // 
            this.row_lotw_qsl_sent_E.BackColor = System.Drawing.Color.White;
            this.row_lotw_qsl_sent_E.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_lotw_qsl_sent_E, "row_lotw_qsl_sent_E");
            this.row_lotw_qsl_sent_E.ForeColor = System.Drawing.Color.Black;
            this.row_lotw_qsl_sent_E.Name = "row_lotw_qsl_sent_E";
            this.row_lotw_qsl_sent_E.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_lotw_qsl_sent_N
            // 
            this.row_lotw_qsl_sent_N.BackColor = System.Drawing.Color.White;
            this.row_lotw_qsl_sent_N.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_lotw_qsl_sent_N, "row_lotw_qsl_sent_N");
            this.row_lotw_qsl_sent_N.ForeColor = System.Drawing.Color.Black;
            this.row_lotw_qsl_sent_N.Name = "row_lotw_qsl_sent_N";
            this.row_lotw_qsl_sent_N.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_lotw_qsl_sent_Y
            // 
            this.row_lotw_qsl_sent_Y.BackColor = System.Drawing.Color.White;
            this.row_lotw_qsl_sent_Y.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_lotw_qsl_sent_Y, "row_lotw_qsl_sent_Y");
            this.row_lotw_qsl_sent_Y.ForeColor = System.Drawing.Color.Black;
            this.row_lotw_qsl_sent_Y.Name = "row_lotw_qsl_sent_Y";
            this.row_lotw_qsl_sent_Y.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_eqsl_not_rearranged
            // 
            this.row_eqsl_not_rearranged.BackColor = System.Drawing.Color.White;
            this.row_eqsl_not_rearranged.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_eqsl_not_rearranged, "row_eqsl_not_rearranged");
            this.row_eqsl_not_rearranged.ForeColor = System.Drawing.Color.Black;
            this.row_eqsl_not_rearranged.Name = "row_eqsl_not_rearranged";
            this.row_eqsl_not_rearranged.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_eqsl_qsl_sent_K
            // 
            this.row_eqsl_qsl_sent_K.BackColor = System.Drawing.Color.White;
            this.row_eqsl_qsl_sent_K.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_eqsl_qsl_sent_K, "row_eqsl_qsl_sent_K");
            this.row_eqsl_qsl_sent_K.ForeColor = System.Drawing.Color.Black;
            this.row_eqsl_qsl_sent_K.Name = "row_eqsl_qsl_sent_K";
            this.row_eqsl_qsl_sent_K.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_eqsl_qsl_sent_V
            // 
            this.row_eqsl_qsl_sent_V.BackColor = System.Drawing.Color.White;
            this.row_eqsl_qsl_sent_V.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_eqsl_qsl_sent_V, "row_eqsl_qsl_sent_V");
            this.row_eqsl_qsl_sent_V.ForeColor = System.Drawing.Color.Black;
            this.row_eqsl_qsl_sent_V.Name = "row_eqsl_qsl_sent_V";
            this.row_eqsl_qsl_sent_V.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_eqsl_qsl_sent_E
            // 
            this.row_eqsl_qsl_sent_E.BackColor = System.Drawing.Color.White;
            this.row_eqsl_qsl_sent_E.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_eqsl_qsl_sent_E, "row_eqsl_qsl_sent_E");
            this.row_eqsl_qsl_sent_E.ForeColor = System.Drawing.Color.Black;
            this.row_eqsl_qsl_sent_E.Name = "row_eqsl_qsl_sent_E";
            this.row_eqsl_qsl_sent_E.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_eqsl_qsl_sent_N
            // 
            this.row_eqsl_qsl_sent_N.BackColor = System.Drawing.Color.White;
            this.row_eqsl_qsl_sent_N.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_eqsl_qsl_sent_N, "row_eqsl_qsl_sent_N");
            this.row_eqsl_qsl_sent_N.ForeColor = System.Drawing.Color.Black;
            this.row_eqsl_qsl_sent_N.Name = "row_eqsl_qsl_sent_N";
            this.row_eqsl_qsl_sent_N.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_eqsl_qsl_sent_Y
            // 
            this.row_eqsl_qsl_sent_Y.BackColor = System.Drawing.Color.White;
            this.row_eqsl_qsl_sent_Y.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_eqsl_qsl_sent_Y, "row_eqsl_qsl_sent_Y");
            this.row_eqsl_qsl_sent_Y.ForeColor = System.Drawing.Color.Black;
            this.row_eqsl_qsl_sent_Y.Name = "row_eqsl_qsl_sent_Y";
            this.row_eqsl_qsl_sent_Y.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_qsl_sent_not_rearranged
            // 
            this.row_qsl_sent_not_rearranged.BackColor = System.Drawing.Color.White;
            this.row_qsl_sent_not_rearranged.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_qsl_sent_not_rearranged, "row_qsl_sent_not_rearranged");
            this.row_qsl_sent_not_rearranged.ForeColor = System.Drawing.Color.Black;
            this.row_qsl_sent_not_rearranged.Name = "row_qsl_sent_not_rearranged";
            this.row_qsl_sent_not_rearranged.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_qsl_sent_K
            // 
            this.row_qsl_sent_K.BackColor = System.Drawing.Color.White;
            this.row_qsl_sent_K.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_qsl_sent_K, "row_qsl_sent_K");
            this.row_qsl_sent_K.ForeColor = System.Drawing.Color.Black;
            this.row_qsl_sent_K.Name = "row_qsl_sent_K";
            this.row_qsl_sent_K.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_qsl_sent_V
            // 
            this.row_qsl_sent_V.BackColor = System.Drawing.Color.White;
            this.row_qsl_sent_V.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_qsl_sent_V, "row_qsl_sent_V");
            this.row_qsl_sent_V.ForeColor = System.Drawing.Color.Black;
            this.row_qsl_sent_V.Name = "row_qsl_sent_V";
            this.row_qsl_sent_V.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_qsl_sent_E
            // 
            this.row_qsl_sent_E.BackColor = System.Drawing.Color.White;
            this.row_qsl_sent_E.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_qsl_sent_E, "row_qsl_sent_E");
            this.row_qsl_sent_E.ForeColor = System.Drawing.Color.Black;
            this.row_qsl_sent_E.Name = "row_qsl_sent_E";
            this.row_qsl_sent_E.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_qsl_sent_N
            // 
            this.row_qsl_sent_N.BackColor = System.Drawing.Color.White;
            this.row_qsl_sent_N.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_qsl_sent_N, "row_qsl_sent_N");
            this.row_qsl_sent_N.ForeColor = System.Drawing.Color.Black;
            this.row_qsl_sent_N.Name = "row_qsl_sent_N";
            this.row_qsl_sent_N.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_qsl_sent_Y
            // 
            this.row_qsl_sent_Y.BackColor = System.Drawing.Color.White;
            this.row_qsl_sent_Y.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_qsl_sent_Y, "row_qsl_sent_Y");
            this.row_qsl_sent_Y.ForeColor = System.Drawing.Color.Black;
            this.row_qsl_sent_Y.Name = "row_qsl_sent_Y";
            this.row_qsl_sent_Y.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_lotw_qsl_rcvd_not_rearranged
            // 
            this.row_lotw_qsl_rcvd_not_rearranged.BackColor = System.Drawing.Color.White;
            this.row_lotw_qsl_rcvd_not_rearranged.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_lotw_qsl_rcvd_not_rearranged, "row_lotw_qsl_rcvd_not_rearranged");
            this.row_lotw_qsl_rcvd_not_rearranged.ForeColor = System.Drawing.Color.Black;
            this.row_lotw_qsl_rcvd_not_rearranged.Name = "row_lotw_qsl_rcvd_not_rearranged";
            this.row_lotw_qsl_rcvd_not_rearranged.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_lotw_qsl_rcvd_K
            // 
            this.row_lotw_qsl_rcvd_K.BackColor = System.Drawing.Color.White;
            this.row_lotw_qsl_rcvd_K.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_lotw_qsl_rcvd_K, "row_lotw_qsl_rcvd_K");
            this.row_lotw_qsl_rcvd_K.ForeColor = System.Drawing.Color.Black;
            this.row_lotw_qsl_rcvd_K.Name = "row_lotw_qsl_rcvd_K";
            this.row_lotw_qsl_rcvd_K.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_lotw_qsl_rcvd_V
            // 
            this.row_lotw_qsl_rcvd_V.BackColor = System.Drawing.Color.White;
            this.row_lotw_qsl_rcvd_V.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_lotw_qsl_rcvd_V, "row_lotw_qsl_rcvd_V");
            this.row_lotw_qsl_rcvd_V.ForeColor = System.Drawing.Color.Black;
            this.row_lotw_qsl_rcvd_V.Name = "row_lotw_qsl_rcvd_V";
            this.row_lotw_qsl_rcvd_V.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_lotw_qsl_rcvd_E
            // 
            this.row_lotw_qsl_rcvd_E.BackColor = System.Drawing.Color.White;
            this.row_lotw_qsl_rcvd_E.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_lotw_qsl_rcvd_E, "row_lotw_qsl_rcvd_E");
            this.row_lotw_qsl_rcvd_E.ForeColor = System.Drawing.Color.Black;
            this.row_lotw_qsl_rcvd_E.Name = "row_lotw_qsl_rcvd_E";
            this.row_lotw_qsl_rcvd_E.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_lotw_qsl_rcvd_Y
            // 
            this.row_lotw_qsl_rcvd_Y.BackColor = System.Drawing.Color.White;
            this.row_lotw_qsl_rcvd_Y.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_lotw_qsl_rcvd_Y, "row_lotw_qsl_rcvd_Y");
            this.row_lotw_qsl_rcvd_Y.ForeColor = System.Drawing.Color.Black;
            this.row_lotw_qsl_rcvd_Y.Name = "row_lotw_qsl_rcvd_Y";
            this.row_lotw_qsl_rcvd_Y.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_lotw_qsl_rcvd_N
            // 
            this.row_lotw_qsl_rcvd_N.BackColor = System.Drawing.Color.White;
            this.row_lotw_qsl_rcvd_N.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_lotw_qsl_rcvd_N, "row_lotw_qsl_rcvd_N");
            this.row_lotw_qsl_rcvd_N.ForeColor = System.Drawing.Color.Black;
            this.row_lotw_qsl_rcvd_N.Name = "row_lotw_qsl_rcvd_N";
            this.row_lotw_qsl_rcvd_N.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // label26
            // 
            this.label26.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            // 
            // row_eqsl_qsl_rcvd_not_rearranged
            // 
            this.row_eqsl_qsl_rcvd_not_rearranged.BackColor = System.Drawing.Color.White;
            this.row_eqsl_qsl_rcvd_not_rearranged.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_eqsl_qsl_rcvd_not_rearranged, "row_eqsl_qsl_rcvd_not_rearranged");
            this.row_eqsl_qsl_rcvd_not_rearranged.ForeColor = System.Drawing.Color.Black;
            this.row_eqsl_qsl_rcvd_not_rearranged.Name = "row_eqsl_qsl_rcvd_not_rearranged";
            this.row_eqsl_qsl_rcvd_not_rearranged.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_eqsl_qsl_rcvd_K
            // 
            this.row_eqsl_qsl_rcvd_K.BackColor = System.Drawing.Color.White;
            this.row_eqsl_qsl_rcvd_K.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_eqsl_qsl_rcvd_K, "row_eqsl_qsl_rcvd_K");
            this.row_eqsl_qsl_rcvd_K.ForeColor = System.Drawing.Color.Black;
            this.row_eqsl_qsl_rcvd_K.Name = "row_eqsl_qsl_rcvd_K";
            this.row_eqsl_qsl_rcvd_K.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_eqsl_qsl_rcvd_V
            // 
            this.row_eqsl_qsl_rcvd_V.BackColor = System.Drawing.Color.White;
            this.row_eqsl_qsl_rcvd_V.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_eqsl_qsl_rcvd_V, "row_eqsl_qsl_rcvd_V");
            this.row_eqsl_qsl_rcvd_V.ForeColor = System.Drawing.Color.Black;
            this.row_eqsl_qsl_rcvd_V.Name = "row_eqsl_qsl_rcvd_V";
            this.row_eqsl_qsl_rcvd_V.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_eqsl_qsl_rcvd_E
            // 
            this.row_eqsl_qsl_rcvd_E.BackColor = System.Drawing.Color.White;
            this.row_eqsl_qsl_rcvd_E.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_eqsl_qsl_rcvd_E, "row_eqsl_qsl_rcvd_E");
            this.row_eqsl_qsl_rcvd_E.ForeColor = System.Drawing.Color.Black;
            this.row_eqsl_qsl_rcvd_E.Name = "row_eqsl_qsl_rcvd_E";
            this.row_eqsl_qsl_rcvd_E.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_eqsl_qsl_rcvd_Y
            // 
            this.row_eqsl_qsl_rcvd_Y.BackColor = System.Drawing.Color.White;
            this.row_eqsl_qsl_rcvd_Y.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_eqsl_qsl_rcvd_Y, "row_eqsl_qsl_rcvd_Y");
            this.row_eqsl_qsl_rcvd_Y.ForeColor = System.Drawing.Color.Black;
            this.row_eqsl_qsl_rcvd_Y.Name = "row_eqsl_qsl_rcvd_Y";
            this.row_eqsl_qsl_rcvd_Y.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_eqsl_qsl_rcvd_N
            // 
            this.row_eqsl_qsl_rcvd_N.BackColor = System.Drawing.Color.White;
            this.row_eqsl_qsl_rcvd_N.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_eqsl_qsl_rcvd_N, "row_eqsl_qsl_rcvd_N");
            this.row_eqsl_qsl_rcvd_N.ForeColor = System.Drawing.Color.Black;
            this.row_eqsl_qsl_rcvd_N.Name = "row_eqsl_qsl_rcvd_N";
            this.row_eqsl_qsl_rcvd_N.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // label27
            // 
            this.label27.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label27, "label27");
            this.label27.Name = "label27";
            // 
            // label28
            // 
            this.label28.BackColor = System.Drawing.Color.White;
            this.label28.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label28, "label28");
            this.label28.ForeColor = System.Drawing.Color.Black;
            this.label28.Name = "label28";
            // 
            // label31
            // 
            this.label31.BackColor = System.Drawing.Color.DarkGray;
            this.label31.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label31, "label31");
            this.label31.ForeColor = System.Drawing.Color.White;
            this.label31.Name = "label31";
            // 
            // label35
            // 
            this.label35.BackColor = System.Drawing.Color.LightGreen;
            this.label35.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label35, "label35");
            this.label35.ForeColor = System.Drawing.Color.Black;
            this.label35.Name = "label35";
            // 
            // label41
            // 
            this.label41.BackColor = System.Drawing.Color.Red;
            this.label41.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label41, "label41");
            this.label41.ForeColor = System.Drawing.Color.White;
            this.label41.Name = "label41";
            // 
            // label48
            // 
            this.label48.BackColor = System.Drawing.Color.Green;
            this.label48.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label48, "label48");
            this.label48.ForeColor = System.Drawing.Color.White;
            this.label48.Name = "label48";
            // 
            // label49
            // 
            this.label49.BackColor = System.Drawing.Color.LightBlue;
            this.label49.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label49, "label49");
            this.label49.ForeColor = System.Drawing.Color.Black;
            this.label49.Name = "label49";
            // 
            // label21
            // 
            this.label21.BackColor = System.Drawing.Color.White;
            this.label21.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label21, "label21");
            this.label21.ForeColor = System.Drawing.Color.Black;
            this.label21.Name = "label21";
            // 
            // label23
            // 
            this.label23.BackColor = System.Drawing.Color.DarkGray;
            this.label23.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label23, "label23");
            this.label23.ForeColor = System.Drawing.Color.White;
            this.label23.Name = "label23";
            // 
            // label29
            // 
            this.label29.BackColor = System.Drawing.Color.LightGreen;
            this.label29.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label29, "label29");
            this.label29.ForeColor = System.Drawing.Color.Black;
            this.label29.Name = "label29";
            // 
            // label30
            // 
            this.label30.BackColor = System.Drawing.Color.Red;
            this.label30.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label30, "label30");
            this.label30.ForeColor = System.Drawing.Color.White;
            this.label30.Name = "label30";
            // 
            // label39
            // 
            this.label39.BackColor = System.Drawing.Color.Gold;
            this.label39.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label39, "label39");
            this.label39.ForeColor = System.Drawing.Color.Black;
            this.label39.Name = "label39";
            // 
            // row_not_rearranged
            // 
            this.row_not_rearranged.BackColor = System.Drawing.Color.White;
            this.row_not_rearranged.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_not_rearranged, "row_not_rearranged");
            this.row_not_rearranged.ForeColor = System.Drawing.Color.Black;
            this.row_not_rearranged.Name = "row_not_rearranged";
            this.row_not_rearranged.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_arrl_dxcc
            // 
            this.row_arrl_dxcc.BackColor = System.Drawing.Color.White;
            this.row_arrl_dxcc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_arrl_dxcc, "row_arrl_dxcc");
            this.row_arrl_dxcc.ForeColor = System.Drawing.Color.Black;
            this.row_arrl_dxcc.Name = "row_arrl_dxcc";
            this.row_arrl_dxcc.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_verified
            // 
            this.row_verified.BackColor = System.Drawing.Color.White;
            this.row_verified.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_verified, "row_verified");
            this.row_verified.ForeColor = System.Drawing.Color.Black;
            this.row_verified.Name = "row_verified";
            this.row_verified.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_excluded_qslrcvd
            // 
            this.row_excluded_qslrcvd.BackColor = System.Drawing.Color.White;
            this.row_excluded_qslrcvd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_excluded_qslrcvd, "row_excluded_qslrcvd");
            this.row_excluded_qslrcvd.ForeColor = System.Drawing.Color.Black;
            this.row_excluded_qslrcvd.Name = "row_excluded_qslrcvd";
            this.row_excluded_qslrcvd.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_yesqslrcvd
            // 
            this.row_yesqslrcvd.BackColor = System.Drawing.Color.White;
            this.row_yesqslrcvd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_yesqslrcvd, "row_yesqslrcvd");
            this.row_yesqslrcvd.ForeColor = System.Drawing.Color.Black;
            this.row_yesqslrcvd.Name = "row_yesqslrcvd";
            this.row_yesqslrcvd.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // row_noqslrcvd
            // 
            this.row_noqslrcvd.BackColor = System.Drawing.Color.White;
            this.row_noqslrcvd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.row_noqslrcvd, "row_noqslrcvd");
            this.row_noqslrcvd.ForeColor = System.Drawing.Color.Black;
            this.row_noqslrcvd.Name = "row_noqslrcvd";
            this.row_noqslrcvd.Click += new System.EventHandler(this.lblStats_Click);
            // 
            // label3
            // 
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Green;
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Name = "label2";
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // dataGridContacts
            // 
            this.dataGridContacts.AllowUserToDeleteRows = false;
            this.dataGridContacts.AutonomousSearch = true;
            this.dataGridContacts.CheckboxName = "";
            this.dataGridContacts.ConfigType = GalvoTra.BE.ConfigurationType.Statistics;
            resources.ApplyResources(this.dataGridContacts, "dataGridContacts");
            this.dataGridContacts.GridName = "";
            this.dataGridContacts.MaxItems = 5000;
            this.dataGridContacts.MultiSelect = false;
            this.dataGridContacts.Name = "dataGridContacts";
            this.dataGridContacts.ReadOnlyGrid = true;
            this.dataGridContacts.ShowCheckbox = false;
            this.dataGridContacts.ShowClublog = false;
            this.dataGridContacts.ShowDetachButton = false;
            this.dataGridContacts.ShowEdit = false;
            this.dataGridContacts.ShowHamQth = false;
            this.dataGridContacts.ShowHrdLog = false;
            this.dataGridContacts.ShowQrzCom = false;
            this.dataGridContacts.VisualizationMethod = DataGridViewCustom.DataGridVisualizationMethod.UseQueryParameters;
            // 
            // FormShowContacts
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FormShowContacts";
            this.Shown += new System.EventHandler(this.FormContacts_Shown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Private Fields
        private System.ComponentModel.IContainer components = null;
        private DataGridViewCustom.Log4OMDataGrid dataGridContacts;
        private QueryParameters lastQueryParameters = new QueryParameters();
        private Statistic statistic = new Statistic();
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label row_requested;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label71;
        private System.Windows.Forms.Label label72;
        private System.Windows.Forms.Label row_lotw_not_rearranged;
        private System.Windows.Forms.Label row_lotw_qsl_sent_K;
        private System.Windows.Forms.Label row_lotw_qsl_sent_V;
        private System.Windows.Forms.Label row_lotw_qsl_sent_E;
        private System.Windows.Forms.Label row_lotw_qsl_sent_N;
        private System.Windows.Forms.Label row_lotw_qsl_sent_Y;
        private System.Windows.Forms.Label row_eqsl_not_rearranged;
        private System.Windows.Forms.Label row_eqsl_qsl_sent_K;
        private System.Windows.Forms.Label row_eqsl_qsl_sent_V;
        private System.Windows.Forms.Label row_eqsl_qsl_sent_E;
        private System.Windows.Forms.Label row_eqsl_qsl_sent_N;
        private System.Windows.Forms.Label row_eqsl_qsl_sent_Y;
        private System.Windows.Forms.Label row_qsl_sent_not_rearranged;
        private System.Windows.Forms.Label row_qsl_sent_K;
        private System.Windows.Forms.Label row_qsl_sent_V;
        private System.Windows.Forms.Label row_qsl_sent_E;
        private System.Windows.Forms.Label row_qsl_sent_N;
        private System.Windows.Forms.Label row_qsl_sent_Y;
        private System.Windows.Forms.Label row_lotw_qsl_rcvd_not_rearranged;
        private System.Windows.Forms.Label row_lotw_qsl_rcvd_K;
        private System.Windows.Forms.Label row_lotw_qsl_rcvd_V;
        private System.Windows.Forms.Label row_lotw_qsl_rcvd_E;
        private System.Windows.Forms.Label row_lotw_qsl_rcvd_Y;
        private System.Windows.Forms.Label row_lotw_qsl_rcvd_N;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label row_eqsl_qsl_rcvd_not_rearranged;
        private System.Windows.Forms.Label row_eqsl_qsl_rcvd_K;
        private System.Windows.Forms.Label row_eqsl_qsl_rcvd_V;
        private System.Windows.Forms.Label row_eqsl_qsl_rcvd_E;
        private System.Windows.Forms.Label row_eqsl_qsl_rcvd_Y;
        private System.Windows.Forms.Label row_eqsl_qsl_rcvd_N;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.Label row_not_rearranged;
        private System.Windows.Forms.Label row_arrl_dxcc;
        private System.Windows.Forms.Label row_verified;
        private System.Windows.Forms.Label row_excluded_qslrcvd;
        private System.Windows.Forms.Label row_yesqslrcvd;
        private System.Windows.Forms.Label row_noqslrcvd;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        #endregion
    }
}
