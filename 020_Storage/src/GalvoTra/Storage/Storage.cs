/*
 * Holds application-wide state in one static class that the rest of the program reads and writes
 * directly: configuration, reference databases, lookup lists, runtime flags and the current radio
 * state. The current callsign, band, mode, transmit and receive frequency, WinKeyer status and
 * internet status are properties whose setters store the value first and then raise a matching
 * static event, so subscribers can already read the new value. Other events are raised through
 * small static methods that wrap the invocation in try/catch and pass any exception to LogWriter.
 * Field initializers run once, in declaration order, when the class is first used.
 */
using IniParser.Model;
using GalvoTra.BE;
using GalvoTra.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;

namespace GalvoTra.Storage
{
    public static class Storage
    {
        public static ProgramConfiguration TheProgramConfig = new ProgramConfiguration();
        public static UserConfiguration TheUserConfiguration = new UserConfiguration();
        public static IotaDatabase TheIotaDatabase = new IotaDatabase();
        public static BratavexDatabase TheBratavexDatabase = new BratavexDatabase();
        public static Countries TheCountries = new Countries();
        public static ClusterItems TheCluster = new ClusterItems();
        /// <summary>
        /// TheScl has no initializer, so it is null until something assigns it. The same holds for
        /// TheBandPlan, TheStatistics, TheIotaStatistics, the three world images,
        /// TheClubLogDatabase, TheLocatorStatistics and Bmi, so readers must allow for null.
        /// </summary>
        public static Scl TheScl;
        public static ResourceStrings TheResourceStrings = new ResourceStrings();
        public static ImageCaches TheImageCache = new ImageCaches();
        public static ModeConversions TheModeConversionList = new ModeConversions();
        public static List<string> TheBandList = new List<string>();
        public static List<string> TheModeList = new List<string>();
        public static List<string> TheSatModeList = new List<string>();
        public static List<string> PhoneReportValues = new List<string>();
        public static List<string> CWReportValues = new List<string>();
        public static List<string> JTReportValues = new List<string>();
        public static List<string> DigitalReportValues = new List<string>();
        public static Dictionary<string, List<string>> RSTModes = new Dictionary<string, List<string>>();
        public static List<QsoActivationProgram> TheActivationProgramList = new List<QsoActivationProgram>();
        public static Awards AwardsList = new Awards();
        public static Dictionary<string, string> WasStates = new Dictionary<string, string>();
        public static BandPlan TheBandPlan;
        public static CountryStatistics TheStatistics;
        public static IotaStatistics TheIotaStatistics;
        public static string LogFileName = String.Empty;
        public static Image TheWorldImage;
        public static Image TheWorldImageWithSun;
        public static Image TheWorldImageWithPos;
        public static RegularExpressionFilters RegExpFiltersCluster = new RegularExpressionFilters();
        public static Clublog TheClubLogDatabase;
        public static MostWantedRanking MostWantedRanking = new MostWantedRanking();
        public static bool DebugMode = false;
        public static bool SQLDebugMode = false;
        public static bool ContestMode = false;
        public static int QsoNotInBackup = 0;
        public static GeomagneticDataSeries TheGeomagneticDataSerie = new GeomagneticDataSeries();
        public static DailySolarDataSeries TheDailySolarDataSerie = new DailySolarDataSeries();
        public static PredictedSunspotSeries ThePredictedSunspotSerie = new PredictedSunspotSeries();
        public static TuneReminders TheTuneReminders = new TuneReminders();
        public static bool CATRunning = false;
        public static bool CATSuspended = false;
        public static bool WCFRunning = false;
        public static bool TCPRunning = false;
        public static bool IsPortable = false;
        public static bool Connected = false;
        public static SuperClusterItems TheSuperCluster = new SuperClusterItems();
        public static LocatorStatistics TheLocatorStatistics = null;
        public static Dictionary<string, DateTime> LoTWusers = new Dictionary<string, DateTime>();

        public static int LotwMaxAgeInYears = 1;
        public static int DelayBetweenCommands = 0;
        public static int DelayBetweenPolls = 0;
        public static List<string> NetControlJoinRequests = new List<string>();
        public static RadioInformation CurrentRadioInformation = new RadioInformation();
        public static string MainFormHeaderProfile = String.Empty;
        public static string MainFormHeaderSolarData = String.Empty;
        public static string MainFormHeaderTuner = String.Empty;
        public static TuneSetting CurrentTuneSetting = new TuneSetting();
        public static Bitmap Bmi;
        /// <summary>
        /// StatusInfo starts as an empty IniData model and StatusPath as an empty string; nothing
        /// in this class loads or saves them.
        /// </summary>
        public static IniData StatusInfo = new IniData();
        public static string StatusPath = String.Empty;
        /// <summary>
        /// Assigning OffsetVfoA or OffsetVfoB directly skips OffsetUpdatedEvent, while the Set
        /// methods at the end assign and then raise it. The two Enable flags are plain fields that
        /// raise no event.
        /// </summary>
        public static bool EnableOffsetVfoA = false;
        public static bool EnableOffsetVfoB = false;
        public static decimal OffsetVfoA = 0;
        public static decimal OffsetVfoB = 0;

        /// <summary>
        /// Mode families of the report lists (the keys of RSTModes, as the rst modes file names them).
        /// </summary>
        public const string PHONE = "PHONE";
        public const string CW = "CW";
        public const string DIGITAL = "DIGITAL";
        public const string JT = "JT";

        /// <summary>
        /// Log query conditions on the eQSL received flag (log columns are ADIF field names).
        /// </summary>
        public static string SwitchForEQSLReceived = "(" + QSO.Columns.EQSL_QSL_RCVD + " = 'Y')";
        /// <summary>
        /// These are static fields rather than constants, so they are built once at type
        /// initialization. A row whose column is NULL matches neither condition, because under SQL
        /// rules both NULL = 'Y' and NULL &lt;&gt; 'Y' are unknown.
        /// </summary>
        public static string SwitchForEQSLNotReceivedQSO = "(" + QSO.Columns.EQSL_QSL_RCVD + " <> 'Y')";

        private static bool _internetConnected = false;
        /// <summary>
        /// The event is raised only when the value changes: setting true while false notifies with
        /// true, and setting true again just stores it. The value is stored before the event, so it
        /// stays set even if a handler throws. That exception is not caught and reaches the code
        /// that set the property.
        /// </summary>
        public static bool InternetConnected
        {
            get { return _internetConnected; }
            set {
                if (InternetConnected != value)
                {
                    _internetConnected = value;
                    InternetConnectedEvent?.Invoke(value);
                }
                else
                {
                    _internetConnected = value;
                }
            }
        }

        public delegate void InternetConnectedHandler(bool connected);
        public static event InternetConnectedHandler InternetConnectedEvent;

        public delegate void ModeUpdatedHandler(string mode);
        public static event ModeUpdatedHandler ModeUpdatedEvent;
        private static string _mode = String.Empty;

        public delegate void BandUpdatedHandler(string band);
        public static event BandUpdatedHandler BandUpdatedEvent;
        private static string _band = String.Empty;

        public delegate void FreqUpdatedHandler(decimal freq);
        public static event FreqUpdatedHandler FreqUpdatedEvent;
        private static decimal _freq = 0;

        public delegate void FreqRxUpdatedHandler(decimal freq);
        public static event FreqRxUpdatedHandler FreqRxUpdatedEvent;
        private static decimal _freqrx = 0;

        public delegate void CallsignUpdatedHandler(string callsign);
        public static event CallsignUpdatedHandler CallsignUpdatedEvent;
        private static string _callsign = String.Empty;

        public delegate void ActivationProgramListUpdatedHandler();
        public static event ActivationProgramListUpdatedHandler ActivationProgramListUpdatedEvent;

        public delegate void RaisePopupHandler(string message, string title);
        public static event RaisePopupHandler RaisePopupEvent;

        public delegate void AddQsoHandler();
        public static event AddQsoHandler AddQsoEvent;

        public delegate void WinKeyerStatusHandler(bool connected);
        public static event WinKeyerStatusHandler WinKeyerStatusEvent;

        public delegate void CallsignLookupHandler(QSO qso);
        public static event CallsignLookupHandler CallsignLookupEvent;

        public delegate void OffsetUpdatedHander(string VFO);
        public static event OffsetUpdatedHander OffsetUpdatedEvent;

        /// <summary>
        /// Hands the QSO to every CallsignLookupEvent subscriber and does nothing when there are
        /// none. An exception from a handler is logged, not rethrown. Handlers later in the
        /// invocation list are then not called.
        /// </summary>
        public static void CallsignLookup(QSO qso)
        {
            try
            {
                CallsignLookupEvent?.Invoke(qso);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Replaces the list reference with the passed list itself, not a copy, before raising the
        /// event, so handlers reading TheActivationProgramList see the new list. If a handler
        /// throws, the new list stays in place and the exception is only logged.
        /// </summary>
        public static void ActivationProgramListUpdated(List<QsoActivationProgram> listOfActivationProgram)
        {
            try
            {
                TheActivationProgramList = listOfActivationProgram;
                ActivationProgramListUpdatedEvent?.Invoke();
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Uses the same pattern as CallsignLookup: the message and title go to popup subscribers,
        /// and a handler exception is logged instead of reaching the caller.
        /// </summary>
        public static void RaisePopupMessage(string message, string title)
        {
            try
            {
                RaisePopupEvent?.Invoke(message, title);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// The event carries no arguments, so subscribers get only the signal and must take any QSO
        /// data from elsewhere.
        /// </summary>
        public static void AddQso()
        {
            try
            {
                AddQsoEvent?.Invoke();
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Raises CallsignUpdatedEvent on every assignment, even when the value is unchanged.
        /// Unlike the band, mode and frequency setters, it does not catch handler exceptions.
        /// </summary>
        public static string ActualCallsign
        {
            get { return _callsign; }
            set
            {
                _callsign = value;
                CallsignUpdatedEvent?.Invoke(value);
            }
        }

        /// <summary>
        /// Stores first, then notifies on every assignment. A throwing handler is swallowed
        /// silently, with no log, and any handlers after it do not run, while the new band stays
        /// stored.
        /// </summary>
        public static string ActualBand
        {
            get { return _band; }
            set
            {
                _band = value;
                try
                {
                    BandUpdatedEvent?.Invoke(value);
                }
                catch { }

            }
        }

        /// <summary>
        /// Uses the same store-then-notify order and silent catch as ActualBand.
        /// </summary>
        public static string ActualMode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                try
                {
                    ModeUpdatedEvent?.Invoke(value);
                }
                catch { }
            }
        }

        /// <summary>
        /// Uses the same store-then-notify order and silent catch as ActualBand, with a decimal
        /// value.
        /// </summary>
        public static decimal ActualFreq
        {
            get { return _freq; }
            set
            {
                _freq = value;
                try
                {
                    FreqUpdatedEvent?.Invoke(value);
                }
                catch { }
            }
        }

        /// <summary>
        /// Has its own backing field and event, so FreqUpdatedEvent subscribers are not told about
        /// changes here, and ActualFreq subscribers are not told either.
        /// </summary>
        public static decimal ActualFreqRx
        {
            get { return _freqrx; }
            set
            {
                _freqrx = value;
                try
                {
                    FreqRxUpdatedEvent?.Invoke(value);
                }
                catch { }
            }
        }

        /// <summary>
        /// Gets or sets the winkeyer open.
        /// </summary>
        /// <value>
        /// The winkeyer open.
        /// </value>
        public static bool WinKeyerOpen
        {
            get { return _winKeyerOpen; }
            // Notifies on every assignment, changed or not, and does no exception handling.
            set
            {
                _winKeyerOpen = value;
                WinKeyerStatusEvent?.Invoke(_winKeyerOpen);
            }
        }

        private static bool _winKeyerOpen;

        /// <summary>
        /// Stores the offset, then raises OffsetUpdatedEvent with the enum member's name as text:
        /// enmOffset.VFOA.ToString() gives "VFOA", so one handler can tell which VFO changed.
        /// EnableOffsetVfoA is left as it is.
        /// </summary>
        public static void SetTransverterVFOA(decimal value)
        {
            try
            {
                OffsetVfoA = value;
                OffsetUpdatedEvent?.Invoke(enmOffset.VFOA.ToString());
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Mirrors SetTransverterVFOA for VFO B, passing "VFOB" and leaving EnableOffsetVfoB as it
        /// is.
        /// </summary>
        public static void SetTransverterVFOB(decimal value)
        {
            try
            {
                OffsetVfoB = value;
                OffsetUpdatedEvent?.Invoke(enmOffset.VFOB.ToString());
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }
    }
}
