using System.Collections.Generic;
using GalvoTra.BE;
using Xunit;

namespace Tests
{
    // The logbook's hosted controls, created as the main window creates them (under xvfb).
    public class ControlsTests
    {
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
            Assert.NotEqual(System.IntPtr.Zero, control.Handle);
            control.CountriesList = TwoCountries();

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

            control.ActiveOnly = false;
            control.SetValues(new List<string> { "223" });
            control.SetValues(new List<string> { "15" }, true);
            Assert.Equal(new List<string> { "223", "15" }, control.GetValues());

            control.SetValues(new List<string> { "15" });
            Assert.Equal(new List<string> { "15" }, control.GetValues());
        }
    }
}
