/*
 * Holds one logged contact as a flat set of string, int, bool and decimal fields behind
 * pass-through properties, marked for data-contract serialization. Contacts compare by their date
 * and start time joined into one number, with later contacts first, and can render themselves as
 * bracketed log text or a tab-separated row. Comma-separated lists kept in SubmissionStatus,
 * CreditSubmitted and CreditGranted are split, matched and rejoined on every Get, Set or Remove
 * call, and granting an award also drops it from the submitted list. GetProperty maps column keys
 * such as those in Columns to property names by reflection.
 */
namespace GalvoTra.BE
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using GalvoTra.Common;

    /// <summary>
    /// The data-contract serializer writes only the [DataMember] properties, under the namespace
    /// string given here, so data written under one namespace value is not read back under another;
    /// QsoTag carries no [DataMember] and is left out of that form.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http//Log4OMNG/BE")]
    public class QSO : IComparable, ICloneable
    {
        /// <summary>
        /// Every string field starts as an empty string, so the formatting, comparison and list
        /// methods below can concatenate, split and search a fresh instance without null checks; no
        /// property setter checks its value, so a caller can still store null.
        /// </summary>
        private string myAntenna = string.Empty;
        /// <summary>
        /// Tag list owned by this instance; Clone gives each copy its own new empty list, so adding
        /// a tag to a copy never shows up in the original.
        /// </summary>
        private List<string> qsoTag = new List<string>();
        private string address = string.Empty;
        private string age = string.Empty;
        private int aIndex;
        private int antAz;
        private int antEl;
        private string antPath = string.Empty;
        private string band = string.Empty;
        private string bandRx = string.Empty;
        private string arrlCheck = string.Empty;
        private string theClass = string.Empty;
        private string call = string.Empty;
        private string callsignUrl = string.Empty;
        private string cnty = string.Empty;
        private string comment = string.Empty;
        private string cont = string.Empty;
        private string contactedOp = string.Empty;
        private string contestId = string.Empty;
        private string country = string.Empty;
        private int cqz;
        private int distance;
        private string dxcc = string.Empty;
        private string eqCall = string.Empty;
        private string email = string.Empty;
        private string eqslQslrdate = string.Empty;
        private string eqslQslsdate = string.Empty;
        private string eqslQslRcvd = string.Empty;
        private string eqslQslSent = string.Empty;
        private int forceInit;
        private string freq = string.Empty;
        private string freqRx = string.Empty;
        private string gridsquare = string.Empty;
        private string homepageUrl = string.Empty;
        private string iota = string.Empty;
        private string iotaIslandId = string.Empty;
        private int ituz;
        private int kIndex;
        private string lat = string.Empty;
        private string lon = string.Empty;
        private string lotwQslrdate = string.Empty;
        private string lotwQslsdate = string.Empty;
        private string lotwQslRcvd = string.Empty;
        private string lotwQslSent = string.Empty;
        private int maxBursts;
        private string msShower = string.Empty;
        private string mode = string.Empty;
        private int myCqZone;
        private string myCity = string.Empty;
        private string myCnty = string.Empty;
        private string myCountry = string.Empty;
        private string myLat = string.Empty;
        private string myLon = string.Empty;
        private string myGridsquare = string.Empty;
        private string myIota = string.Empty;
        private string myIotaIslandId = string.Empty;
        private string myName = string.Empty;
        private string myPostalCode = string.Empty;
        private string myRig = string.Empty;
        private string mySig = string.Empty;
        private string mySigInfo = string.Empty;
        private int myItuZone;
        private string myState = string.Empty;
        private string myStreet = string.Empty;
        private string name = string.Empty;
        private string notes = string.Empty;
        private string theOperator = string.Empty;
        private string ownerCallsign = string.Empty;
        private string precedence = string.Empty;
        private int sfi;
        private string propMode = string.Empty;
        private int nrPings;
        private int nrBursts;
        private string satMode = string.Empty;
        private string satName = string.Empty;
        private string pfx = string.Empty;
        private string qslmsg = string.Empty;
        private string qslrdate = string.Empty;
        private string qslsdate = string.Empty;
        private string qslRcvd = string.Empty;
        private string qslRcvdVia = string.Empty;
        private string qslSent = string.Empty;
        private string qslSentVia = string.Empty;
        private string qslVia = string.Empty;
        private string qsoComplete = string.Empty;
        /// <summary>
        /// Read with timeOn by CompareTo, which joins the two strings and parses the joined text as
        /// a long, so together they must form a whole number for the contact to sort among dated
        /// contacts.
        /// </summary>
        private string qsoDate = string.Empty;
        private string qsoDateOff = string.Empty;
        private string qsoRandom = string.Empty;
        /// <summary>
        /// Numeric identifier held as a long; it stays zero until a caller sets it, and nothing in
        /// this class assigns it.
        /// </summary>
        private long qsoId;
        private string qth = string.Empty;
        private string rig = string.Empty;
        private string srx = string.Empty;
        private string srxString = string.Empty;
        private string rstRcvd = string.Empty;
        private string rstSent = string.Empty;
        private string sig = string.Empty;
        private string sigInfo = string.Empty;
        private string state = string.Empty;
        private string stationCallsign = string.Empty;
        private string stx = string.Empty;
        private string stxString = string.Empty;
        private string swl = string.Empty;
        private string timeOff = string.Empty;
        /// <summary>
        /// Second half of the sort key in CompareTo and the third bracketed field in LogInformation
        /// and ShortLogInformation.
        /// </summary>
        private string timeOn = string.Empty;
        private bool validatedCallsign;
        private bool manualDateTime;
        private bool mobile;
        private bool qrp;
        private bool portable;
        private bool contest;
        private string publicKey = string.Empty;
        private bool isError;
        private string errorMessage = string.Empty;
        /// <summary>
        /// Set to true only by SetCountry among the methods here; assigning any property directly,
        /// including Dxcc or Cqz, leaves it as it was.
        /// </summary>
        private bool dirty;
        private QsoAction action;
        private bool lotwUser;
        private bool eqslUser;
        private bool qslUser;
        private string arrlSect = string.Empty;
        private string programid = string.Empty;
        private string programversion = string.Empty;
        /// <summary>
        /// Comma-separated award codes; each time SetCreditSubmitted or RemoveCreditSubmitted
        /// rebuilds it, every entry comes back trimmed and in upper case, with empty entries
        /// dropped.
        /// </summary>
        private string creditSubmitted = string.Empty;
        /// <summary>
        /// Comma-separated award codes kept in the same trimmed upper-case form as creditSubmitted;
        /// SetCreditGranted also removes a newly granted code from creditSubmitted.
        /// </summary>
        private string creditGranted = string.Empty;
        /// <summary>
        /// Comma-separated enum member names written by SetSubmissionStatus; unlike the credit
        /// lists, names are stored exactly as the enum spells them, and comparisons on them are
        /// case-sensitive.
        /// </summary>
        private string submissionStatus = string.Empty;
        private string clubLogQsoUploadDate = string.Empty;
        private string clubLogQsoUploadStatus = string.Empty;
        private string awardSubmitted = string.Empty;
        private string awardGranted = string.Empty;
        private string fists = string.Empty;
        private string fistsCc = string.Empty;
        private string hrdlogQsoUploadDate = string.Empty;
        private string hrdlogQsoUploadStatus = string.Empty;
        private string myFists = string.Empty;
        private string myBratavexRef = string.Empty;
        private string myUsacaCounties = string.Empty;
        private string myVuccGrids = string.Empty;
        private string qrzcomQsoUploadDate = string.Empty;
        private string qrzcomQsoUploadStatus = string.Empty;
        private string skcc = string.Empty;
        private string bratavexRef = string.Empty;
        private string subMode = string.Empty;
        private string usacaCounties = string.Empty;
        private int tenTen;
        private decimal rxPwrDecimal;
        private decimal txPwrDecimal;
        private string vuccGrids = string.Empty;
        private string qsoAwards = string.Empty;

        /// <summary>
        /// All starting state comes from the field initializers: strings empty, numbers zero, flags
        /// false and the tag list empty but not null.
        /// </summary>
        public QSO()
        {
        }
        
        /// <summary>
        /// Orders contacts newest first: a larger joined date-and-time number sorts before a
        /// smaller one, and contacts without a numeric key go to the end.
        /// </summary>
        public int CompareTo(object obj)
        {
            // The cast runs outside the try, so an argument of another type throws
            // InvalidCastException to the caller, while a null argument passes the cast, fails on
            // qso.QsoDate inside the try and yields -1.
            QSO qso = (QSO)obj;

            try
            {
                long mine;
                long theirs;
                // The two strings are joined before parsing, so QsoDate "111" with TimeOn "22"
                // gives 11122; the order is by time only when every contact uses the same date and
                // time widths, and text longer than a long can hold fails to parse like any
                // non-numeric text.
                bool mineParsed = long.TryParse(this.qsoDate + this.timeOn, out mine);
                bool theirsParsed = long.TryParse(qso.QsoDate + qso.TimeOn, out theirs);

                // A contact whose date and time are not a number goes after one that is, and two
                // such contacts count as equal.
                if (mineParsed != theirsParsed)
                {
                    return mineParsed ? -1 : 1;
                }

                if (!mineParsed)
                {
                    return 0;
                }

                // A smaller own value returns 1, placing this contact after the other: with 11122
                // against 11130 the result is 1, so an ascending sort puts the 11130 contact
                // first.
                if (mine < theirs)
                {
                    return 1;
                }

                // Both values were parsed once above and are reused here.
                if (mine == theirs)
                {
                    return 0;
                }

                // Only reached when this contact's number is larger, so it sorts before the other.
                return -1;
            }
            catch
            {
                // Reached when reading the other contact's fields throws, which the shown code
                // does for a null argument.
                return -1;
            }
        }

        /// <summary>
        /// Builds a one-line summary in the form "[call] [date] [time] [band/mode]" for logging.
        /// </summary>
        public string LogInformation()
        {
            try
            {
                // With call "A", date "1", time "2", band "B" and mode "M" the result is "[A] [1]
                // [2] [B/M]"; a null field joins as empty text, giving empty brackets.
                return "[" + this.call + "] [" + QsoDate + "] [" + this.timeOn + "] [" + this.band + "/" + this.mode + "]";
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same bracketed text as LogInformation without the leading callsign, so call "A", date
        /// "1", time "2", band "B", mode "M" gives "[1] [2] [B/M]".
        /// </summary>
        public string ShortLogInformation()
        {
            try
            {
                return "[" + this.qsoDate + "] [" + this.timeOn + "] [" + this.band + "/" + this.mode + "]";
            }
            catch
            {
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Joins eight fields with tab characters, not commas: call, date, start time, band, mode,
        /// then the received flags of QslRcvd, EqslQslRcvd and LotwQslRcvd, in that order; any
        /// consumer must expect exactly that column order.
        /// </summary>
        public string ToCsv()
        {
            try
            {
                return this.call + "\t" + this.qsoDate + "\t" + this.timeOn + "\t" + this.band + "\t" + this.mode + "\t" + this.qslRcvd + "\t" + this.eqslQslRcvd + "\t" + this.lotwQslRcvd;
            }
            catch
            {
                return string.Empty;
            }
        }

       /// <summary>
       /// Copies the prefix, zone, name and continent data of a Country into this contact and marks
       /// it dirty; any exception is swallowed, so callers get no signal that the update stopped
       /// partway.
       /// </summary>
       public void SetCountry(Country country)
        {
            try
            {
                // Dxcc is assigned before the zones are parsed, so if CqZone or ItuZone is not an
                // integer, int.Parse throws, Dxcc keeps the new value, the remaining fields keep
                // their old ones and dirty is not set; a null country throws here, before anything
                // changes.
                this.Dxcc = country.Dxcc;
                // int.Parse accepts an optionally signed integer, so a zone text of "14" stores
                // 14, while empty or non-numeric text ends the method at this line.
                this.Cqz = int.Parse(country.CqZone);
                this.Ituz = int.Parse(country.ItuZone);
                // Country and continent are written to the fields directly rather than through
                // their properties, which has the same effect since those setters only store the
                // value.
                this.country = country.CountryName;
                this.cont = country.Continent;

                // Set last, so it is true only when every field above was updated.
                this.dirty = true;
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Not a [DataMember], so the data-contract form carries no tags; the setter stores
        /// whatever list it receives, including null, and Clone replaces it on the copy.
        /// </summary>
        public List<string> QsoTag
        {
            get
            {
                return this.qsoTag;
            }

            set
            {
                this.qsoTag = value;
            }
        }

        /// <summary>
        /// Raw text of the submission list; setting it directly bypasses the duplicate check and
        /// joining done by SetSubmissionStatus, so GetSubmissionStatus reads whatever was stored.
        /// </summary>
        [DataMember]
        public string SubmissionStatus
        {
            get { return this.submissionStatus; }
            set { this.submissionStatus = value; }
        }

        [DataMember]
        public string MyAntenna
        {
            get { return this.myAntenna; }
            set { this.myAntenna = value; }
        }

        [DataMember]
        public int TenTen
        {
            get { return this.tenTen; }
            set { this.tenTen = value; }
        }

        /// <summary>
        /// Raw comma-separated text; the credit methods read it by splitting on commas and rewrite
        /// it in trimmed upper case, so text stored here in lower case may fail the exact match in
        /// GetCreditGranted(string) until a Set or Remove call rebuilds it.
        /// </summary>
        [DataMember]
        public string CreditGranted
        {
            get { return this.creditGranted; }
            set { this.creditGranted = value; }
        }

        /// <summary>
        /// Raw comma-separated text of submitted award codes, read and rebuilt the same way as
        /// CreditGranted, including the exact-match caveat for GetCreditSubmitted(string).
        /// </summary>
        [DataMember]
        public string CreditSubmitted
        {
            get { return this.creditSubmitted; }
            set { this.creditSubmitted = value; }
        }

        [DataMember]
        public string TheClass
        {
            get { return this.theClass; }
            set { this.theClass = value; }
        }

        [DataMember]
        public string ArrlCheck
        {
            get { return this.arrlCheck; }
            set { this.arrlCheck = value; }
        }

        [DataMember]
        public string ArrlSect
        {
            get { return this.arrlSect; }
            set { this.arrlSect = value; }
        }

        [DataMember]
        public string AntPath
        {
            get { return this.antPath; }
            set { this.antPath = value; }
        }

        [DataMember]
        public bool QslUser
        {
            get { return this.qslUser; }
            set { this.qslUser = value; }
        }

        [DataMember]
        public bool EqslUser
        {
            get { return this.eqslUser; }
            set { this.eqslUser = value; }
        }

        [DataMember]
        public bool LotwUser
        {
            get { return this.lotwUser; }
            set { this.lotwUser = value; }
        }

        [DataMember]
        public QsoAction Action
        {
            get { return this.action; }
            set { this.action = value; }
        }

        /// <summary>
        /// A plain flag: of the methods here only SetCountry sets it, and nothing here clears it,
        /// so the caller that saves a contact must reset it.
        /// </summary>
        [DataMember]
        public bool Dirty
        {
            get { return this.dirty; }
            set { this.dirty = value; }
        }

        [DataMember]
        public string ErrorMessage
        {
            get { return this.errorMessage; }
            set { this.errorMessage = value; }
        }

        [DataMember]
        public int Sfi
        {
            get { return this.sfi; }
            set { this.sfi = value; }
        }

        [DataMember]
        public string Precedence
        {
            get { return this.precedence; }
            set { this.precedence = value; }
        }

        [DataMember]
        public string Rig
        {
            get { return this.rig; }
            set { this.rig = value; }
        }

        [DataMember]
        public string QsoRandom
        {
            get { return this.qsoRandom; }
            set { this.qsoRandom = value; }
        }

        [DataMember]
        public string PublicKey
        {
            get { return this.publicKey; }
            set { this.publicKey = value; }
        }

        [DataMember]
        public string PropMode
        {
            get { return this.propMode; }
            set { this.propMode = value; }
        }

        [DataMember]
        public int NrPings
        {
            get { return this.nrPings; }
            set { this.nrPings = value; }
        }

        /// <summary>
        /// Stored independently of ErrorMessage; nothing in this class keeps the flag and the
        /// message in step.
        /// </summary>
        [DataMember]
        public bool IsError
        {
            get { return this.isError; }
            set { this.isError = value; }
        }

        [DataMember]
        public string Pfx
        {
            get { return this.pfx; }
            set { this.pfx = value; }
        }

        [DataMember]
        public int NrBursts
        {
            get { return this.nrBursts; }
            set { this.nrBursts = value; }
        }

        [DataMember]
        public string CallsignUrl
        {
            get { return this.callsignUrl; }
            set { this.callsignUrl = value; }
        }

        [DataMember]
        public string HomepageUrl
        {
            get { return this.homepageUrl; }
            set { this.homepageUrl = value; }
        }

        /// <summary>
        /// Plain 64-bit identifier with no range check; a new contact holds zero until assigned.
        /// </summary>
        [DataMember]
        public long QsoId
        {
            get
            {
                return this.qsoId;
            }

            set
            {
                this.qsoId = value;
            }
        }

        [DataMember]
        public string Address
        {
            get
            {
                return this.address;
            }

            set
            {
                this.address = value;
            }
        }
        
        [DataMember]
        public string Age
        {
            get
            {
                return this.age;
            }

            set
            {
                this.age = value;
            }
        }
       
        [DataMember]
        public int AIndex
        {
            get
            {
                return this.aIndex;
            }

            set
            {
                this.aIndex = value;
            }
        }

        [DataMember]
        public int AntAz
        {
            get
            {
                return this.antAz;
            }

            set
            {
                this.antAz = value;
            }
        }

        [DataMember]
        public int AntEl
        {
            get
            {
                return this.antEl;
            }

            set
            {
                this.antEl = value;
            }
        }
       
        /// <summary>
        /// Printed joined to Mode with a slash in LogInformation and ShortLogInformation, and
        /// fourth column in ToCsv.
        /// </summary>
        [DataMember]
        public string Band 
        {
            get 
            {
                return this.band;
            }

            set
            {
                this.band = value;
            }
        }

        [DataMember]
        public string BandRx
        {
            get
            {
                return this.bandRx;
            }

            set
            {
                this.bandRx = value;
            }
        }

        /// <summary>
        /// First bracketed field in LogInformation and first column in ToCsv.
        /// </summary>
        [DataMember]
        public string Call
        {
            get
            {
                return this.call;
            }

            set
            {
                this.call = value;
            }
        }

        [DataMember]
        public string Cnty
        {
            get
            {
                return this.cnty;
            }

            set
            {
                this.cnty = value;
            }
        }
        
        [DataMember]
        public string Comment
        {
            get
            {
                return this.comment;
            }

            set
            {
                this.comment = value;
            }
        }
        
        [DataMember]
        public string Cont
        {
            get
            {
                return this.cont;
            }

            set
            {
                this.cont = value;
            }
        }
        
        [DataMember]
        public string ContactedOp
        {
            get
            {
                return this.contactedOp;
            }

            set
            {
                this.contactedOp = value;
            }
        }

        [DataMember]
        public string ContestId
        {
            get
            {
                return this.contestId;
            }

            set
            {
                this.contestId = value;
            }
        }

        /// <summary>
        /// SetCountry fills this from the Country's name along with Cont, Dxcc and both zones, so
        /// editing it alone can leave those fields describing a different country.
        /// </summary>
        [DataMember]
        public string Country
        {
            get
            {
                return this.country;
            }

            set
            {
                this.country = value;
            }
        }

        /// <summary>
        /// SetCountry stores the parsed CQ zone through this setter; a zone text that is not an
        /// integer leaves the old value here.
        /// </summary>
        [DataMember]
        public int Cqz
        {
            get
            {
                return this.cqz;
            }

            set
            {
                this.cqz = value;
            }
        }
        
        [DataMember]
        public int Distance
        {
            get
            {
                return this.distance;
            }

            set
            {
                this.distance = value;
            }
        }

        /// <summary>
        /// First value SetCountry assigns, so it can change even when the zone parsing that follows
        /// fails.
        /// </summary>
        [DataMember]
        public string Dxcc
        {
            get
            {
                return this.dxcc;
            }

            set
            {
                this.dxcc = value;
            }
        }
        
        [DataMember]
        public string EqCall
        {
            get
            {
                return this.eqCall;
            }

            set
            {
                this.eqCall = value;
            }
        }

        [DataMember]
        public string Email
        {
            get
            {
                return this.email;
            }

            set
            {
                this.email = value;
            }
        }

        [DataMember]
        public string EqslQslrdate
        {
            get
            {
                return this.eqslQslrdate;
            }

            set
            {
                this.eqslQslrdate = value;
            }
        }
                
        [DataMember]
        public string EqslQslsdate
        {
            get
            {
                return this.eqslQslsdate;
            }

            set
            {
                this.eqslQslsdate = value;
            }
        }
        
        /// <summary>
        /// Sixth column in ToCsv; its key in Columns is EQSL_QSL_RCVD, which GetProperty matches to
        /// this property.
        /// </summary>
        [DataMember]
        public string EqslQslRcvd
        {
            get
            {
                return this.eqslQslRcvd;
            }

            set
            {
                this.eqslQslRcvd = value;
            }
        }
        
        [DataMember]
        public string EqslQslSent
        {
            get
            {
                return this.eqslQslSent;
            }

            set
            {
                this.eqslQslSent = value;
            }
        }
                
        [DataMember]
        public int ForceInit
        {
            get
            {
                return this.forceInit;
            }

            set
            {
                this.forceInit = value;
            }
        }
        
        [DataMember]
        public string Freq
        {
            get
            {
                return this.freq;
            }

            set
            {
                this.freq = value;
            }
        }
        
        [DataMember]
        public string FreqRx
        {
            get
            {
                return this.freqRx;
            }

            set
            {
                this.freqRx = value;
            }
        }
        
        [DataMember]
        public string Gridsquare
        {
            get
            {
                return this.gridsquare;
            }

            set
            {
                this.gridsquare = value;
            }
        }
        
        [DataMember]
        public string Iota
        {
            get
            {
                return this.iota;
            }

            set
            {
                this.iota = value;
            }
        }
        
        [DataMember]
        public string IotaIslandId
        {
            get
            {
                return this.iotaIslandId;
            }

            set
            {
                this.iotaIslandId = value;
            }
        }
        
        /// <summary>
        /// SetCountry stores the parsed ITU zone here after Cqz; a failure on the CQ zone skips
        /// this assignment too.
        /// </summary>
        [DataMember]
        public int Ituz
        {
            get
            {
                return this.ituz;
            }

            set
            {
                this.ituz = value;
            }
        }
        
        [DataMember]
        public int KIndex
        {
            get
            {
                return this.kIndex;
            }

            set
            {
                this.kIndex = value;
            }
        }

        [DataMember]
        public string Lon
        {
            get
            {
                return this.lon;
            }

            set
            {
                this.lon = value;
            }
        }
        
        [DataMember]
        public string Lat
        {
            get
            {
                return this.lat;
            }

            set
            {
                this.lat = value;
            }
        }

        [DataMember]
        public string LotwQslrdate
        {
            get
            {
                return this.lotwQslrdate;
            }

            set
            {
                this.lotwQslrdate = value;
            }
        }
       
        [DataMember]
        public string LotwQslsdate
        {
            get
            {
                return this.lotwQslsdate;
            }

            set
            {
                this.lotwQslsdate = value;
            }
        }
        
        /// <summary>
        /// Last column in ToCsv and matched by the Columns key LOTW_QSL_RCVD.
        /// </summary>
        [DataMember]
        public string LotwQslRcvd
        {
            get
            {
                return this.lotwQslRcvd;
            }

            set
            {
                this.lotwQslRcvd = value;
            }
        }
        
        [DataMember]
        public string LotwQslSent
        {
            get
            {
                return this.lotwQslSent;
            }

            set
            {
                this.lotwQslSent = value;
            }
        }
       
        [DataMember]
        public int MaxBursts
        {
            get
            {
                return this.maxBursts;
            }

            set
            {
                this.maxBursts = value;
            }
        }
        
        [DataMember]
        public string MsShower
        {
            get
            {
                return this.msShower;
            }

            set
            {
                this.msShower = value;
            }
        }
        
        /// <summary>
        /// Joined after Band with a slash in the log text, and fifth column in ToCsv.
        /// </summary>
        [DataMember]
        public string Mode
        {
            get
            {
                return this.mode;
            }

            set
            {
                this.mode = value;
            }
        }
        
        [DataMember]
        public int MyCqZone
        {
            get
            {
                return this.myCqZone;
            }

            set
            {
                this.myCqZone = value;
            }
        }
        
        [DataMember]
        public string MyCity
        {
            get
            {
                return this.myCity;
            }

            set
            {
                this.myCity = value;
            }
        }
        
        [DataMember]
        public string MyCnty
        {
            get
            {
                return this.myCnty;
            }

            set
            {
                this.myCnty = value;
            }
        }
        
        [DataMember]
        public string MyCountry
        {
            get
            {
                return this.myCountry;
            }

            set
            {
                this.myCountry = value;
            }
        }

        [DataMember]
        public string MyGridsquare
        {
            get
            {
                return this.myGridsquare;
            }

            set
            {
                this.myGridsquare = value;
            }
        }
        
        [DataMember]
        public string MyIota
        {
            get
            {
                return this.myIota;
            }

            set
            {
                this.myIota = value;
            }
        }
        
        [DataMember]
        public string MyIotaIslandId
        {
            get
            {
                return this.myIotaIslandId;
            }

            set
            {
                this.myIotaIslandId = value;
            }
        }
        
        [DataMember]
        public int MyItuZone
        {
            get
            {
                return this.myItuZone;
            }

            set
            {
                this.myItuZone = value;
            }
        }
        
        [DataMember]
        public string MyLat
        {
            get
            {
                return this.myLat;
            }

            set
            {
                this.myLat = value;
            }
        }

        [DataMember]
        public string MyLon
        {
            get
            {
                return this.myLon;
            }

            set
            {
                this.myLon = value;
            }
        }
        
        [DataMember]
        public string MyName
        {
            get
            {
                return this.myName;
            }

            set
            {
                this.myName = value;
            }
        }
        
        [DataMember]
        public string MyPostalCode
        {
            get
            {
                return this.myPostalCode;
            }

            set
            {
                this.myPostalCode = value;
            }
        }
        
        [DataMember]
        public string MyRig
        {
            get
            {
                return this.myRig;
            }

            set
            {
                this.myRig = value;
            }
        }
        
        [DataMember]
        public string MySig
        {
            get
            {
                return this.mySig;
            }

            set
            {
                this.mySig = value;
            }
        }
        
        [DataMember]
        public string MySigInfo
        {
            get
            {
                return this.mySigInfo;
            }

            set
            {
                this.mySigInfo = value;
            }
        }

        [DataMember]
        public string MyState
        {
            get
            {
                return this.myState;
            }

            set
            {
                this.myState = value;
            }
        }
        
        [DataMember]
        public string MyStreet
        {
            get
            {
                return this.myStreet;
            }

            set
            {
                this.myStreet = value;
            }
        }

        [DataMember]
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }
        
        [DataMember]
        public string Notes
        {
            get
            {
                return this.notes;
            }

            set
            {
                this.notes = value;
            }
        }
        
        [DataMember]
        public string TheOperator
        {
            get
            {
                return this.theOperator;
            }

            set
            {
                this.theOperator = value;
            }
        }
        
        [DataMember]
        public string OwnerCallsign
        {
            get
            {
                return this.ownerCallsign;
            }

            set
            {
                this.ownerCallsign = value;
            }
        }      

        [DataMember]
        public string Programid
        {
            get
            {
                return this.programid;
            }

            set
            {
                this.programid = value;
            }
        }

        [DataMember]
        public string Programversion
        {
            get
            {
                return this.programversion;
            }

            set
            {
                this.programversion = value;
            }
        }
        
        [DataMember]
        public string Qslmsg
        {
            get
            {
                return this.qslmsg;
            }

            set
            {
                this.qslmsg = value;
            }
        }
        
        [DataMember]
        public string Qslrdate
        {
            get
            {
                return this.qslrdate;
            }

            set
            {
                this.qslrdate = value;
            }
        }
        
        [DataMember]
        public string Qslsdate
        {
            get
            {
                return this.qslsdate;
            }

            set
            {
                this.qslsdate = value;
            }
        }
        
        /// <summary>
        /// Fifth of the eight ToCsv columns counting from zero, after mode, and matched by the
        /// Columns key QSL_RCVD.
        /// </summary>
        [DataMember]
        public string QslRcvd
        {
            get
            {
                return this.qslRcvd;
            }

            set
            {
                this.qslRcvd = value;
            }
        }
            
        [DataMember]
        public string QslRcvdVia
        {
            get
            {
                return this.qslRcvdVia;
            }

            set
            {
                this.qslRcvdVia = value;
            }
        }
        
        [DataMember]
        public string QslSent
        {
            get
            {
                return this.qslSent;
            }

            set
            {
                this.qslSent = value;
            }
        }
        
        [DataMember]
        public string QslSentVia
        {
            get
            {
                return this.qslSentVia;
            }

            set
            {
                this.qslSentVia = value;
            }
        }
        
        [DataMember]
        public string QslVia
        {
            get
            {
                return this.qslVia;
            }

            set
            {
                this.qslVia = value;
            }
        }
        
        [DataMember]
        public string QsoComplete
        {
            get
            {
                return this.qsoComplete;
            }

            set
            {
                this.qsoComplete = value;
            }
        }
        
        /// <summary>
        /// First half of the numeric sort key in CompareTo; changing its width or format changes
        /// where contacts sort.
        /// </summary>
        [DataMember]
        public string QsoDate
        {
            get
            {
                return this.qsoDate;
            }

            set
            {
                this.qsoDate = value;
            }
        }
        
        [DataMember]
        public string QsoDateOff
        {
            get
            {
                return this.qsoDateOff;
            }

            set
            {
                this.qsoDateOff = value;
            }
        }

        [DataMember]
        public string Qth
        {
            get
            {
                return this.qth;
            }

            set
            {
                this.qth = value;
            }
        }
      
        [DataMember]
        public string RstRcvd
        {
            get
            {
                return this.rstRcvd;
            }

            set
            {
                this.rstRcvd = value;
            }
        }
       
        [DataMember]
        public string RstSent
        {
            get
            {
                return this.rstSent;
            }

            set
            {
                this.rstSent = value;
            }
        }
        
        [DataMember]
        public string SatMode
        {
            get
            {
                return this.satMode;
            }

            set
            {
                this.satMode = value;
            }
        }
        
        [DataMember]
        public string SatName
        {
            get
            {
                return this.satName;
            }

            set
            {
                this.satName = value;
            }
        }
        
        [DataMember]
        public string Sig
        {
            get
            {
                return this.sig;
            }

            set
            {
                this.sig = value;
            }
        }
        
        [DataMember]
        public string SigInfo
        {
            get
            {
                return this.sigInfo;
            }

            set
            {
                this.sigInfo = value;
            }
        }
                
        [DataMember]
        public string Srx
        {
            get
            {
                return this.srx;
            }

            set
            {
                this.srx = value;
            }
        }

       [DataMember]
        public string SrxString
        {
            get
            {
                return this.srxString;
            }

            set
            {
                this.srxString = value;
            }
        }

        [DataMember]
        public string State
        {
            get
            {
                return this.state;
            }

            set
            {
                this.state = value;
            }
        }

        [DataMember]
        public string StationCallsign
        {
            get
            {
                return this.stationCallsign;
            }

            set
            {
                this.stationCallsign = value;
            }
        }
        
        [DataMember]
        public string Stx
        {
            get
            {
                return this.stx;
            }

            set
            {
                this.stx = value;
            }
        }

        [DataMember]
        public string StxString
        {
            get
            {
                return this.stxString;
            }

            set
            {
                this.stxString = value;
            }
        }
        
        [DataMember]
        public string Swl
        {
            get
            {
                return this.swl;
            }

            set
            {
                this.swl = value;
            }
        }

        [DataMember]
        public string TimeOff
        {
            get
            {
                return this.timeOff;
            }

            set
            {
                this.timeOff = value;
            }
        }

        /// <summary>
        /// Second half of the numeric sort key in CompareTo, joined directly after QsoDate with no
        /// separator.
        /// </summary>
        [DataMember]
        public string TimeOn
        {
            get
            {
                return this.timeOn;
            }

            set
            {
                this.timeOn = value;
            }
        }

        [DataMember]
        public bool ValidatedCallsign
        {
            get
            {
                return this.validatedCallsign;
            }

            set
            {
                this.validatedCallsign = value;
            }
        }

        [DataMember]
        public bool ManualDateTime
        {
            get
            {
                return this.manualDateTime;
            }

            set
            {
                this.manualDateTime = value;
            }
        }
        
        [DataMember]
        public bool Mobile 
        {
            get
            {
                return this.mobile;
            }

            set
            {
                this.mobile = value;
            }
        }

        [DataMember]
        public bool Portable 
        {
            get
            {
                return this.portable;
            }

            set
            {
                this.portable = value;
            }
        }

        [DataMember]
        public bool Qrp 
        {
            get
            {
                return this.qrp;
            }

            set
            {
                this.qrp = value;
            }
        }

        [DataMember]
        public bool Contest
        {
            get
            {
                return this.contest;
            }

            set
            {
                this.contest = value;
            }
        }

        [DataMember]
        public string VuccGrids
        {
            get { return this.vuccGrids; }
            set { this.vuccGrids = value; }
        }

        [DataMember]
        public string UsacaCounties
        {
            get { return this.usacaCounties; }
            set { this.usacaCounties = value; }
        }

        /// <summary>
        /// Held as decimal, so values such as 0.5 are kept exactly rather than rounded as with a
        /// binary floating-point type.
        /// </summary>
        [DataMember]
        public decimal TxPwrDecimal
        {
            get { return this.txPwrDecimal; }
            set { this.txPwrDecimal = value; }
        }

        [DataMember]
        public string SubMode
        {
            get { return this.subMode; }
            set { this.subMode = value; }
        }

        [DataMember]
        public string BratavexRef
        {
            get { return this.bratavexRef; }
            set { this.bratavexRef = value; }
        }

        [DataMember]
        public string Skcc
        {
            get { return this.skcc; }
            set { this.skcc = value; }
        }

        [DataMember]
        public decimal RxPwrDecimal
        {
            get { return this.rxPwrDecimal; }
            set { this.rxPwrDecimal = value; }
        }

        [DataMember]
        public string QrzcomQsoUploadStatus
        {
            get { return this.qrzcomQsoUploadStatus; }
            set { this.qrzcomQsoUploadStatus = value; }
        }

        [DataMember]
        public string QrzcomQsoUploadDate
        {
            get { return this.qrzcomQsoUploadDate; }
            set { this.qrzcomQsoUploadDate = value; }
        }

        [DataMember]
        public string MyVuccGrids
        {
            get { return this.myVuccGrids; }
            set { this.myVuccGrids = value; }
        }

        [DataMember]
        public string MyUsacaCounties
        {
            get { return this.myUsacaCounties; }
            set { this.myUsacaCounties = value; }
        }

        [DataMember]
        public string MyBratavexRef
        {
            get { return this.myBratavexRef; }
            set { this.myBratavexRef = value; }
        }

        [DataMember]
        public string MyFists
        {
            get { return this.myFists; }
            set { this.myFists = value; }
        }

        [DataMember]
        public string HrdlogQsoUploadStatus
        {
            get { return this.hrdlogQsoUploadStatus; }
            set { this.hrdlogQsoUploadStatus = value; }
        }

        [DataMember]
        public string HrdlogQsoUploadDate
        {
            get { return this.hrdlogQsoUploadDate; }
            set { this.hrdlogQsoUploadDate = value; }
        }

        [DataMember]
        public string FistsCc
        {
            get { return this.fistsCc; }
            set { this.fistsCc = value; }
        }

        [DataMember]
        public string Fists
        {
            get { return this.fists; }
            set { this.fists = value; }
        }

        [DataMember]
        public string AwardGranted
        {
            get { return this.awardGranted; }
            set { this.awardGranted = value; }
        }

        [DataMember]
        public string AwardSubmitted
        {
            get { return this.awardSubmitted; }
            set { this.awardSubmitted = value; }
        }

        [DataMember]
        public string ClubLogQsoUploadStatus
        {
            get { return this.clubLogQsoUploadStatus; }
            set { this.clubLogQsoUploadStatus = value; }
        }

        [DataMember]
        public string ClubLogQsoUploadDate
        {
            get { return this.clubLogQsoUploadDate; }
            set { this.clubLogQsoUploadDate = value; }
        }

        /// <summary>
        /// Plain text with no helper methods here; unlike the credit lists, nothing in this class
        /// splits or rebuilds it.
        /// </summary>
        [DataMember]
        public string QsoAwards
        {
            get { return this.qsoAwards; }
            set { this.qsoAwards = value; }
        }

        /// <summary>
        /// MemberwiseClone copies every field, so the copy shares the original's strings, which
        /// cannot change, and gets its own copies of the numbers, flags and decimals.
        /// </summary>
        public virtual object Clone()
        {
            QSO copy = this.MemberwiseClone() as QSO;
            // Replaces the shared list reference with a new empty list, so the copy starts with no
            // tags rather than the original's, and neither list sees the other's changes.
            copy.QsoTag = new List<string>();
            return copy;
        }

        /// <summary>
        /// Reports Submitted when the sponsor's enum name appears anywhere in the stored text and
        /// NotSent otherwise, including when reading the text throws, as it does for a null
        /// SubmissionStatus.
        /// </summary>
        public SubmissionStatusEnum GetSubmissionStatus(SubmissionTypeEnum awardSponsor)
        {
            try
            {
                // The check is a substring search on the whole text, not a match on one entry, so
                // a sponsor name that is part of another stored name also counts: with stored
                // "ABC" a sponsor named "AB" reads as Submitted.
                if (this.submissionStatus.Contains(awardSponsor.ToString()))
                {
                    return SubmissionStatusEnum.Submitted;
                }

                return SubmissionStatusEnum.NotSent;
            }
            catch
            {
                return SubmissionStatusEnum.NotSent;
            }
        }

        /// <summary>
        /// Adds the sponsor's name to the list for Submitted and removes it for any other status;
        /// there is no catch here, so a null SubmissionStatus throws to the caller.
        /// </summary>
        public void SetSubmissionStatus(SubmissionTypeEnum awardSponsor, SubmissionStatusEnum status)
        {
            if (status == SubmissionStatusEnum.Submitted)
            {
                // RemoveEmptyEntries drops blanks left by doubled or trailing commas, so stored
                // "A,,B," splits into A and B and is later written back as "A,B".
                List<string> submitted = new List<string>(this.submissionStatus.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                
                foreach (string submitSponsor in submitted)
                {
                    // Exact, case-sensitive match against the enum name; if the name is already
                    // present the stored text is left untouched, with no rebuild.
                    if (submitSponsor == awardSponsor.ToString())
                    {
                        return;
                    }
                }

                submitted.Add(awardSponsor.ToString());

                // The text is rebuilt from the list, so stored "A,B" plus sponsor C becomes
                // "A,B,C", with the new name last.
                this.submissionStatus = string.Empty;
                // Despite its name, this flag turns true after the first entry is written, so a
                // comma is added only between entries and never at the start or end.
                var first = false;
                foreach (string submitSponsor in submitted)
                {
                    if (first)
                    {
                        this.submissionStatus += ",";                       
                    }

                    this.submissionStatus += submitSponsor;
                    first = true;
                }
            }
            else
            {
                // Every status other than Submitted removes the sponsor; every exact occurrence is
                // skipped and the rest is rejoined, so "A,C,A" with sponsor A becomes "C", while
                // an absent sponsor only normalises the commas.
                List<string> submitted = new List<string>(this.submissionStatus.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                this.submissionStatus = string.Empty;
                var first = false;
                foreach (string submitSponsor in submitted)
                {
                    if (submitSponsor == awardSponsor.ToString())
                    {                     
                        continue;
                    }

                    if (first)
                    {
                        this.submissionStatus += ",";
                    }

                    this.submissionStatus += submitSponsor;
                    first = true;
                }
            }
        }
        
        /// <summary>
        /// Adds each award in turn through the single-award overload, so duplicates within the list
        /// or against stored entries are skipped; a null list throws, since this overload has no
        /// catch.
        /// </summary>
        public void SetCreditSubmitted(List<string> awards)
        {
            foreach (string award in awards)
            {
                this.SetCreditSubmitted(award); 
            }
        }

        /// <summary>
        /// Appends an award code to CreditSubmitted unless an entry already matches it, ignoring
        /// case and surrounding spaces, then rewrites the whole list in normalised form; any
        /// exception is swallowed.
        /// </summary>
        public void SetCreditSubmitted(string award)
        {
            try
            {
                List<string> submitted = new List<string>(this.creditSubmitted.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                
                foreach (string awd in submitted)
                {
                    // Both sides are trimmed and upper-cased, so stored "x1" already counts as a
                    // match for " X1 " and nothing is added.
                    if (awd.Trim().ToUpper() == award.Trim().ToUpper())
                    {
                        return;
                    }
                }

                // The award is added as given and normalised only in the rebuild below, so stored
                // "x1, y2" plus "z3" becomes "X1,Y2,Z3", normalising the old entries as well.
                submitted.Add(award);

                this.creditSubmitted = string.Empty;
                var first = false;
                foreach (string awd in submitted)
                {
                    if (first)
                    {
                        this.creditSubmitted += ",";
                    }

                    this.creditSubmitted += awd.Trim().ToUpper();
                    first = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the entries exactly as stored, without trimming or case change, so stored "X1,
        /// Y2" yields "X1" and " Y2"; reading a null CreditSubmitted returns an empty list.
        /// </summary>
        public List<string> GetCreditSubmitted()
        {
            try
            {
                return new List<string>(this.creditSubmitted.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Returns the submitted codes that belong to the sponsor's awards, as found in the award
        /// list's GetBySponsor result.
        /// </summary>
        public List<string> GetCreditSubmitted(AwardSponsorEnum sponsor, Awards awardList)
        {
            List<string> award = new List<string>();

            try
            {
            List<string> submitted = new List<string>(this.creditSubmitted.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (Award element in awardList.GetBySponsor(sponsor))
            {
                foreach (string awd in submitted)
                {
                    // Each stored code is matched by substring against each award code, ignoring
                    // case and spaces, so a code is added once for every award code containing it:
                    // stored "XY" against award codes "XY1" and "XY2" appears twice.
                    if (element.AwardCode.Trim().ToUpper().Contains(awd.Trim().ToUpper()))
                    {
                        award.Add(awd.Trim().ToUpper());
                    }
                }
            }

            return award;
            }
            catch
            {
                // If anything throws partway, the codes collected so far are returned rather than
                // an empty list.
                return award;
            }
        }

        /// <summary>
        /// Tells whether a code is in CreditSubmitted; only the argument is trimmed and
        /// upper-cased, while stored entries are compared as they are.
        /// </summary>
        public bool GetCreditSubmitted(string award)
        {
            try
            {
                List<string> submitted = new List<string>(this.creditSubmitted.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                // A list built by the Set and Remove methods is already upper case, so stored
                // "X1,Y2" with " y2" gives true; stored "x1", set through the property and never
                // rebuilt, gives false for "X1".
                if (submitted.Contains(award.Trim().ToUpper()))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                // Also the result for a null award or a null CreditSubmitted, both of which throw
                // inside the try.
                return false;
            }
        }

        /// <summary>
        /// Rebuilds CreditSubmitted without every entry matching the award, ignoring case and
        /// spaces, and normalises the entries kept; stored "x1,Y2,X1" with "x1" becomes "Y2".
        /// </summary>
        public void RemoveCreditSubmitted(string award)
        {
            try
            {
                List<string> submitted = new List<string>(this.creditSubmitted.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                this.creditSubmitted = string.Empty;
                var first = false;
                foreach (string awd in submitted)
                {
                    // Skipping rather than stopping at the first match removes every duplicate of
                    // the code.
                    if (awd.Trim().ToUpper() == award.Trim().ToUpper())
                    {
                        continue;
                    }

                    if (first)
                    {
                        this.creditSubmitted += ",";
                    }

                    this.creditSubmitted += awd.Trim().ToUpper();
                    first = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as the submitted overload: entries come back as stored, blanks removed but not
        /// trimmed or upper-cased.
        /// </summary>
        public List<string> GetCreditGranted()
        {
            try
            {
                return new List<string>(this.creditGranted.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
            catch
            {
                return new List<string>();
            }
        }
        
        /// <summary>
        /// Exact match of the trimmed, upper-cased argument against the stored entries, so it
        /// relies on CreditGranted being in the form the Set and Remove methods write.
        /// </summary>
        public bool GetCreditGranted(string award)
        {
            try
            {
                List<string> granted = new List<string>(this.creditGranted.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                if (granted.Contains(award.Trim().ToUpper()))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Granted counterpart of the sponsor filter above, with the same substring matching,
        /// possible repeats and partial result on exception.
        /// </summary>
        public List<string> GetCreditGranted(AwardSponsorEnum sponsor, Awards awardList)
        {
            List<string> award = new List<string>();

            try
            {
                List<string> granted = new List<string>(this.creditGranted.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));

                foreach (Award element in awardList.GetBySponsor(sponsor))
                {
                    foreach (string awd in granted)
                    {
                        if (element.AwardCode.Trim().ToUpper().Contains(awd.Trim().ToUpper()))
                        {
                            award.Add(awd.Trim().ToUpper());
                        }
                    }
                }

                return award;
            }
            catch
            {
                return award;
            }
        }

        /// <summary>
        /// Adds an award code to CreditGranted in normalised form and then clears it from
        /// CreditSubmitted, so a code moves from submitted to granted in one call.
        /// </summary>
        public void SetCreditGranted(string award)
        {
            try
            {
            List<string> granted = new List<string>(this.creditGranted.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                
                foreach (string awd in granted)
                {
                    // An already granted code ends the method here, before the call to
                    // RemoveCreditSubmitted, so any submitted entry for that code stays as it was.
                    if (awd.Trim().ToUpper() == award.Trim().ToUpper())
                    {
                        return;
                    }
                }

                // Added as given and upper-cased with the rest in the rebuild: stored "x1" plus
                // "y2" becomes "X1,Y2".
                granted.Add(award);

                this.creditGranted = string.Empty;
                var first = false;
                foreach (string awd in granted)
                {
                    if (first)
                    {
                        this.creditGranted += ",";
                    }

                    this.creditGranted += awd.Trim().ToUpper();
                    first = true;
                }

                // Runs after the granted list is rewritten, so granting "x1" with CreditSubmitted
                // "X1,Y2" leaves CreditGranted holding X1 and CreditSubmitted "Y2".
                this.RemoveCreditSubmitted(award);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes every matching code from CreditGranted, ignoring case and spaces; it does not
        /// put the code back into CreditSubmitted.
        /// </summary>
        public void RemoveCreditGranted(string award)
        {
            try
            {
                List<string> granted = new List<string>(this.creditGranted.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                this.creditGranted = string.Empty;
                var first = false;
                foreach (string awd in granted)
                {
                    if (awd.Trim().ToUpper() == award.Trim().ToUpper())
                    {
                        continue;
                    }

                    if (first)
                    {
                        this.creditGranted += ",";
                    }

                    this.creditGranted += awd.Trim().ToUpper();
                    first = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Grants each award through the single-award overload, so each newly granted code also
        /// leaves CreditSubmitted; a null list throws, since this loop has no catch.
        /// </summary>
        public void SetCreditGranted(List<string> awards)
        {
            foreach (string award in awards)
            {
                this.SetCreditGranted(award);
            }
        }

        /// <summary>
        /// A grid column key and the QSO property it shows: Description is the property's name
        /// (the key matched without underscores, ignoring case), Name the key. A key that names
        /// no property is kept as it is.
        /// </summary>
        public ColumnProperty GetProperty(string key)
        {
            // Underscores are removed before matching, so "EQSL_QSL_RCVD" becomes "EQSLQSLRCVD",
            // which matches the property EqslQslRcvd; a null key throws here.
            string wanted = key.Replace("_", string.Empty);
            // GetType reads the runtime type, so a subclass's public properties can match too, and
            // the first name that matches ends the search.
            foreach (var property in GetType().GetProperties())
            {
                if (string.Equals(property.Name, wanted, StringComparison.OrdinalIgnoreCase))
                    return new ColumnProperty { Name = key, Description = property.Name };
            }
            // With key "MY_X", which names no property after removing underscores, both Name and
            // Description are "MY_X".
            return new ColumnProperty { Name = key, Description = key };
        }

        /// <summary>
        /// Result holder for GetProperty, which sets both values together in each case.
        /// </summary>
        public class ColumnProperty
        {
            public string Name { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Log table columns that queries name (ADIF field names).
        /// </summary>
        public static class Columns
        {
            /// <summary>
            /// Each value equals its constant's name, and each resolves through GetProperty to a
            /// property here, such as QSL_SENT to QslSent and LOTW_QSL_SENT to LotwQslSent.
            /// </summary>
            public const string QSL_RCVD = "QSL_RCVD";
            public const string QSL_SENT = "QSL_SENT";
            public const string EQSL_QSL_RCVD = "EQSL_QSL_RCVD";
            public const string EQSL_QSL_SENT = "EQSL_QSL_SENT";
            public const string LOTW_QSL_RCVD = "LOTW_QSL_RCVD";
            public const string LOTW_QSL_SENT = "LOTW_QSL_SENT";
        }
    }
}
