/*
 * Checks the GalvoTra.BE entities with xUnit: finding a callsign's country through prefix regular
 * expressions, per-country worked and confirmed statistics, band plan lookups by frequency, and a
 * binary round trip of the program configuration. Countries and band plan are built in memory by
 * the two helpers, so no files or database are read. Every test builds its own objects through
 * these helpers or new.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using GalvoTra.BE;
using Xunit;

namespace Tests
{
    public class BETests
    {
        /// <summary>
        /// Two entities whose PrefixList is a regular expression: England matches G, M or 2E
        /// followed by a digit, and the Canary Islands match EA8 or EH8 at the start.
        /// </summary>
        private static Countries TwoCountries()
        {
            var countries = new Countries();
            countries.CountryList.Add(new Country { CountryName = "England", Dxcc = "223", PrefixList = "^(G|M|2E)[0-9]", Active = true });
            countries.CountryList.Add(new Country { CountryName = "Canary Islands", Dxcc = "29", PrefixList = "^(EA8|EH8)", Active = true });
            return countries;
        }

        /// <summary>
        /// The prefix counts wherever it stands. EA8 before or after the slash puts G4ABC in the
        /// Canary Islands, while the /P suffix leaves it in England.
        /// </summary>
        [Theory]
        [InlineData("G4ABC/P", "England")]
        [InlineData("EA8/G4ABC", "Canary Islands")]
        [InlineData("G4ABC/EA8", "Canary Islands")]
        public void SearchCallsign_FindsTheCountryOfTheOperatingPrefix(string callsign, string country)
        {
            Assert.Equal(country, TwoCountries().SearchCallsign(callsign).CountryName);
        }

        [Fact]
        public void CountryStatistics_KeepTheBestStateOfEveryContact()
        {
            var countries = TwoCountries();
            var statistics = new CountryStatistics(countries);
            // Traced through the asserts for England (223): the first SSB contact sets nothing,
            // and the later SSB contact's first and fourth flags show up as a phone QSL confirmed
            // and sent. The CW contact's third flag shows up as LoTW confirmed on CW, and the 40M
            // RTTY contact as digital worked only.
            statistics.AddCountryBand("20M", "SSB", "N", "N", "N", "N", "N", "N", "223", SubmissionStatusEnum.NotSent, countries);
            statistics.AddCountryBand("20M", "SSB", "Y", "N", "N", "Y", "N", "N", "223", SubmissionStatusEnum.NotSent, countries);
            statistics.AddCountryBand("20M", "CW", "N", "N", "Y", "N", "N", "N", "223", SubmissionStatusEnum.NotSent, countries);
            statistics.AddCountryBand("40M", "RTTY", "N", "N", "N", "N", "N", "N", "223", SubmissionStatusEnum.NotSent, countries);

            // The Canary Islands have an entry although no contact was added, so a country without
            // contacts is listed as not worked. Mixed joins the modes: a paper QSL on phone and
            // LoTW on CW together give LotwAndQslConfirmed.
            StatusFields country = statistics.Single(s => s.TheCountry.Dxcc == "223").WorkedStatus;
            Assert.False(statistics.Single(s => s.TheCountry.Dxcc == "29").WorkedStatus.Worked);
            Assert.True(country.Phone.QslConfirmed);
            Assert.Equal(SentStatusEnum.Sent, country.Phone.QslSentStatus);
            Assert.False(country.Phone.LotwConfirmed);
            Assert.True(country.Cw.LotwConfirmed);
            Assert.Equal(ReceivedStatusEnum.Worked, country.Digital.QslRcvdStatus);
            Assert.True(country.Mixed.LotwAndQslConfirmed);
            Assert.False(country.EqslConfirmed);
            Assert.True(country.Worked);
        }

        /// <summary>
        /// Three 20M ranges meet at 14.070: CW ends there, phone and digital both start there, and
        /// the digital range lies inside the phone one.
        /// </summary>
        private static BandPlan Plan()
        {
            var plan = new BandPlan();
            plan.Add(new BandPlanRange { Band = "20M", Start = 14.000m, End = 14.070m, EmissionType = BandPlanEmissionTypeEnum.CW, ModulationType = BandPlanModulationTypeEnum.USB });
            plan.Add(new BandPlanRange { Band = "20M", Start = 14.070m, End = 14.350m, BandUpperLimit = true, EmissionType = BandPlanEmissionTypeEnum.PHONE, ModulationType = BandPlanModulationTypeEnum.USB });
            plan.Add(new BandPlanRange { Band = "20M", Start = 14.070m, End = 14.100m, EmissionType = BandPlanEmissionTypeEnum.DIGITAL, ModulationType = BandPlanModulationTypeEnum.USB });
            return plan;
        }

        /// <summary>
        /// Traced cases. 14.069 lies only in CW. At 14.070 the digital range, the last one added,
        /// is expected. 14.350 is the inclusive top of the phone range marked BandUpperLimit.
        /// 14.351 is outside every range and gives an empty band and UNDEFINED.
        /// </summary>
        [Theory]
        [InlineData("14.069", "20M", BandPlanEmissionTypeEnum.CW)]
        [InlineData("14.070", "20M", BandPlanEmissionTypeEnum.DIGITAL)]
        [InlineData("14.200", "20M", BandPlanEmissionTypeEnum.PHONE)]
        [InlineData("14.350", "20M", BandPlanEmissionTypeEnum.PHONE)]
        [InlineData("14.351", "", BandPlanEmissionTypeEnum.UNDEFINED)]
        public void GetBandFullInfo_TakesTheLastRangeThatHoldsTheFrequency(string frequency, string band, BandPlanEmissionTypeEnum emission)
        {
            string foundBand;
            BandPlanModulationTypeEnum modulation;
            BandPlanEmissionTypeEnum foundEmission;
            // Parsed with the invariant culture, so the decimal point reads the same under any
            // machine locale.
            Plan().GetBandFullInfo(decimal.Parse(frequency, System.Globalization.CultureInfo.InvariantCulture), out foundBand, out modulation, out foundEmission);
            Assert.Equal(band, foundBand);
            Assert.Equal(emission, foundEmission);
        }

        [Fact]
        public void GetEmissionType_TakesTheFirstRangeThatHoldsTheFrequency()
        {
            // 14.080 lies in both the phone and the digital range; phone, added first, is
            // expected, the opposite pick from GetBandFullInfo. A frequency outside every range,
            // such as 7.000, gives an empty band, not null.
            Assert.Equal(BandPlanEmissionTypeEnum.PHONE, Plan().GetEmissionType(14.080m));
            Assert.Equal("20M", Plan().GetBand(14.350m));
            Assert.Equal(string.Empty, Plan().GetBand(7.000m));
        }

        [Fact]
        public void ProgramConfiguration_KeepsTheUserProfileThroughTheConfigFile()
        {
            var config = new ProgramConfiguration();
            // The profile is changed in place, so the edits must be part of config when it is
            // serialised.
            UserConfiguration profile = config.GetActualUserConfiguration();
            profile.Station_callsign = "G4ABC";
            profile.SelectedStatisticBand.Add("20M");

            var stream = new MemoryStream();
            // BinaryFormatter needs the configuration types marked serialisable. The object read
            // back is a new graph, so the asserts test what was stored, not the objects edited
            // above.
            new BinaryFormatter().Serialize(stream, config);
            stream.Position = 0;
            var loaded = (ProgramConfiguration)new BinaryFormatter().Deserialize(stream);

            // The profile is found again by its UserConfigId. Its description, never set here, is
            // expected to be "default".
            UserConfiguration loadedProfile = loaded.GetUserConfiguration(profile.UserConfigId);
            Assert.Equal("G4ABC", loadedProfile.Station_callsign);
            Assert.Equal(new List<string> { "20M" }, loadedProfile.SelectedStatisticBand);
            Assert.Equal("default", loadedProfile.UserConfigDescription);
        }
    }
}
