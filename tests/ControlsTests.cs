/*
 * Drives the logbook's custom WinForms controls in process: IOTA and DXCC pickers, the summit list
 * link, and frequency, mode, band and locator entry. It also drives the configurable log grid, the
 * search form, the worked statistics views and the cluster spot view. Data come from small
 * in-memory IOTA, country and statistics sets built by the helpers. The statistics and cluster
 * tests put data into the static Storage class that those controls read, so that state is shared
 * between tests. Private members are reached through reflection where a control offers no public
 * way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EXControls;
using GalvoTra.BE;
using Xunit;
using Storage = GalvoTra.Storage.Storage;

namespace Tests
{
    // The logbook's hosted controls, created as the main window creates them (under xvfb).
    public class ControlsTests
    {
        /// <summary>
        /// Three groups: Aland for DXCC 5, Great Britain for DXCC 223 with two islands in one
        /// subgroup, and Antarctica with no DXCC, which the filter test needs.
        /// </summary>
        private static IotaDatabase Iota()
        {
            var database = new IotaDatabase();
            var britain = new IotaGroup { Refno = "EU-005", Name = "Great Britain", DxccId = new List<string> { "223" } };
            britain.SubGroups.Add(new IotaSubGroup());
            britain.SubGroups[0].Islands.Add(new IotaIsland { Island_name = "Great Britain", Excluded = "No" });
            britain.SubGroups[0].Islands.Add(new IotaIsland { Island_name = "Isle of Wight", Excluded = "No" });
            database.Groups.Add(new IotaGroup { Refno = "EU-001", Name = "Aland", DxccId = new List<string> { "5" } });
            database.Groups.Add(britain);
            database.Groups.Add(new IotaGroup { Refno = "AN-001", Name = "Antarctica" });
            return database;
        }

        [Fact]
        public void IotaControl_KeepsTheGroupAndIslandOfTheQso()
        {
            var control = new IOTAControl.IOTAControl();
            control.IotaDatabase = Iota();

            // Group and island are read back as set, and Clear turns both into empty strings, not
            // null.
            control.SetIotaGroupIsland("EU-005", "Isle of Wight");
            Assert.Equal("EU-005", control.GetIotaGroup());
            Assert.Equal("Isle of Wight", control.GetIotaIsland());

            control.Clear();
            Assert.Equal(string.Empty, control.GetIotaGroup());
            Assert.Equal(string.Empty, control.GetIotaIsland());
        }

        [Fact]
        public void IotaControl_CountryOffersItsGroupsAndThoseOfNoCountry()
        {
            var control = new IOTAControl.IOTAControl();
            control.IotaDatabase = Iota();
            // With DXCC 223 preset, EU-001 (another entity) is refused and leaves the group empty.
            // AN-001, tied to no entity, and Britain's own group are taken. ResetDxcc lifts the
            // filter, so EU-001 is accepted again.
            control.PresetDxcc("223");

            control.SetIotaGroupIsland("EU-001", string.Empty);
            Assert.Equal(string.Empty, control.GetIotaGroup());
            control.SetIotaGroupIsland("AN-001", string.Empty);
            Assert.Equal("AN-001", control.GetIotaGroup());
            control.SetIotaGroupIsland("EU-005", "Great Britain");
            Assert.Equal("Great Britain", control.GetIotaIsland());

            control.ResetDxcc();
            control.SetIotaGroupIsland("EU-001", string.Empty);
            Assert.Equal("EU-001", control.GetIotaGroup());
        }

        /// <summary>
        /// Russia is inactive and lists two CQ and two ITU zones, which the zone and active-only
        /// tests rely on.
        /// </summary>
        private static Countries TwoCountries()
        {
            var countries = new Countries();
            countries.CountryList.Add(new Country { CountryName = "England", Dxcc = "223", CqZone = "14", ItuZone = "27", Continent = "EU", Active = true });
            countries.CountryList.Add(new Country { CountryName = "Russia", Dxcc = "15", CqZone = "16,17", ItuZone = "30,31", Continent = "AS", Active = false });
            return countries;
        }

        [Fact]
        public void DxccControl_SelectsTheCountryAndZonesOfTheQso()
        {
            var control = new DXCCControl.DXCCControl();
            // Reading Handle creates the control's window before the country list is set.
            Assert.NotEqual(System.IntPtr.Zero, control.Handle);
            control.CountriesList = TwoCountries();

            // The two numbers after the DXCC are the ITU zone, then the CQ zone: 27 comes back as
            // ITU and 14 as CQ.
            control.SetCountryByDxcc("223", 27, 14);
            Assert.Equal("England", control.CountryName);
            Assert.Equal(14, control.CQ);
            Assert.Equal(27, control.ITU);

            // A zone that the country does not list is still kept.
            control.SetCountryByDxcc("15", 32, 18);
            Assert.Equal("Russia", control.CountryName);
            Assert.Equal("AS", control.Cont);
            Assert.Equal(18, control.CQ);
            Assert.Equal(32, control.ITU);

            // An unknown entity leaves the country as it was.
            control.SetCountryByDxcc("999");
            Assert.Equal("15", control.Dxcc);

            control.ClearCountry();
            Assert.Equal(string.Empty, control.CountryName);
        }

        [Fact]
        public void DxccComboControl_ChecksTheGivenEntities()
        {
            var control = new DXCCControl.DXCCComboControl();
            Assert.NotEqual(System.IntPtr.Zero, control.Handle);
            control.CountriesList = TwoCountries();

            // Only active entities are offered at first.
            control.SetValues(new List<string> { "15", "223" });
            Assert.Equal(new List<string> { "223" }, control.GetValues());

            // With inactive entities allowed, SetValues with true adds to the checked set, keeping
            // 223 before 15. The plain call replaces the whole set.
            control.ActiveOnly = false;
            control.SetValues(new List<string> { "223" });
            control.SetValues(new List<string> { "15" }, true);
            Assert.Equal(new List<string> { "223", "15" }, control.GetValues());

            control.SetValues(new List<string> { "15" });
            Assert.Equal(new List<string> { "15" }, control.GetValues());
        }

        /// <summary>
        /// Searches all descendants by control name and takes the first match. A name that is
        /// missing throws IndexOutOfRangeException, which fails the test at once.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        [Fact]
        public void BratavexList_MapLinkThatCannotOpenThePageDoesNotThrow()
        {
            // ExternalUrl points at a path that does not exist, so opening the summit page fails.
            // The summit code goes into the editable combo box, picked by its DropDown style.
            var summits = new BRATAVEXControl.BratavexList { ExternalUrl = "/nonexistent/" };
            summits.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = "G/LD-001";
            // OnLinkClicked is protected, so it is invoked by reflection as a click would. The
            // test passes if nothing is thrown, which reflection would report as
            // TargetInvocationException.
            typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(summits.Controls.OfType<LinkLabel>().Single(), new object[] { new LinkLabelLinkClickedEventArgs(null) });
        }

        [Fact]
        public void FrequencyControl_ShowsMegahertzAndKilohertz()
        {
            var control = new RSTControl.FrequencyControl();
            control.Value = 14.074m;
            Assert.Equal(14.074m, control.Value);
            // A shorter fraction is kilohertz padded with zeros, a whole value has none.
            control.Value = 145.5m;
            Assert.Equal(145.500m, control.Value);
            control.Value = 7m;
            Assert.Equal(7.000m, control.Value);
        }

        [Fact]
        public void ModeControl_TakesTheModeOfTheBandPlanSegment()
        {
            var control = new RSTControl.ModeControl();
            // Only loaded modes can be chosen, which is why OLIVIA gives an empty mode at the end.
            control.LoadMode(new List<string> { "AM", "CW", "FM", "LSB", "USB", "RTTY" });

            // A CW segment gives CW whatever its modulation. A phone segment takes its modulation
            // (LSB, AM) and gives FM when the modulation is UNDEFINED.
            control.SetMode(BandPlanEmissionTypeEnum.CW, BandPlanModulationTypeEnum.USB);
            Assert.Equal("CW", control.GetMode());
            control.SetMode(BandPlanEmissionTypeEnum.PHONE, BandPlanModulationTypeEnum.LSB);
            Assert.Equal("LSB", control.GetMode());
            control.SetMode(BandPlanEmissionTypeEnum.PHONE, BandPlanModulationTypeEnum.AM);
            Assert.Equal("AM", control.GetMode());
            control.SetMode(BandPlanEmissionTypeEnum.PHONE, BandPlanModulationTypeEnum.UNDEFINED);
            Assert.Equal("FM", control.GetMode());

            // Mode text matches ignoring case and is shown in the loaded spelling. RTTY maps to
            // the DIGITAL emission type.
            control.SetMode("rtty");
            Assert.Equal("RTTY", control.Text);
            Assert.Equal(BandPlanEmissionTypeEnum.DIGITAL, control.GetEmissionType());
            control.SetMode("OLIVIA");
            Assert.Equal(string.Empty, control.GetMode());
        }

        [Fact]
        public void BandControl_SelectsTheBandOfTheFrequency()
        {
            // With AllowBlankBand set, a band that is not loaded (11M) leaves the box empty. 20m
            // matches 20M ignoring case and raises ValueChangedEvent with the loaded name.
            var control = new RSTControl.BandControl { AllowBlankBand = true };
            control.LoadBands(new[] { "40M", "20M" });
            string raised = null;
            control.ValueChangedEvent += band => raised = band;

            control.SetBand("20m");
            Assert.Equal("20M", control.GetBand());
            Assert.Equal("20M", raised);
            control.SetBand("11M");
            Assert.Equal(string.Empty, control.Text);
        }

        [Fact]
        public void GridSquareControl_ReportsOnlyValidLocators()
        {
            var control = new RSTControl.GridSquareControl();
            var reported = new List<string>();
            control.GridsquareChangedEvent += square => reported.Add(square);

            // Surrounding spaces are trimmed and the case is kept, so JN45fn is valid and
            // reported. The incomplete JN4 is invalid and is reported as an empty string.
            control.Text = " JN45fn ";
            Assert.True(control.Valid);
            Assert.Equal("JN45fn", reported.Last());
            control.Text = "JN4";
            Assert.False(control.Valid);
            Assert.Equal(string.Empty, reported.Last());
        }

        [Fact]
        public void LogGrid_BuildsTheConfiguredColumns()
        {
            var grid = new DataGridViewCustom.Log4OMDataGrid { ShowCheckbox = true, CheckboxName = "Pick" };
            grid.ConfigType = ConfigurationType.QSO;
            // With ShowCheckbox set, RefreshColumns builds the QSO view columns plus the selection
            // column Check, headed by CheckboxName, and the hidden urlLogId.
            grid.RefreshColumns();

            DataGridViewColumnCollection columns = grid.dataGridViewMain.Columns;
            int configured = grid.ActualViewConfigurations.Count;
            Assert.Equal(configured + 2, columns.Count);
            // The selection box comes first, the configured columns follow in their order and the
            // hidden QSO id comes last.
            Assert.Equal("Pick", columns["Check"].HeaderText);
            Assert.Equal(0, columns["Check"].DisplayIndex);
            ViewConfiguration first = grid.ActualViewConfigurations[0];
            // A configured column sits at Order + 1, one after the selection box, and carries its
            // ViewConfiguration in Tag.
            Assert.Equal(first.Order + 1, columns[first.ColumnId].DisplayIndex);
            Assert.Same(first, columns[first.ColumnId].Tag);
            Assert.False(columns["urlLogId"].Visible);
            Assert.Equal(configured + 1, columns["urlLogId"].DisplayIndex);

            // A load asked before any log is open leaves the grid ready for the next one.
            grid.UpdateStatus();
            // The refresh button is a private field read by reflection; it is expected enabled
            // after UpdateStatus with no log open.
            Assert.True(((ToolStripButton)grid.GetType().GetField("toolStripBtnRefresh", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(grid)).Enabled);
        }

        [Fact]
        public void SearchForm_BuildsTheQueryFromColumnOperatorAndValue()
        {
            var form = new DataGridViewCustom.DefineSearchParameters(new QueryParameters());
            // The form is shown before its controls are used and disposed in finally, so its
            // window goes away even when an assert fails.
            form.Show();
            try
            {
                var column = Find<ComboBox>(form, "TheColumn");
                var operators = Find<ComboBox>(form, "UserOperators");
                var add = Find<Button>(form, "btnChartDeleteBlock");

                // A block is a column picked by display name, an operator and a value, added by
                // the button btnChartDeleteBlock. CallSign is stored as the field call, and the
                // value is trimmed.
                column.SelectedIndex = column.FindStringExact("CallSign");
                operators.SelectedIndex = operators.FindString("LIKE");
                Find<TextBox>(form, "TheValueText").Text = " G4ABC ";
                add.PerformClick();

                // Qsl_Sent_Date is stored as qslsdate, and the picked date is written as
                // yyyy-MM-dd HH:mm:ss.
                column.SelectedIndex = column.FindStringExact("Qsl_Sent_Date");
                operators.SelectedIndex = operators.FindString(">=");
                Find<DateTimePicker>(form, "BeginDate").Value = new DateTime(2024, 3, 15, 12, 30, 0);
                add.PerformClick();

                // Searching by code makes the typed text, trimmed, the whole query in place of
                // column, operator and value.
                Find<RadioButton>(form, "rdSearchByCode").Checked = true;
                Find<TextBox>(form, "txtSearchCode").Text = "BAND = '20M' ";
                add.PerformClick();

                Assert.Equal(3, form.Parameters.Count);
                Assert.Equal(new[] { "call", "LIKE", "G4ABC" }, new[] { form.Parameters[0].TableColumn, form.Parameters[0].ParamOperator, form.Parameters[0].ParamValue });
                Assert.Equal(new[] { "qslsdate", ">=", "2024-03-15 12:30:00" }, new[] { form.Parameters[1].TableColumn, form.Parameters[1].ParamOperator, form.Parameters[1].ParamValue });
                Assert.Equal("BAND = '20M'", form.Parameters[2].Query);
                // Every added block is also listed in TheList.
                Assert.Equal(3, Find<ListBox>(form, "TheList").Items.Count);
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>
        /// England on 20M: the phone contact with the first and third flags set shows as QSL and
        /// LoTW confirmed, and the CW contact with no flags as worked only.
        /// </summary>
        private static CountryStatistics WorkedEngland(Countries countries)
        {
            var statistics = new CountryStatistics(countries);
            statistics.AddCountryBand("20M", "SSB", "Y", "N", "Y", "N", "N", "N", "223", SubmissionStatusEnum.NotSent, countries);
            statistics.AddCountryBand("20M", "CW", "N", "N", "N", "N", "N", "N", "223", SubmissionStatusEnum.NotSent, countries);
            return statistics;
        }

        [Fact]
        public void WorkedBands_ShowsTheWorkedModesOfEachSelectedBand()
        {
            // WorkedBands lists the statistic bands of the shared user configuration, so they are
            // set before the control is built.
            Storage.TheUserConfiguration.SelectedStatisticBand = new List<string> { "20M", "40M" };
            Countries countries = TwoCountries();
            CountryStatistics worked = WorkedEngland(countries);
            worked.AddCountryBand("40M", "FT8", "N", "N", "N", "N", "N", "N", "223", SubmissionStatusEnum.NotSent, countries);
            Statistic england = worked.GetCountryByDxcc("223");
            var control = new StatisticControl.WorkedBands();

            // 20M is passed as the current band, and its row is the one expected with a light
            // green background.
            control.ShowInformation(england, "20M", false);

            var list = Find<EXListView>(control, "ex_lst_bandStatus");
            Assert.Equal(new[] { "20M", "40M" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            ListViewItem band20 = list.Items[0];
            Assert.Equal(Color.LightGreen, band20.BackColor);
            // 20M: phone confirmed by QSL and LoTW, CW only worked, digital not worked; 40M: FT8 is digital.
            Assert.True(((EXBoolListViewSubItem)band20.SubItems[1]).BoolValue);
            Assert.False(((EXBoolListViewSubItem)band20.SubItems[2]).BoolValue);
            Assert.IsNotType<EXBoolListViewSubItem>(band20.SubItems[3]);
            Assert.IsNotType<EXBoolListViewSubItem>(list.Items[1].SubItems[1]);
            Assert.IsType<EXBoolListViewSubItem>(list.Items[1].SubItems[3]);
            // Confirmed and worked-only cells show different images.
            var phone = (EXBoolColumnHeader)list.Columns[1];
            Assert.NotEqual(((Bitmap)phone.TrueImage).GetPixel(8, 8), ((Bitmap)phone.FalseImage).GetPixel(8, 8));
        }

        [Fact]
        public void StatisticGrid_ShowsEveryCountryAndTheSelectedBands()
        {
            var control = new StatisticControl.Log4OMStatisticControlGrid();
            Countries countries = TwoCountries();
            CountryStatistics statistics = WorkedEngland(countries);
            statistics.AddCountryBand("40M", "SSB", "Y", "N", "N", "N", "N", "N", "223", SubmissionStatusEnum.NotSent, countries);
            // Initialize takes the statistics and the bands to show. The grid gets a row per
            // country, inactive Russia included, and a column per band whose Tag is the band name.
            control.Initialize(statistics, new List<string> { "20M", "40M" });

            var grid = control.Controls.OfType<DataGridView>().Single();
            Assert.Equal(2, grid.Rows.Count);
            Assert.Equal("40M", grid.Columns[grid.Columns.Count - 1].Tag);
            Assert.IsType<Bitmap>(grid.Rows[0].Cells["20M"].Value);
            // A paper QSL on 40M phone has the QSL-confirmed look (orange), not the worked one (green).
            Assert.Equal(Color.Orange.ToArgb(), ((Bitmap)grid.Rows[0].Cells["40M"].Value).GetPixel(14, 1).ToArgb());
        }

        [Fact]
        public void ClusterView_ListsTheSpotsOfTheCheckedModes()
        {
            Countries countries = TwoCountries();
            // The cluster view reads the worked statistics, the selected cluster bands and the
            // spots from static Storage, so all three are set before it is created.
            Storage.TheStatistics = WorkedEngland(countries);
            Storage.TheUserConfiguration.SelectedClusterBand = new List<string> { "20M" };
            Storage.TheCluster = new ClusterItems
            {
                new ClusterItem { Callsign = "G4ABC", Band = "20M", EmissionType = BandPlanEmissionTypeEnum.CW, Country = "England", Frequency = 14.025m },
                new ClusterItem { Callsign = "UA3XYZ", Band = "20M", EmissionType = BandPlanEmissionTypeEnum.PHONE, Country = "Russia", Frequency = 14.200m },
                new ClusterItem { Callsign = "G4XYZ", Band = "40M", EmissionType = BandPlanEmissionTypeEnum.CW, Country = "England", Frequency = 7.025m }
            };
            var view = new ClusterViewControl.ClusterView();
            var grid = Find<DataGridView>(view, "dataGridViewCluster");
            CheckBox phone = view.Controls.Find("tabPageFilter", true)[0].Controls.OfType<FlowLayoutPanel>().Single()
                .Controls.OfType<CheckBox>().Single(c => c.Text == "Phone");

            // With 20M the only cluster band, the 40M spot stays hidden. Unchecking Phone also
            // drops the Russian phone spot, leaving G4ABC, whose DXCC worked cell is true because
            // England is worked in the statistics.
            phone.Checked = false;
            Assert.Equal(new[] { "G4ABC" }, grid.Rows.Cast<DataGridViewRow>().Select(r => ((ClusterItem)r.Tag).Callsign));
            Assert.Equal(true, grid.Rows[0].Cells["DXCC worked"].Value);

            // Checking Phone again brings the phone spot back, but not the 40M one.
            phone.Checked = true;
            Assert.Equal(2, grid.Rows.Count);
        }
    }
}
