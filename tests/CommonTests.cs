/*
 * Checks the static helpers of GalvoTra.Common: log date and time conversion, Maidenhead locator
 * checks, callsign normalising, bit flags, award text parsing, state codes, the sun position
 * routine and the log file writer. Most calls are pure and need no setup, and several helpers are
 * also called as extension methods on strings. The logger test points the shared
 * Constants.Log4OMLogFolder at a fresh temporary folder and hooks the static log event, then
 * restores both in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalvoTra.Common;
using Xunit;

namespace Tests
{
    public class CommonTests
    {
        [Fact]
        public void ConvertDateTime_ReadsTheLogDateAndTime_UnreadableTextGivesMinValue()
        {
            // The log stores timestamps as yyyyMMddHHmmss. Text that does not parse gives
            // DateTime.MinValue instead of throwing, checked here through the extension form.
            Assert.Equal(new DateTime(2024, 3, 15, 12, 34, 56), Functions.ConvertDateTime("20240315123456"));
            Assert.Equal(DateTime.MinValue, "no date".ConvertDateTime());
        }

        [Fact]
        public void DateAndTimeOfTheLog_AreShownReadable()
        {
            // 20240315 gives 2024-03-15, and text already in that form is kept. ConvertTimeLong
            // pads a four-digit HHmm with :00, and ConvertTimeShort drops the seconds of HHmmss.
            Assert.Equal("2024-03-15", Functions.ConvertDate("20240315"));
            Assert.Equal("2024-03-15", "2024-03-15".ConvertDate());
            Assert.Equal("12:34:56", Functions.ConvertTime("123456"));
            Assert.Equal("12:34:00", Functions.ConvertTimeLong("1234"));
            Assert.Equal("12:34", Functions.ConvertTimeShort("123456"));
        }

        /// <summary>
        /// Lower-case letters are accepted. The subsquare pair runs only from A to X, so AY fails,
        /// and null gives false rather than an exception.
        /// </summary>
        [Theory]
        [InlineData("jn45ab", true)]
        [InlineData("JN45AY", false)]
        [InlineData(null, false)]
        public void ValidateMaidenHead_ChecksEachPairsRange(string locator, bool valid)
        {
            Assert.Equal(valid, Functions.ValidateMaidenHead(locator));
        }

        /// <summary>
        /// Calls are upper-cased, and a prefix written after the call moves in front: G4ABC/EA8/QRP
        /// gives EA8/G4ABC with prefix EA8. Suffixes such as /P, /QRP and a bare area digit are
        /// dropped. Text that is not a callsign, like VIA, returns false but still comes back
        /// unchanged.
        /// </summary>
        [Theory]
        [InlineData("G4ABC/P", "G4ABC", "", true)]
        [InlineData("ea8/g4abc", "EA8/G4ABC", "EA8", true)]
        [InlineData("G4ABC/EA8/QRP", "EA8/G4ABC", "EA8", true)]
        [InlineData("K1ABC/4", "K1ABC", "", true)]
        [InlineData("VIA", "VIA", "", false)]
        public void SimplifiedExtractCallsign_PutsThePrefixFirstAndDropsSuffixes(string value, string callsign, string prefix, bool found)
        {
            string outCallsign, outPrefix;
            Assert.Equal(found, Functions.SimplifiedExtractCallsign(value, out outCallsign, out outPrefix));
            Assert.Equal(callsign, outCallsign);
            Assert.Equal(prefix, outPrefix);
        }

        /// <summary>
        /// Bits count from 0 at the least significant end. Setting bit 4 of 0 gives 0x10, clearing
        /// bit 7 of 0x81 gives 0x01, and setting the already set bit 0 of 0x81 leaves 0x81.
        /// IsBitSet is checked on the result so the two helpers agree.
        /// </summary>
        [Theory]
        [InlineData(0x00, 4, true, 0x10)]
        [InlineData(0x10, 4, false, 0x00)]
        [InlineData(0x81, 7, false, 0x01)]
        [InlineData(0x81, 0, true, 0x81)]
        public void ToggleBit_SetsOrClearsOneBitOnly(int value, int bit, bool set, int expected)
        {
            int result = Functions.ToggleBit(value, bit, set);
            Assert.Equal(expected, result);
            Assert.Equal(set, Functions.IsBitSet(result, bit));
        }

        [Fact]
        public void AwardsOfAQso_RoundTripThroughTheirText()
        {
            // Entries split on ';' and key from value on '@', and the space before SOTA is
            // trimmed. An entry without '@', like WWFF, keeps its key with an empty value.
            var awards = Functions.StringToDict("IOTA@EU-001; SOTA@G/LD-001;WWFF", ';', '@');
            Assert.Equal("EU-001", awards["IOTA"]);
            Assert.Equal("G/LD-001", awards["SOTA"]);
            Assert.Equal(string.Empty, awards["WWFF"]);
            // StringToList drops the blank entry between the separators, so joining back gives
            // A;B.
            Assert.Equal("A;B", "A; ;B".StringToList(';').ListToString(';'));
        }

        /// <summary>
        /// For DXCC 291 a state name becomes its code through the table, matched ignoring case and
        /// surrounding spaces. A value that is not a name in the table (ny) is trimmed and
        /// upper-cased. For other entities the text is returned as given.
        /// </summary>
        [Theory]
        [InlineData("291", "alabama", "AL")]
        [InlineData("291", " ny ", "NY")]
        [InlineData("230", "Bayern", "Bayern")]
        public void FixState_UsesTheStateCodeOnlyForTheUsa(string dxcc, string state, string expected)
        {
            var states = new Dictionary<string, string> { { "AL", "Alabama" } };
            Assert.Equal(expected, Functions.FixState(dxcc, state, states));
        }

        [Fact]
        public void Sunpos_GivesTheSolsticeDeclination()
        {
            double ra, dec, rv, slong;
            // jtime turns the instant into the time argument sunpos takes. At this solstice
            // instant the declination should be near the obliquity of about 23.44 degrees and the
            // sun's longitude near 90 degrees.
            Astro.sunpos(Astro.jtime(new DateTime(2024, 6, 20, 20, 51, 0, DateTimeKind.Utc)), false, out ra, out dec, out rv, out slong);
            Assert.InRange(dec, 23.3, 23.5);
            Assert.InRange(Functions.fixangle(slong), 89.9, 90.1);
        }

        [Fact]
        public void InitLogger_StartsANewFileAndKeepsThePreviousOne()
        {
            // A unique folder per run keeps the test away from the real log folder and from other
            // runs. It ends with a separator because the asserts join folder and file name by
            // plain concatenation.
            string folder = Path.Combine(Path.GetTempPath(), "commontests-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            string saved = Constants.Log4OMLogFolder;
            var lines = new List<string>();
            LogWriterEventRaiser.DebugLogUpdatedHandler handler = (message, level) => lines.Add(message);
            try
            {
                Constants.Log4OMLogFolder = folder;
                // The first InitLogger creates the log and returns its file name; the second
                // starts that name afresh. The asserts expect the first run's text to have moved
                // to the .bak.txt copy.
                string name = LogWriter.InitLogger();
                LogWriter.Write("first run", LogWriter.Log4OmLogLevel.Info);
                LogWriter.InitLogger();
                // The handler is attached only after the second start, so lines is expected to
                // hold the second message. Because the event is static, finally detaches it again.
                LogWriterEventRaiser.DebugLogUpdatedEvent += handler;
                LogWriter.Write("second run", LogWriter.Log4OmLogLevel.Warn);

                Assert.Contains("second run", File.ReadAllText(folder + name));
                Assert.DoesNotContain("first run", File.ReadAllText(folder + name));
                Assert.Contains("first run", File.ReadAllText(folder + name.Replace(".txt", ".bak.txt")));
                Assert.Contains("second run", lines);
            }
            finally
            {
                LogWriterEventRaiser.DebugLogUpdatedEvent -= handler;
                // Restoring the shared folder setting and deleting the folder recursively leave
                // later tests and the temp directory as they were.
                Constants.Log4OMLogFolder = saved;
                Directory.Delete(folder, true);
            }
        }
    }
}
