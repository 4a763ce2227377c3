/*
 * Checks AdifManagement in both directions. A log built from QSOs is written as ADIF 2 or ADIF 3
 * text and imported again. Damaged fields, text without a header and a comma culture are each read
 * or written as the assertions expect. The round-trip test adds a mode to the shared Storage lists
 * and removes it in finally, so other tests see those lists unchanged. The culture test restores
 * the thread culture the same way.
 */
using System.Linq;
using GalvoTra.BE;
using GalvoTra.BL;
using Xunit;

namespace Tests
{
    public class AdifTests
    {
        /// <summary>
        /// Builds a QSO with text, QSL flags, numbers, a bool and two credits filled. The name
        /// holds angle brackets and the comment a colon, both characters of the ADIF tag syntax, so
        /// the round trip also shows what becomes of them.
        /// </summary>
        private static QSO Contact(string call, string band, string mode, string freq, string time)
        {
            var qso = new QSO
            {
                Call = call, Band = band, Mode = mode, Freq = freq, QsoDate = "20240315", TimeOn = time,
                RstSent = "599", RstRcvd = "579", Name = "Bob <the> op", Comment = "Tnx: 73 de op",
                QslSent = "Y", QslRcvd = "N", EqslQslSent = "Y", EqslQslRcvd = "N", LotwQslSent = "N", LotwQslRcvd = "Y",
                Dxcc = "223", Cqz = 14, TxPwrDecimal = 100, Mobile = true, MyAntenna = "Dipole"
            };
            // Two credits are set, so the round trip compares CreditSubmitted with more than one
            // credit in it.
            qso.SetCreditSubmitted("DXCC");
            qso.SetCreditSubmitted("WAZ");
            return qso;
        }

        [Theory]
        [InlineData(AdifManagement.AdifVersion.Version2x)]
        [InlineData(AdifManagement.AdifVersion.Version3x)]
        public void AdifWrittenFromQsos_ReadsBackAsTheSameQsos(AdifManagement.AdifVersion version)
        {
            // PSK31 is written as itself in ADIF 2 but as MODE PSK with SUBMODE PSK31 in ADIF 3,
            // as asserted below. The conversion and the mode are added to the shared Storage lists
            // only for this test.
            var conversion = new ModeConversion { Mode = "PSK31", ModeV2 = "PSK31", ModeV3 = "PSK", SubModeV3 = "PSK31" };
            GalvoTra.Storage.Storage.TheModeConversionList.Add(conversion);
            GalvoTra.Storage.Storage.TheModeList.Add("PSK31");
            try
            {
                var log = new Log { Contact("DL1ABC", "20m", "PSK31", "14070.5", "120500"), Contact("K1ABC", "40m", "CW", "7025", "235900") };
                var adif = new AdifManagement();

                string text = adif.WriteToADIF(log, false, version);
                Log read = adif.ImportAdif(text, false, false, false);

                Assert.Contains("<EOH>", text);
                Assert.Contains("<CALL:6>DL1ABC", text);
                // Splitting on <EOR> gives one more piece than there are records, so two records
                // give three pieces and the count is 3 - 1 = 2.
                Assert.Equal(2, text.Split(new[] { "<EOR>" }, System.StringSplitOptions.None).Length - 1);
                Assert.Contains(version == AdifManagement.AdifVersion.Version3x ? "<MODE:3>PSK<SUBMODE:5>PSK31" : "<MODE:5>PSK31", text);
                Assert.Equal(2, read.Count);
                // Each imported QSO gets its own id, even though both come from the same text.
                Assert.NotEqual(read[0].QsoId, read[1].QsoId);
                for (int i = 0; i < 2; i++)
                {
                    QSO expected = log[i], actual = read[i];
                    // Every field must come back unchanged except Name, which is expected as "Bob
                    // the  op": each angle bracket of the written name returns as a space.
                    Assert.Equal(
                        new object[] { expected.Call, expected.Band, expected.Mode, expected.QsoDate, expected.TimeOn, expected.RstSent, expected.RstRcvd, "Bob  the  op", expected.Comment,
                            expected.QslSent, expected.QslRcvd, expected.EqslQslSent, expected.EqslQslRcvd, expected.LotwQslSent, expected.LotwQslRcvd,
                            expected.Dxcc, expected.Cqz, expected.TxPwrDecimal, expected.Mobile, expected.MyAntenna, expected.CreditSubmitted },
                        new object[] { actual.Call, actual.Band, actual.Mode, actual.QsoDate, actual.TimeOn, actual.RstSent, actual.RstRcvd, actual.Name, actual.Comment,
                            actual.QslSent, actual.QslRcvd, actual.EqslQslSent, actual.EqslQslRcvd, actual.LotwQslSent, actual.LotwQslRcvd,
                            actual.Dxcc, actual.Cqz, actual.TxPwrDecimal, actual.Mobile, actual.MyAntenna, actual.CreditSubmitted });
                    // Frequency is compared as decimal values parsed with the invariant culture,
                    // so only the number has to survive, not its exact text.
                    Assert.Equal(decimal.Parse(expected.Freq, System.Globalization.CultureInfo.InvariantCulture),
                        decimal.Parse(actual.Freq, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            finally
            {
                GalvoTra.Storage.Storage.TheModeConversionList.Remove(conversion);
                GalvoTra.Storage.Storage.TheModeList.Remove("PSK31");
            }
        }

        [Fact]
        public void DamagedFields_AreSkippedAndTheRestOfTheLogIsRead()
        {
            // The first record has three faults: NAME claims 20 characters where only three come
            // before the next tag, QTH has no length, and TIME_ON has four digits. The second
            // record uses lower-case tags and a CALL length shorter than its text.
            string text = "<ADIF_VER:5>3.1.0<EOH>\r\n"
                + "<CALL:6>DL1ABC<NAME:20>Bob<QTH>Berlin<BAND:3>20m<TIME_ON:4>1205<EOR>\r\n"
                + "<call:5>K1ABCDE<band:3>40m<eor>\r\n";

            Log read = new AdifManagement().ImportAdif(text, false, false, false);

            Assert.Equal(2, read.Count);
            // The damaged NAME and QTH come back empty, yet BAND and TIME_ON after them are still
            // read, and the four-digit time 1205 becomes 120500.
            Assert.Equal(new[] { "DL1ABC", "", "", "20m", "120500" }, new[] { read[0].Call, read[0].Name, read[0].Qth, read[0].Band, read[0].TimeOn });
            // The value is taken by its length: the text after the five characters is not part of it.
            Assert.Equal(new[] { "K1ABC", "40m" }, new[] { read[1].Call, read[1].Band });
        }

        [Fact]
        public void DecimalFields_AreWrittenAndReadWithADotUnderACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under it-IT the comma is the decimal separator, so any culture-dependent formatting
            // or parsing would show in the output; finally restores the culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("it-IT");
            try
            {
                QSO qso = Contact("DL1ABC", "20m", "CW", "14025", "120500");
                qso.RxPwrDecimal = 1.5m;
                var adif = new AdifManagement();

                Assert.Contains("<RX_PWR:3>1.5", adif.WriteToADIF(new Log { qso }, false, AdifManagement.AdifVersion.Version3x));
                QSO read = adif.ImportAdif("<ADIF_VER:5>3.1.0<EOH><CALL:6>DL1ABC<DISTANCE:6>1234.5<ANT_AZ:5>123.7<EOR>", false, false, false)[0];
                // DISTANCE 1234.5 and ANT_AZ 123.7 are read into integer fields as 1234 and 123,
                // so the fraction is dropped, not rounded.
                Assert.Equal(new[] { 1234, 123 }, new[] { read.Distance, read.AntAz });
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TextWithoutHeader_IsNotImported()
        {
            // Without <EOH> the import returns an empty log, even though the text holds a complete
            // record.
            Assert.Empty(new AdifManagement().ImportAdif("<CALL:6>DL1ABC<BAND:3>20m<EOR>", false, false, false));
        }
    }
}
