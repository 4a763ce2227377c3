namespace DataGridViewCustom
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;
    using GalvoTra.BE;
    using GalvoTra.BL;
    using GalvoTra.Common;

    public class DefineSearchParameters : FormBase
    {
        private ViewConfiguration viewConfiguration;
        private ComboBox TheColumn;
        private System.ComponentModel.IContainer components;
        private DateTimePicker BeginDate;
        private DateTimePicker EndDate;
        private NumericUpDown TheValueNumber;
        private CheckBox YesNoValue;
        private TextBox TheValueText;
        private ComboBox UserOperators;
        private ListBox TheList;
        private Button btnCancel;
        private Button btnSaveSearch;
        private Button btnDeleteSearch;
        private Button btnOK;
        private Button btnPhone;
        private GroupBox WellKnown;
        private Button btnSAP;
        private Button btnOldDPR;
        private Button btnArrlSubmitted;
        private ComboBox cmbListOfSearches;
        private TextBox txtSearchName;
        private Label label1;
        private Label label2;
        private Button btnChartDeleteBlock;
        private Button btnSavedSearches;
        private Button btnDelete;
        private Panel panel1;
        private Button btnAwardSent;
        private Button btnAwardGranted;
        private Button btnGrantReceived;
        private Label labelAwardList;
        private ComboBox cmbAwards;
        private TextBox txtSearchCode;
        private RadioButton rdSearchByStructure;
        private RadioButton rdSearchByCode;

        private QueryParameters _Parameters = new QueryParameters();
        private QueryParametersSet _AllParameters = new QueryParametersSet();

        public DefineSearchParameters(QueryParameters inputParameters)
        {
            InitializeComponent();

            _Parameters = inputParameters;

            FillTheList();
        }

        public QueryParameters Parameters => _Parameters;

        private void DefineSearchParameters_Load(object sender, System.EventArgs e)
        {
            try
            {
                GalvoTra.Storage.Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);

                var viewConfigurations = new ViewConfigurations().Init();

                foreach (Award theAward in GalvoTra.Storage.Storage.AwardsList)
                {
                    if (theAward.AutonomousAward)
                    {
                        cmbAwards.Items.Add(new ObjectForListBox(theAward.AwardName, theAward.AwardCode));
                    }

                    if (cmbAwards.Items.Count>0)
                    {
                        cmbAwards.SelectedIndex = 0;
                    }
                }

                LoadSearchSet();

                BeginDate.Value = DateTime.UtcNow;
                EndDate.Value = DateTime.UtcNow;
                UserOperators.SelectedIndex = 0;
                TheColumn.Items.Clear();

                viewConfigurations.Sort();

                foreach (ViewConfiguration viewConfiguration in viewConfigurations)
                {
                    TheColumn.Items.Add(viewConfiguration);
                }
            }
            catch
            {
            }
        }

        private void LoadSearchSet()
        {
            try
            {
                var fileHandler = new FileManagement();

                _AllParameters = fileHandler.LoadQueryParametersSet();

                cmbListOfSearches.Items.Clear();

                foreach (QueryParameters query in _AllParameters)
                {
                    var searchObject = new ObjectForListBox();
                    searchObject.TheItem = query.Clone();
                    searchObject.Description = query.SearchSetName;
                    cmbListOfSearches.Items.Add(searchObject);
                }

                if (cmbListOfSearches.Items.Count > 0)
                {
                    try
                    {
                        cmbListOfSearches.SelectedIndex = cmbListOfSearches.FindStringExact(_Parameters.SearchSetName);

                        if (cmbListOfSearches.SelectedIndex == -1)
                        {
                            cmbListOfSearches.SelectedIndex = 0;
                        }
                        else
                        {
                            txtSearchName.Text = _Parameters.SearchSetName;
                        }
                    }
                    catch
                    {
                        cmbListOfSearches.SelectedIndex = 0;
                    }
                }
            }
            catch
            {
            }
        }

        private void TheColumn_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (TheColumn.SelectedItem != null)
                {
                    viewConfiguration = (ViewConfiguration)((ViewConfiguration)TheColumn.SelectedItem).Clone();

                    switch (viewConfiguration.ConfigType)
                    {
                        case ItemType.Boolean:
                            {
                                YesNoValue.Visible = true;
                                BeginDate.Visible = false;
                                TheValueNumber.Visible = false;
                                TheValueText.Visible = false;
                                EndDate.Visible = false;
                                break;
                            }

                        case ItemType.Date:
                            {
                                YesNoValue.Visible = false;
                                BeginDate.Visible = true;
                                TheValueNumber.Visible = false;
                                TheValueText.Visible = false;
                                EndDate.Visible = false;
                                break;
                            }

                        case ItemType.Integer:
                        case ItemType.Decimal:
                            {
                                YesNoValue.Visible = false;
                                BeginDate.Visible = false;
                                TheValueNumber.Visible = true;
                                TheValueText.Visible = false;
                                EndDate.Visible = false;
                                break;
                            }

                        case ItemType.String:
                            {
                                YesNoValue.Visible = false;
                                BeginDate.Visible = false;
                                TheValueNumber.Visible = false;
                                TheValueText.Visible = true;
                                EndDate.Visible = false;
                                break;
                            }

                        case ItemType.Time:
                            {
                                YesNoValue.Visible = false;
                                BeginDate.Visible = false;
                                TheValueNumber.Visible = false;
                                TheValueText.Visible = false;
                                EndDate.Visible = true;
                                break;
                            }
                    }                                    
                }
                else
                {
                    viewConfiguration = null;
                }
            }
            catch
            {
            }
        }

        private void FillTheList()
        {
            TheList.Items.Clear();

            foreach (QueryParameter parameter in _Parameters)
            {
                if (!string.IsNullOrEmpty(parameter.ToString()))
                {
                    var item = new ObjectForListBox();
                    item.TheItem = parameter;
                    item.Description = parameter.ToString();
                    TheList.Items.Add(item);
                }
                else
                {
                    var item = new ObjectForListBox();
                    item.TheItem = parameter;
                    item.Description = parameter.Query;
                    TheList.Items.Add(item);
                }
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                var parameter = new QueryParameter();

                if (rdSearchByStructure.Checked)
                {
                    switch (viewConfiguration.ConfigType)
                    {
                        case ItemType.Boolean:
                            {
                                parameter.ParamName = viewConfiguration.ColumnId;
                                parameter.TableColumn = viewConfiguration.ColumnId;
                                parameter.ParamOperator = UserOperators.Text.Split(' ')[0];
                                parameter.ParamValue = YesNoValue.Checked ? "1" : "0";
                                _Parameters.Add(parameter);
                                break;
                            }

                        case ItemType.Date:
                            {
                                parameter.ParamName = viewConfiguration.ColumnId;
                                parameter.TableColumn = viewConfiguration.ColumnId;
                                parameter.ParamOperator = UserOperators.Text.Split(' ')[0];
                                parameter.ParamValue = BeginDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
                                _Parameters.Add(parameter);
                                break;
                            }

                        case ItemType.Integer:
                            {
                                parameter.ParamName = viewConfiguration.ColumnId;
                                parameter.TableColumn = viewConfiguration.ColumnId;
                                parameter.ParamOperator = UserOperators.Text.Split(' ')[0];
                                parameter.ParamValue = TheValueNumber.Value.ToString("0.###", CultureInfo.InvariantCulture);
                                _Parameters.Add(parameter);
                                break;
                            }

                        case ItemType.Decimal:
                            {
                                parameter.ParamName = viewConfiguration.ColumnId;
                                parameter.TableColumn = viewConfiguration.ColumnId;
                                parameter.ParamOperator = UserOperators.Text.Split(' ')[0];
                                parameter.ParamValue = TheValueNumber.Value.ToString();
                                _Parameters.Add(parameter);
                                break;
                            }

                        case ItemType.String:
                            {
                                parameter.ParamName = viewConfiguration.ColumnId;
                                parameter.TableColumn = viewConfiguration.ColumnId;
                                parameter.ParamOperator = UserOperators.Text.Split(' ')[0];
                                parameter.ParamValue = TheValueText.Text.Trim();
                                _Parameters.Add(parameter);
                                break;
                            }

                        case ItemType.Time:
                            {
                                parameter.ParamName = viewConfiguration.ColumnId;
                                parameter.TableColumn = viewConfiguration.ColumnId;
                                parameter.ParamOperator = UserOperators.Text.Split(' ')[0];
                                parameter.ParamValue = EndDate.Value.ToString("s");
                                _Parameters.Add(parameter);
                                break;
                            }

                        default:
                            return;
                    }
                }
                else
                {
                    parameter.Query = txtSearchCode.Text.Trim();
                    _Parameters.Add(parameter);
                }

                FillTheList();
            }
            catch
            {
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click_1(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            _Parameters.Clear();
            FillTheList();
        }

        private void btnDeleteItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (TheList.SelectedItem != null)
                {
                    _Parameters.Remove((QueryParameter)((ObjectForListBox)TheList.SelectedItem).TheItem);
                }

                FillTheList();
            }
            catch
            {
            }
        }

        private void btnPhone_Click(object sender, EventArgs e)
        {
            _Parameters.AddPhoneSearch();
            FillTheList();
        }

        private void btnCW_Click(object sender, EventArgs e)
        {
            _Parameters.AddCWSearch();
            FillTheList();
        }

        private void btnDigital_Click(object sender, EventArgs e)
        {
            _Parameters.AddDigitalSearch(GalvoTra.Storage.Storage.TheModeList);
            FillTheList();
        }

        private void btnPicturesTaken_Click(object sender, EventArgs e)
        {
            _Parameters.ArrlSubmitted();
            FillTheList();
        }

        private void btnAwardSent_Click(object sender, EventArgs e)
        {
            try
            {
                _Parameters.AwardSubmitted(((ObjectForListBox)cmbAwards.SelectedItem).TheItem.ToString());
                FillTheList();
            }
            catch
            {
            }
        }

        private void btnGrantReceived_Click(object sender, EventArgs e)
        {
            try
            {
                _Parameters.AwardGranted(((ObjectForListBox)cmbAwards.SelectedItem).TheItem.ToString());
                FillTheList();
            }
            catch
            {
            }
        }

        private void btnSaveSearch_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtSearchName.Text))
                {
                    txtSearchName.Focus();
                    return;
                }

                bool overwrite = false;
                _Parameters.SearchSetName = txtSearchName.Text.Trim();

                for (int i = 0; i< _AllParameters.Count; i++)
                {
                    if (_AllParameters[i].SearchSetName == txtSearchName.Text.Trim())
                    {
                        _AllParameters[i] = _Parameters.Clone();
                        overwrite = true;
                        break;
                    }
                }

                if (!overwrite)
                {
                    _Parameters.SearchSetName = txtSearchName.Text.Trim();
                    _AllParameters.Add(_Parameters.Clone());
                }

                var fileHandler = new FileManagement();

                fileHandler.SaveQueryParametersSet(_AllParameters);

                LoadSearchSet();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void btnLoadSearch_Click(object sender, EventArgs e)
        {
            try
            {
                if ((cmbListOfSearches.SelectedItem != null) && (cmbListOfSearches.SelectedItem.GetType() == typeof(ObjectForListBox)))
                {
                    _Parameters = (QueryParameters)((ObjectForListBox)cmbListOfSearches.SelectedItem).TheItem;

                    txtSearchName.Text = _Parameters.SearchSetName;

                    try
                    {
                        cmbListOfSearches.SelectedIndex = cmbListOfSearches.FindStringExact(_Parameters.SearchSetName);
                    }
                    catch
                    {
                    }

                    FillTheList();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                System.Windows.Forms.MessageBox.Show("Save the search using ALT-S == Hotkey", "Could not Load List", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        private void btnDeleteSearch_Click(object sender, EventArgs e)
        {
            try
            {
                if (cmbListOfSearches.SelectedItem == null)
                {
                    return;
                }

                for (int i = _AllParameters.Count - 1; i>= 0; i--)
                {
                    if (_AllParameters[i].SearchSetName == cmbListOfSearches.Text)
                    {
                        _AllParameters.Remove(_AllParameters[i]);
                        break;
                    }
                }

                var fileHandler = new FileManagement();

                fileHandler.SaveQueryParametersSet(_AllParameters);
                LoadSearchSet();
            }
            catch (Exception er)
            {
                LogWriter.Write(er);
            }
        }

        private void DefineSearchParameters_Shown(object sender, EventArgs e)
        {
            Fix(this);
        }

        private void DefineSearchParameters_FormClosing(object sender, FormClosingEventArgs e)
        {
            GalvoTra.Storage.Storage.TheUserConfiguration.FormPositions.AddLocation(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefineSearchParameters));
            TheColumn = new ComboBox();
            BeginDate = new DateTimePicker();
            EndDate = new DateTimePicker();
            TheValueNumber = new NumericUpDown();
            YesNoValue = new CheckBox();
            TheValueText = new TextBox();
            UserOperators = new ComboBox();
            TheList = new ListBox();
            WellKnown = new GroupBox();
            btnAwardGranted = new Button();
            btnAwardSent = new Button();
            labelAwardList = new Label();
            cmbAwards = new ComboBox();
            btnSAP = new Button();
            btnOldDPR = new Button();
            btnArrlSubmitted = new Button();
            btnPhone = new Button();
            btnGrantReceived = new Button();
            btnCancel = new Button();
            btnDelete = new Button();
            btnOK = new Button();
            btnChartDeleteBlock = new Button();
            cmbListOfSearches = new ComboBox();
            txtSearchName = new TextBox();
            label1 = new Label();
            label2 = new Label();
            btnSaveSearch = new Button();
            btnDeleteSearch = new Button();
            btnSavedSearches = new Button();
            panel1 = new Panel();
            txtSearchCode = new TextBox();
            rdSearchByStructure = new RadioButton();
            rdSearchByCode = new RadioButton();
            ((System.ComponentModel.ISupportInitialize)TheValueNumber).BeginInit();
            WellKnown.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // TheColumn
            // 
            resources.ApplyResources(TheColumn, "TheColumn");
            TheColumn.DropDownStyle = ComboBoxStyle.DropDownList;
            TheColumn.FormattingEnabled = true;
            TheColumn.Name = "TheColumn";
            TheColumn.SelectedIndexChanged += TheColumn_SelectedIndexChanged;
            // 
            // BeginDate
            // 
            resources.ApplyResources(BeginDate, "BeginDate");
            BeginDate.Format = DateTimePickerFormat.Short;
            BeginDate.Name = "BeginDate";
            // 
            // EndDate
            // 
            resources.ApplyResources(EndDate, "EndDate");
            EndDate.Format = DateTimePickerFormat.Custom;
            EndDate.Name = "EndDate";
            EndDate.ShowUpDown = true;
            // 
            // TheValueNumber
            // 
            resources.ApplyResources(TheValueNumber, "TheValueNumber");
            TheValueNumber.DecimalPlaces = 3;
            TheValueNumber.Maximum = new decimal(new int[] { -727379969, 232, 0, 0 });
            TheValueNumber.Name = "TheValueNumber";
            // 
            // YesNoValue
            // 
            resources.ApplyResources(YesNoValue, "YesNoValue");
            YesNoValue.Name = "YesNoValue";
            YesNoValue.UseVisualStyleBackColor = true;
            // 
            // TheValueText
            // 
            resources.ApplyResources(TheValueText, "TheValueText");
            TheValueText.Name = "TheValueText";
            // 
            // UserOperators
            // 
            resources.ApplyResources(UserOperators, "UserOperators");
            UserOperators.AutoCompleteCustomSource.AddRange(new string[] { resources.GetString("UserOperators.AutoCompleteCustomSource"), resources.GetString("UserOperators.AutoCompleteCustomSource1"), resources.GetString("UserOperators.AutoCompleteCustomSource2"), resources.GetString("UserOperators.AutoCompleteCustomSource3"), resources.GetString("UserOperators.AutoCompleteCustomSource4"), resources.GetString("UserOperators.AutoCompleteCustomSource5"), resources.GetString("UserOperators.AutoCompleteCustomSource6") });
            UserOperators.DropDownStyle = ComboBoxStyle.DropDownList;
            UserOperators.FormattingEnabled = true;
            UserOperators.Items.AddRange(new object[] { resources.GetString("UserOperators.Items"), resources.GetString("UserOperators.Items1"), resources.GetString("UserOperators.Items2"), resources.GetString("UserOperators.Items3"), resources.GetString("UserOperators.Items4"), resources.GetString("UserOperators.Items5"), resources.GetString("UserOperators.Items6") });
            UserOperators.Name = "UserOperators";
            // 
            // TheList
            // 
            resources.ApplyResources(TheList, "TheList");
            TheList.FormattingEnabled = true;
            TheList.Name = "TheList";
            // 
            // WellKnown
            // 
            resources.ApplyResources(WellKnown, "WellKnown");
            WellKnown.BackColor = System.Drawing.Color.Moccasin;
            WellKnown.Controls.Add(btnAwardGranted);
            WellKnown.Controls.Add(btnAwardSent);
            WellKnown.Controls.Add(labelAwardList);
            WellKnown.Controls.Add(cmbAwards);
            WellKnown.Controls.Add(btnSAP);
            WellKnown.Controls.Add(btnOldDPR);
            WellKnown.Controls.Add(btnArrlSubmitted);
            WellKnown.Controls.Add(btnPhone);
            WellKnown.Name = "WellKnown";
            WellKnown.TabStop = false;
            // 
            // btnAwardGranted
            // 
            resources.ApplyResources(btnAwardGranted, "btnAwardGranted");
            btnAwardGranted.Name = "btnAwardGranted";
            btnAwardGranted.UseVisualStyleBackColor = true;
            btnAwardGranted.Click += btnGrantReceived_Click;
            // 
            // btnAwardSent
            // 
            resources.ApplyResources(btnAwardSent, "btnAwardSent");
            btnAwardSent.Name = "btnAwardSent";
            btnAwardSent.UseVisualStyleBackColor = true;
            btnAwardSent.Click += btnAwardSent_Click;
            // 
            // labelAwardList
            // 
            resources.ApplyResources(labelAwardList, "labelAwardList");
            labelAwardList.Name = "labelAwardList";
            // 
            // cmbAwards
            // 
            resources.ApplyResources(cmbAwards, "cmbAwards");
            cmbAwards.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAwards.FormattingEnabled = true;
            cmbAwards.Name = "cmbAwards";
            // 
            // btnSAP
            // 
            resources.ApplyResources(btnSAP, "btnSAP");
            btnSAP.Name = "btnSAP";
            btnSAP.UseVisualStyleBackColor = true;
            btnSAP.Click += btnPicturesTaken_Click;
            // 
            // btnOldDPR
            // 
            resources.ApplyResources(btnOldDPR, "btnOldDPR");
            btnOldDPR.Name = "btnOldDPR";
            btnOldDPR.UseVisualStyleBackColor = true;
            btnOldDPR.Click += btnDigital_Click;
            // 
            // btnArrlSubmitted
            // 
            resources.ApplyResources(btnArrlSubmitted, "btnArrlSubmitted");
            btnArrlSubmitted.Name = "btnArrlSubmitted";
            btnArrlSubmitted.UseVisualStyleBackColor = true;
            btnArrlSubmitted.Click += btnCW_Click;
            // 
            // btnPhone
            // 
            resources.ApplyResources(btnPhone, "btnPhone");
            btnPhone.Name = "btnPhone";
            btnPhone.UseVisualStyleBackColor = true;
            btnPhone.Click += btnPhone_Click;
            // 
            // btnGrantReceived
            // 
            resources.ApplyResources(btnGrantReceived, "btnGrantReceived");
            btnGrantReceived.BackgroundImage = ImageResources.GetBitmap07();
            btnGrantReceived.Name = "btnGrantReceived";
            btnGrantReceived.TabStop = false;
            btnGrantReceived.UseVisualStyleBackColor = true;
            btnGrantReceived.Click += btnClear_Click;
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.BackgroundImage = ImageResources.GetCancelBitmap();
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.TabStop = false;
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // btnDelete
            // 
            resources.ApplyResources(btnDelete, "btnDelete");
            btnDelete.BackgroundImage = ImageResources.GetBitmap16();
            btnDelete.Name = "btnDelete";
            btnDelete.TabStop = false;
            btnDelete.UseVisualStyleBackColor = true;
            btnDelete.Click += btnDeleteItem_Click;
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.BackgroundImage = ImageResources.GetBitmap05();
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Name = "btnOK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click_1;
            // 
            // btnChartDeleteBlock
            // 
            resources.ApplyResources(btnChartDeleteBlock, "btnChartDeleteBlock");
            btnChartDeleteBlock.BackgroundImage = ImageResources.GetBitmap15();
            btnChartDeleteBlock.Name = "btnChartDeleteBlock";
            btnChartDeleteBlock.UseVisualStyleBackColor = true;
            btnChartDeleteBlock.Click += btnOK_Click;
            // 
            // cmbListOfSearches
            // 
            resources.ApplyResources(cmbListOfSearches, "cmbListOfSearches");
            cmbListOfSearches.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbListOfSearches.FormattingEnabled = true;
            cmbListOfSearches.Name = "cmbListOfSearches";
            // 
            // txtSearchName
            // 
            resources.ApplyResources(txtSearchName, "txtSearchName");
            txtSearchName.Name = "txtSearchName";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // btnSaveSearch
            // 
            resources.ApplyResources(btnSaveSearch, "btnSaveSearch");
            btnSaveSearch.BackgroundImage = ImageResources.GetSaveBitmap();
            btnSaveSearch.Name = "btnSaveSearch";
            btnSaveSearch.TabStop = false;
            btnSaveSearch.UseVisualStyleBackColor = true;
            btnSaveSearch.Click += btnSaveSearch_Click;
            // 
            // btnDeleteSearch
            // 
            resources.ApplyResources(btnDeleteSearch, "btnDeleteSearch");
            btnDeleteSearch.BackgroundImage = ImageResources.GetBitmap12();
            btnDeleteSearch.Name = "btnDeleteSearch";
            btnDeleteSearch.TabStop = false;
            btnDeleteSearch.UseVisualStyleBackColor = true;
            btnDeleteSearch.Click += btnDeleteSearch_Click;
            // 
            // btnSavedSearches
            // 
            resources.ApplyResources(btnSavedSearches, "btnSavedSearches");
            btnSavedSearches.BackgroundImage = ImageResources.GetBitmap11();
            btnSavedSearches.Name = "btnSavedSearches";
            btnSavedSearches.TabStop = false;
            btnSavedSearches.UseVisualStyleBackColor = true;
            btnSavedSearches.Click += btnLoadSearch_Click;
            // 
            // panel1
            // 
            resources.ApplyResources(panel1, "panel1");
            panel1.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(btnSavedSearches);
            panel1.Controls.Add(cmbListOfSearches);
            panel1.Controls.Add(btnDeleteSearch);
            panel1.Controls.Add(txtSearchName);
            panel1.Controls.Add(btnSaveSearch);
            panel1.Controls.Add(label2);
            panel1.Name = "panel1";
            // 
            // txtSearchCode
            // 
            resources.ApplyResources(txtSearchCode, "txtSearchCode");
            txtSearchCode.Name = "txtSearchCode";
            // 
            // rdSearchByStructure
            // 
            resources.ApplyResources(rdSearchByStructure, "rdSearchByStructure");
            rdSearchByStructure.Checked = true;
            rdSearchByStructure.Name = "rdSearchByStructure";
            rdSearchByStructure.TabStop = true;
            rdSearchByStructure.UseVisualStyleBackColor = true;
            // 
            // rdSearchByCode
            // 
            resources.ApplyResources(rdSearchByCode, "rdSearchByCode");
            rdSearchByCode.Name = "rdSearchByCode";
            rdSearchByCode.UseVisualStyleBackColor = true;
            // 
            // DefineSearchParameters
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = System.Drawing.Color.Moccasin;
            Controls.Add(rdSearchByCode);
            Controls.Add(rdSearchByStructure);
            Controls.Add(txtSearchCode);
            Controls.Add(panel1);
            Controls.Add(WellKnown);
            Controls.Add(btnGrantReceived);
            Controls.Add(btnCancel);
            Controls.Add(btnDelete);
            Controls.Add(btnOK);
            Controls.Add(btnChartDeleteBlock);
            Controls.Add(TheList);
            Controls.Add(UserOperators);
            Controls.Add(TheValueNumber);
            Controls.Add(EndDate);
            Controls.Add(BeginDate);
            Controls.Add(TheColumn);
            Controls.Add(TheValueText);
            Controls.Add(YesNoValue);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "DefineSearchParameters";
            TopMost = true;
            FormClosing += DefineSearchParameters_FormClosing;
            Load += DefineSearchParameters_Load;
            Shown += DefineSearchParameters_Shown;
            ((System.ComponentModel.ISupportInitialize)TheValueNumber).EndInit();
            WellKnown.ResumeLayout(false);
            WellKnown.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
