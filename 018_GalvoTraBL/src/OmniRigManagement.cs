/*
 * Connects the application to the OmniRig COM server through one static session. StartOmniRig
 * creates the engine and hands the event subscription to a BackgroundWorker, which registers a
 * sink, caches Rig1 and Rig2, replays their status and parameters, and may switch to rig 2; Rig1
 * and Rig2 stay null until that worker has run. Sink callbacks are re-raised through this class's
 * own static events, and ChangeRig builds a RadioInformation snapshot from GetRadioInformation and
 * the rig mode before raising CatInformationUpdatedEvent. UpdateFrequency, UpdateRigMode and
 * UpdateSatelliteUp write to whichever rig SelectedRig names, and an InvalidCastException from
 * those writes ends the session through StopOmniRig with the timeout flag set.
 */
using System.ComponentModel;
using OmniRig;
using System;
using static GalvoTra.Common.LogWriter;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using System.Threading;
using GalvoTra.Common;
using GalvoTra.Storage;
using GalvoTra.BE;
using System.Globalization;

namespace GalvoTra.BL
{
    /// <summary>
    /// Every member is static, so the process holds one set of engine, rig, cookie and selection
    /// fields, and every caller reads and writes that same set.
    /// </summary>
    public static class OmniRigManagement
    {
        /// <summary>
        /// Only ever set to zero in this class: once in StartOmniRig and again whenever ChangeRig
        /// reads a non-zero frequency from the selected rig. Being public, it can be read or
        /// changed from outside.
        /// </summary>
        public static int failureCount = 0;

        /// <summary>
        /// Selects the target of every write. Value 1 means Rig1, and the setters and
        /// GetRadioInformation treat any other value as Rig2 through their else branches. ChangeRig
        /// stores any number here, but only 1 or 2 makes it publish an update.
        /// </summary>
        public static int SelectedRig = 1;

        #region Event Handlers

        /// <summary>
        /// The first argument tells whether the rig link is up; the second marks a disconnection
        /// caused by StopOmniRig(true). Raised when the sink reports a change, when ChangeRig first
        /// reads a frequency while Storage.CATRunning is false, and from StopOmniRig.
        /// </summary>
        public delegate void CommConnectedHandler(bool connected, bool timeout);
        public static event CommConnectedHandler CommConnectedEvent;
        /// <summary>
        /// Raised with a RadioInformation snapshot, either forwarded from the sink or built by
        /// ChangeRig with its Updated flag set to true.
        /// </summary>
        public delegate void CATInformationUpdatedHandler(RadioInformation radioInformation);
        public static event CATInformationUpdatedHandler CatInformationUpdatedEvent;
        /// <summary>
        /// Carries the rig number passed in by the sink's rig-changed callback, which is logged and
        /// then forwarded unchanged.
        /// </summary>
        public delegate void CATInformationRigChangedHandler(int rigNumber);
        public static event CATInformationRigChangedHandler CATInformationRigChangedEvent;
        #endregion

        /// <summary>
        /// Null until StartOmniRig creates it and null again after StopOmniRig. ShowOmniRig,
        /// UpdateFrequency and UpdateSatelliteUp use null to mean that no session is open.
        /// </summary>
        public static OmniRigX OmniRigEngine = null;
        /// <summary>
        /// Cached from the engine by the worker only after the event sink has been advised and 150
        /// ms have passed. Code that uses these fields before then throws NullReferenceException,
        /// which each caller's catch block logs.
        /// </summary>
        public static RigX Rig1 = null;
        public static RigX Rig2 = null;
        #region Private variables

        /// <summary>
        /// Created anew on every StartOmniRig call. RunWorkerAsync returns at once, so StartOmniRig
        /// returns before the rigs are cached.
        /// </summary>
        private static BackgroundWorker _threadWorker;
        /// <summary>
        /// Milliseconds slept after each rig write in UpdateFrequency and UpdateRigMode. The worker
        /// copies it from Storage once; until then it is 0 and no pause happens.
        /// </summary>
        private static int _delayBetweenCommands;
        /// <summary>
        /// Cookie from Advise that identifies this sink's subscription; StopOmniRig passes it to
        /// Unadvise to end that subscription.
        /// </summary>
        private static int _currentCookie;
        /// <summary>
        /// Found on the engine for the IOmniRigXEvents interface. It stays null until the worker
        /// runs, and StopOmniRig skips Unadvise while it is null.
        /// </summary>
        private static IConnectionPoint _omnirigConnectionPoint;
        #endregion

        #region Declaration
        /// <summary>
        /// Check if OmniRig is installed in system
        /// </summary>
        /// <returns></returns>
        public static bool IsOmnirigInstalled()
        {
            try
            {
                // Looks up the COM class by the CLSID in the constant and tries to create it. Any
                // failure, such as an unregistered class, a malformed GUID or an activation error,
                // lands in the catch and yields false. The created instance serves only as a probe
                // and is not stored in OmniRigEngine.
                Type type = Marshal.GetTypeFromCLSID(new Guid(Log4OMStrings.OMNIRIG_GUID));
                OmniRigX omniRigEngine = (OmniRigX)Activator.CreateInstance(type);
                return true;
            }
            catch 
            {
                return false;
            }

        }
        #region Start/Show
        /// <summary>
        /// Start connection with OmniRig
        /// </summary>
        public static void StartOmniRig()
        {
            // Refuses to start only when a different CAT program is selected and Storage reports a
            // connection. With no connection, OmniRig starts even if another CAT program is
            // selected.
            if (Storage.Storage.TheUserConfiguration.SelectedCat != CatSoftwareEnum.OmniRig && Storage.Storage.Connected)
            {
                Common.LogWriter.Write(Log4OMStrings.STARTING_CAT_MANDATORY, Common.LogWriter.Log4OmLogLevel.Warn);
                return;
            }
            try
            {
                Common.LogWriter.Write(Log4OMStrings.STARTING_CAT, Common.LogWriter.Log4OmLogLevel.Warn);

                // Clears the failure count before the new session, then creates the engine on the
                // calling thread. The worker reads OmniRigEngine from this field, so it must be
                // assigned before RunWorkerAsync.
                failureCount = 0;
                OmniRigEngine = new OmniRigX();

                // Connection setup runs on a pool thread. Callers that need Rig1 or Rig2 right
                // after StartOmniRig may find them still null.
                _threadWorker = new BackgroundWorker();
                _threadWorker.WorkerSupportsCancellation = true;
                _threadWorker.DoWork += new DoWorkEventHandler(_threadWorker_DoWork);
                _threadWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // Only exceptions thrown while creating the engine or starting the worker reach
                // this point; failures inside the worker are logged by the worker's own handler.
                Common.LogWriter.Write(Log4OMStrings.ERROR_ON_START_CAT, ex);
            }
        }
        /// <summary>
        /// Worker thread for start connection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void _threadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The sink receives OmniRig's COM callbacks. Its three events are wired to private
                // handlers here, and those handlers re-raise through this class's public static
                // events, so subscribers attach to OmniRigManagement and never to the sink.
                OmniRigSinkClass omniRigSinkClass = new OmniRigSinkClass();
                omniRigSinkClass.CommConnectedEvent += new OmniRigSinkClass.CommConnectedHandler(omniRigSinkClass_CommConnectedEvent);
                omniRigSinkClass.CatInformationUpdatedEvent += new OmniRigSinkClass.CATInformationUpdatedHandler(omniRigSinkClass_CatInformationUpdatedEvent);
                omniRigSinkClass.CATInformationRigChangedEvent += new OmniRigSinkClass.CATInformationRigChangedHandler(omniRigSinkClass_CATInformationRigChangedEvent);
                // The cast queries the COM object for IConnectionPointContainer.
                // FindConnectionPoint locates the outgoing interface by its GUID, and Advise
                // registers the sink and returns the cookie that StopOmniRig needs to unsubscribe.
                IConnectionPointContainer connectionPointCointainer = (IConnectionPointContainer)OmniRigEngine;
                Guid eventGuid = typeof(IOmniRigXEvents).GUID;
                connectionPointCointainer.FindConnectionPoint(ref eventGuid, out _omnirigConnectionPoint);
                _omnirigConnectionPoint.Advise(omniRigSinkClass, out _currentCookie);

                // Strange case OmniRig may not be started after that connection has been started
                Thread.Sleep(150);
                // The rig objects are read only after the subscription and the wait. All later
                // reads in this class go through these cached fields, except UpdateSatelliteUp,
                // which asks the engine directly.
                Rig1 = OmniRigEngine.Rig1;
                Rig2 = OmniRigEngine.Rig2;
                // Calls the sink's own callbacks for both rigs, first StatusChange and then, after
                // another 150 ms, ParamsChange with a params argument of 0. The current state
                // therefore travels through the same handlers and events as a live notification.
                omniRigSinkClass.StatusChange(1);
                omniRigSinkClass.StatusChange(2);
                Thread.Sleep(150);
                omniRigSinkClass.ParamsChange(1, 0);
                omniRigSinkClass.ParamsChange(2, 0);

                // Captured once per start, so a change to Storage.DelayBetweenCommands takes
                // effect only after the next StartOmniRig.
                _delayBetweenCommands = Storage.Storage.DelayBetweenCommands;

                // Falls back to rig 2 only when rig 1 is disabled, not configured or not
                // responding, and rig 2 is online. In every other case SelectedRig keeps its
                // current value and ChangeRig is not called here.
                if (Rig1.Status == RigStatusX.ST_DISABLED || Rig1.Status == RigStatusX.ST_NOTCONFIGURED || Rig1.Status == RigStatusX.ST_NOTRESPONDING)
                {
                    if (Rig2.Status == RigStatusX.ST_ONLINE)
                    {
                        ChangeRig(2);
                    }
                }
                // The started message is written only when every step above has completed without
                // throwing.
                Common.LogWriter.Write(Log4OMStrings.CAT_STARTED, Common.LogWriter.Log4OmLogLevel.Warn);
            }
            catch (Exception ex)
            {
                // Any failure in the subscription or the rig reads ends the worker here; the
                // engine stays assigned while the rigs may remain null.
                Common.LogWriter.Write(Log4OMStrings.ERROR_ON_START_CAT_WORKER, ex);
            }
        }
        /// <summary>
        /// Handler for rig value changes
        /// </summary>
        /// <param name="rigNumber"></param>
        private static void omniRigSinkClass_CATInformationRigChangedEvent(int rigNumber)
        {
            try
            {
                // The rig number is appended to the log message, then passed unchanged to the
                // public event when it has subscribers.
                Common.LogWriter.Write(Log4OMStrings.RIG_CHANGED + rigNumber.ToString(), LogWriter.Log4OmLogLevel.Debug);
                CATInformationRigChangedEvent?.Invoke(rigNumber);
            }
            catch (Exception ex)
            {
                // An exception thrown by a subscriber of CATInformationRigChangedEvent is caught
                // and logged here, so it does not travel back into the sink.
                Common.LogWriter.Write(Log4OMStrings.ERROR_ON_RIG_CHANGE, ex);
            }
        }
        /// <summary>
        /// Change active Rig for CAT Requests
        /// </summary>
        /// <param name="RigNumber"></param>
        public static void ChangeRig(int RigNumber)
        {
            try
            {
                // The selection is stored before any rig is read. If the read below fails, later
                // writes still go to the new rig number.
                SelectedRig = RigNumber;

                try
                {
                    if (RigNumber == 1)
                    {
                        // Returns kHz values with the VFO offsets already added. It returns an
                        // empty RadioInformation if reading the rig throws, so all three VFO
                        // fields are zero and no connected event follows.
                        RadioInformation radioInfo = GetRadioInformation(RigNumber);

                        // Any non-zero VFO value counts as proof that the rig answers. The failure
                        // count is reset each time, but the connected event is raised only while
                        // Storage.CATRunning is false.
                        if (radioInfo.VfoA != 0 || radioInfo.VfoB != 0 || radioInfo.VfoUndefined != 0)
                        {
                            OmniRigManagement.failureCount = 0;
                            // so we start without active DB connection
                            if (!Storage.Storage.CATRunning)
                            {
                                CommConnectedEvent?.Invoke(true, false);
                            }
                        }

                        // Translates the rig's mode into a display string and a log mode; for
                        // example, PM_CW_U gives Mode CW_U and ModeForLog CW. A mode outside the
                        // eight cases leaves both fields at the values GetRadioInformation left in
                        // the object.
                        switch (Rig1.Mode)
                        {
                            case RigParamX.PM_AM:
                                radioInfo.Mode = Log4OMStrings.AM;
                                radioInfo.ModeForLog = Log4OMStrings.ANY;
                                break;
                            case RigParamX.PM_CW_L:
                                radioInfo.Mode = Log4OMStrings.CW_L;
                                radioInfo.ModeForLog = Log4OMStrings.CW;
                                break;
                            case RigParamX.PM_CW_U:
                                radioInfo.Mode = Log4OMStrings.CW_U;
                                radioInfo.ModeForLog = Log4OMStrings.CW;
                                break;
                            case RigParamX.PM_DIG_L:
                                radioInfo.Mode = Log4OMStrings.DIG_L;
                                radioInfo.ModeForLog = Log4OMStrings.RTTY;
                                break;
                            case RigParamX.PM_DIG_U:
                                radioInfo.Mode = Log4OMStrings.DIG_U;
                                radioInfo.ModeForLog = Log4OMStrings.RTTY;
                                break;
                            case RigParamX.PM_FM:
                                radioInfo.Mode = Log4OMStrings.FM;
                                radioInfo.ModeForLog = Log4OMStrings.ANY;
                                break;
                            case RigParamX.PM_SSB_L:
                                radioInfo.Mode = Log4OMStrings.SSB_L;
                                radioInfo.ModeForLog = Log4OMStrings.RTTY;
                                break;
                            case RigParamX.PM_SSB_U:
                                radioInfo.Mode = Log4OMStrings.SSB_U;
                                radioInfo.ModeForLog = Log4OMStrings.RTTY;
                                break;
                        }
                        // Marks the snapshot as fresh and publishes it even when every VFO value
                        // is zero.
                        radioInfo.Updated = true;
                        CatInformationUpdatedEvent?.Invoke(radioInfo);
                    }
                    // Same steps as for rig 1, but reading Rig2. A number other than 1 or 2
                    // matches neither block, so only the closing log line runs.
                    if (RigNumber == 2)
                    {
                        RadioInformation radioInfo = GetRadioInformation(RigNumber);

                        if (radioInfo.VfoA != 0 || radioInfo.VfoB != 0 || radioInfo.VfoUndefined != 0)
                        {
                            OmniRigManagement.failureCount = 0;
                            // so we start without active DB connection
                            if (!Storage.Storage.CATRunning)
                            {
                                CommConnectedEvent?.Invoke(true, false);
                            }
                        }

                        // Same mode mapping as for rig 1, applied to Rig2.Mode.
                        switch (Rig2.Mode)
                        {
                            case RigParamX.PM_AM:
                                radioInfo.Mode = Log4OMStrings.AM;
                                radioInfo.ModeForLog = Log4OMStrings.ANY;
                                break;
                            case RigParamX.PM_CW_L:
                                radioInfo.Mode = Log4OMStrings.CW_L;
                                radioInfo.ModeForLog = Log4OMStrings.CW;
                                break;
                            case RigParamX.PM_CW_U:
                                radioInfo.Mode = Log4OMStrings.CW_U;
                                radioInfo.ModeForLog = Log4OMStrings.CW;
                                break;
                            case RigParamX.PM_DIG_L:
                                radioInfo.Mode = Log4OMStrings.DIG_L;
                                radioInfo.ModeForLog = Log4OMStrings.RTTY;
                                break;
                            case RigParamX.PM_DIG_U:
                                radioInfo.Mode = Log4OMStrings.DIG_U;
                                radioInfo.ModeForLog = Log4OMStrings.RTTY;
                                break;
                            case RigParamX.PM_FM:
                                radioInfo.Mode = Log4OMStrings.FM;
                                radioInfo.ModeForLog = Log4OMStrings.ANY;
                                break;
                            case RigParamX.PM_SSB_L:
                                radioInfo.Mode = Log4OMStrings.SSB_L;
                                radioInfo.ModeForLog = Log4OMStrings.RTTY;
                                break;
                            case RigParamX.PM_SSB_U:
                                radioInfo.Mode = Log4OMStrings.SSB_U;
                                radioInfo.ModeForLog = Log4OMStrings.RTTY;
                                break;
                        }
                        // Same publication as for rig 1, this time for the rig 2 snapshot.
                        radioInfo.Updated = true;
                        CatInformationUpdatedEvent?.Invoke(radioInfo);

                    }
                }
                catch (Exception ex )
                {
                    // The inner catch keeps a read or subscriber failure from skipping the closing
                    // log line, and it adds the rig number to the error.
                    LogWriter.Write(Log4OMStrings.ERROR_GETTING_RADIO_INFO + RigNumber.ToString(), ex);
                }

                // The rig-changed message is written whether or not reading the radio information
                // succeeded.
                Common.LogWriter.Write(Log4OMStrings.RIG_CHANGED_TO + RigNumber.ToString(), Common.LogWriter.Log4OmLogLevel.Warn);
            }
            catch (Exception ex)
            {
                // The outer catch logs anything thrown outside the inner block, such as a failure
                // of the logging call above.
                LogWriter.Write(Log4OMStrings.ERROR_ON_RIG_CHANGE + RigNumber.ToString(), ex);
            }
        }
        /// <summary>
        /// Handler for information data changes
        /// </summary>
        /// <param name="radioInformation"></param>
        private static void omniRigSinkClass_CatInformationUpdatedEvent(RadioInformation radioInformation)
        {
            try
            {
                // Forwards only when something is subscribed, and the debug log line is written
                // only in that case.
                if (CatInformationUpdatedEvent != null)
                {
                    CatInformationUpdatedEvent(radioInformation);
                    Common.LogWriter.Write(Log4OMStrings.CAT_INFORMATION_UPDATED + radioInformation.VfoA.ToString() + Log4OMStrings.NEW_VALUE + radioInformation.VfoA.ToString() + Log4OMStrings.MODE + radioInformation.Mode + Log4OMStrings.MODE + radioInformation.ModeForLog, Common.LogWriter.Log4OmLogLevel.Debug);
                }
            }
            catch (Exception ex)
            {
                // A subscriber exception is caught and logged here, so it does not travel back
                // into the COM callback.
                LogWriter.Write(Log4OMStrings.ERROR_ON_CAT_INFO_CHANGED, ex);
            }

        }
        /// <summary>
        /// Handler for connection status change
        /// </summary>
        /// <param name="connected"></param>
        private static void omniRigSinkClass_CommConnectedEvent(bool connected, bool timeout)
        {
            try
            {
                // The connected and timeout flags from the sink are passed on unchanged.
                CommConnectedEvent?.Invoke(connected, timeout);
            }
            catch (Exception ex)
            {
                // A subscriber exception is caught and logged here, so it does not travel back
                // into the sink.
                LogWriter.Write(Log4OMStrings.ERROR_ON_COMM_CONNECTED_CHANGED, ex);
            }

        }
        /// <summary>
        /// Open the OmniRig configuration window
        /// </summary>
        public static void ShowOmniRig()
        {
            try
            {
                // Starts a session on demand. Engine creation in StartOmniRig is synchronous, so
                // the dialog can open even while the worker is still subscribing. If StartOmniRig
                // returns early or fails, the engine stays null and the property write below
                // throws into the catch.
                if (OmniRigEngine == null)
                {
                    StartOmniRig();
                }
                Common.LogWriter.Write(Log4OMStrings.SHOW_OMNIRIG, Common.LogWriter.Log4OmLogLevel.Warn);
                // Sets the engine's DialogVisible property to true.
                OmniRigEngine.DialogVisible = true;
            }
            catch (Exception ex)
            {
                // Also reached when the engine is still null because StartOmniRig returned early
                // or failed.
                LogWriter.Write(Log4OMStrings.ERROR_ON_SHOW_OMNIRIG, ex);
            }
        }
        #endregion Start/Show
        #region Stop
        /// <summary>
        /// Stop OmniRig Connection
        /// </summary>
        public static void StopOmniRig(bool timeout)
        {
            try
            {
                // Unadvise runs only when a connection point was obtained, using the cookie from
                // the most recent Advise. The engine and rig fields are then nulled, which the
                // setters and ShowOmniRig read as "not started".
                Common.LogWriter.Write(Log4OMStrings.STOPPING_CAT, Common.LogWriter.Log4OmLogLevel.Warn);
                Common.LogWriter.Write(Log4OMStrings.CAT_OFF, Common.LogWriter.Log4OmLogLevel.Warn);
                if (_omnirigConnectionPoint != null)
                {
                    _omnirigConnectionPoint.Unadvise(_currentCookie);
                }
                Rig1 = null;
                Rig2 = null;
                OmniRigEngine = null;
                Common.LogWriter.Write(Log4OMStrings.RELEASED_ALL_CAT, Common.LogWriter.Log4OmLogLevel.Warn);
                // Subscribers learn of the disconnect with the caller's timeout flag. The setters
                // pass true when they stop the session after an InvalidCastException.
                CommConnectedEvent?.Invoke(false, timeout);
            }
            catch (Exception ex)
            {
                // If any step above throws, subscribers still receive a disconnect, always with
                // the timeout flag false.
                CommConnectedEvent?.Invoke(false, false);
                Common.LogWriter.Write(Log4OMStrings.ERROR_ON_STOP_CAT, ex);
            }

        }
        #endregion
        #region Set Values
        /// <summary>
        /// Keys the selected rig by setting Tx to PM_TX when transmitting and to PM_RX otherwise.
        /// It reads the rig from the engine's Rig1 or Rig2 properties instead of the cached fields
        /// and does not wait the command delay afterwards.
        /// </summary>
        internal static void UpdateSatelliteUp(bool transmitting)
        {

            try
            {
                // A stopped or never-started session is logged as an error and nothing is sent.
                if(OmniRigEngine == null)
                {
                    LogWriter.Write(Log4OMStrings.CAT_NOT_FOUND, LogWriter.Log4OmLogLevel.Error);
                    return ;
                }

                if (transmitting)
                {
                    // The same log text and rig number are written for both transmit and receive.
                    LogWriter.Write(Log4OMStrings.UPDATING_SATELLITE_UP + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                    if (SelectedRig == 1)
                    {
                        OmniRigEngine.Rig1.Tx = RigParamX.PM_TX;

                    }
                    else
                    {
                        OmniRigEngine.Rig2.Tx = RigParamX.PM_TX;

                    }
                }
                else
                {
                    LogWriter.Write(Log4OMStrings.UPDATING_SATELLITE_UP + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                    if (SelectedRig == 1)
                    {
                        OmniRigEngine.Rig1.Tx = RigParamX.PM_RX;
                    }
                    else
                    {
                        OmniRigEngine.Rig2.Tx = RigParamX.PM_RX;

                    }
                }
            }
           catch (InvalidCastException ex)
            {
                // An InvalidCastException from the COM write ends the whole session, so
                // subscribers get CommConnectedEvent(false, true); any other exception is only
                // logged.
                LogWriter.Write(Log4OMStrings.ERROR_UPDATING_SATELLITE_UP, (Exception)ex);
                StopOmniRig(true);
            }
            catch (Exception ex)
            {
                LogWriter.Write(Log4OMStrings.ERROR_ON_CAT_REQUEST, ex);
            }
        }

        /// <summary>
        /// Tests one bit of a 32-bit value. For example, with value 5 (binary 101), index 2 gives
        /// mask 4, and 5 &amp; 4 = 4, so the result is true; index 1 gives mask 2 and false. Index
        /// 31 tests the sign bit. Indexes below 0 or above 31 throw ArgumentOutOfRangeException.
        /// </summary>
        public static bool IsBitSet(int value, int index)
        {
            if (index < 0 || index >= 32)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Create a bit mask with only the nth bit set
            int mask = 1 << index;

            // Perform a bitwise AND operation between the original value and the mask
            // If the result is non-zero, the nth bit must be set
            return (value & mask) != 0;
        }

        /// <summary>
        /// Takes a frequency in kHz, subtracts each enabled VFO offset and writes a whole-Hz value
        /// to the selected rig. For example, 14074 with VFO A offset 10 enabled gives 14064 for A.
        /// Zero or a negative input skips the offsets and leaves both values at 0, which becomes
        /// "0000" and is written as 0 Hz.
        /// </summary>
        internal static void UpdateFrequency(decimal frequency)
        {

            decimal frequencyA = 0;
            decimal frequencyB = 0;
            if (frequency > 0)
            {
                if (Storage.Storage.EnableOffsetVfoA)
                {
                    frequencyA = frequency - Storage.Storage.OffsetVfoA;
                }
                else
                {
                    frequencyA = frequency;
                }
                if (Storage.Storage.EnableOffsetVfoB)
                {
                    frequencyB = frequency - Storage.Storage.OffsetVfoB;
                }
                else
                {
                    frequencyB = frequency;
                }

            }
            
            // Built separately for A and B because each can carry its own offset; they differ only
            // when the offsets differ.
            string freqA = string.Empty;
            string freqB = string.Empty;
            try
            {
                if (OmniRigEngine == null)
                {
                    LogWriter.Write(Log4OMStrings.CAT_NOT_FOUND, LogWriter.Log4OmLogLevel.Error);
                    return;
                }

                // The kHz value becomes a whole number of Hz by joining the digits as text. The
                // culture's decimal separator is first replaced with '.' so the split works under
                // any locale. The integer part is followed by the fraction padded or cut to three
                // digits: 14074.5 gives "14074" + "500", which is 14074500 Hz, and 14074.50000
                // gives the same.
                string[] freqSplit = frequencyA.ToString().Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".").Split('.');
                // The integer part keeps its sign, so an offset larger than the frequency produces
                // a negative Hz string such as "-10000" for -10 kHz.
                freqA = freqSplit[0];
                if (freqSplit.Length == 2)
                {
                    // Padding before truncation keeps exactly three digits whether the fraction is
                    // shorter or longer than three.
                    freqA += freqSplit[1].PadRight(3, '0').Substring(0, 3);
                }
                else
                {
                    // A whole number has no fraction part after the split, so three zeros turn kHz
                    // into Hz.
                    freqA += "000";
                }
                // Same conversion for the VFO B value.
                string[] freqSplitB = frequencyB.ToString().Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".").Split('.');
                freqB = freqSplitB[0];
                if (freqSplitB.Length == 2)
                {
                    freqB += freqSplitB[1].PadRight(3, '0').Substring(0, 3);
                }
                else
                {
                    freqB += "000";
                }
                int int_frequency = 0;
                // The joined string must fit in an int. Anything above 2147483647 Hz, about
                // 2147483.647 kHz, fails here, and the method returns before any rig write and
                // before the delay.
                if (!int.TryParse(freqA, out int_frequency))
                {
                    LogWriter.Write(Log4OMStrings.CAT_COULD_NOT_PARSE_FREQUENCY + freqA, LogWriter.Log4OmLogLevel.Error);
                    return;
                }




                int int_frequencyB = 0;
                // A failure on B also returns before anything is written, even though A parsed.
                if (!int.TryParse(freqB, out int_frequencyB))
                {
                   LogWriter.Write(Log4OMStrings.CAT_COULD_NOT_PARSE_FREQUENCY + freqB, LogWriter.Log4OmLogLevel.Error);
                   return;
                }

                // Logs the current VFO and the writable and readable parameter sets, which decide
                // the branch chosen below.
                if (SelectedRig == 1)
                {
                    LogWriter.Write(Log4OMStrings.RIG_PARAMS + Rig1.Vfo + Log4OMStrings.WRITABLE_PARAMS + Rig1.WriteableParams + Log4OMStrings.READABLE_PARAMS + Rig1.ReadableParams, LogWriter.Log4OmLogLevel.Debug);
                }
                else
                {
                    LogWriter.Write(Log4OMStrings.RIG_PARAMS + Rig2.Vfo + Log4OMStrings.WRITABLE_PARAMS + Rig2.WriteableParams + Log4OMStrings.READABLE_PARAMS + Rig2.ReadableParams, LogWriter.Log4OmLogLevel.Debug);
                }

                if (SelectedRig == 1)
                {
                    // Write order: the generic Freq when it is writable, using the A value;
                    // otherwise by current VFO, VFOAA to FreqA with the A value or VFOBB to FreqB
                    // with the B value, each only if writable. Any other VFO writes FreqA without
                    // a writability check.
                    if (Rig1.IsParamWriteable(RigParamX.PM_FREQ))
                    {
                        LogWriter.Write(Log4OMStrings.CAT_UPLOADING_FREQUENCY + freqA, LogWriter.Log4OmLogLevel.Debug);
                        Rig1.Freq = int.Parse(freqA);
                    }
                    else if (Rig1.Vfo == RigParamX.PM_VFOAA)
                    {
                        if (Rig1.IsParamWriteable(RigParamX.PM_FREQA))
                        {

                            LogWriter.Write(Log4OMStrings.CAT_UPLOADING_FREQUENCY + freqA + Log4OMStrings.FOR_VFO_AA, LogWriter.Log4OmLogLevel.Debug);
                            Rig1.FreqA = int_frequency;
                        }
                        else
                        {
                            LogWriter.Write(Log4OMStrings.VFO_AA_NOT_WRITABLE, LogWriter.Log4OmLogLevel.Error);
                        }
                    }
                    else if (Rig1.Vfo == RigParamX.PM_VFOBB)
                    {
                        if (Rig1.IsParamWriteable(RigParamX.PM_FREQB))
                        {

                            LogWriter.Write(Log4OMStrings.CAT_UPLOADING_FREQUENCY + freqB + Log4OMStrings.FOR_VFO_BB, LogWriter.Log4OmLogLevel.Debug);
                            Rig1.FreqB = int_frequencyB;
                        }
                        else
                        {
                            LogWriter.Write(Log4OMStrings.VFO_BB_NOT_WRITABLE, LogWriter.Log4OmLogLevel.Error);
                        }
                    }
                    else
                    {
                        // The unknown VFO value is logged as an error before the fallback write to
                        // FreqA.
                        LogWriter.Write(Log4OMStrings.UNKNOWN_VFO + Rig1.Vfo.ToString() + Log4OMStrings.TRYING_VFO_AA, LogWriter.Log4OmLogLevel.Error);
                        Rig1.FreqA = int_frequency;
                    }
                }
                else
                {
                    // Same choice of target parameter as for Rig1, applied to Rig2.
                    if (Rig2.IsParamWriteable(RigParamX.PM_FREQ))
                    {
                        LogWriter.Write(Log4OMStrings.CAT_UPLOADING_FREQUENCY + freqA, LogWriter.Log4OmLogLevel.Debug);
                        Rig2.Freq = int.Parse(freqA);
                    }
                    else if (Rig2.Vfo == RigParamX.PM_VFOAA)
                    {
                        if (Rig2.IsParamWriteable(RigParamX.PM_FREQA))
                        {

                            LogWriter.Write(Log4OMStrings.CAT_UPLOADING_FREQUENCY + freqA + Log4OMStrings.FOR_VFO_AA, LogWriter.Log4OmLogLevel.Debug);
                            Rig2.FreqA = int_frequency;
                        }
                        else
                        {
                            LogWriter.Write(Log4OMStrings.VFO_AA_NOT_WRITABLE, LogWriter.Log4OmLogLevel.Error);
                        }
                    }
                    else if (Rig2.Vfo == RigParamX.PM_VFOBB)
                    {
                        if (Rig2.IsParamWriteable(RigParamX.PM_FREQB))
                        {

                            LogWriter.Write(Log4OMStrings.CAT_UPLOADING_FREQUENCY + freqB + Log4OMStrings.FOR_VFO_BB, LogWriter.Log4OmLogLevel.Debug);
                            Rig2.FreqB = int_frequencyB;
                        }
                        else
                        {
                            LogWriter.Write(Log4OMStrings.VFO_BB_NOT_WRITABLE, LogWriter.Log4OmLogLevel.Error);
                        }
                    }
                    else
                    {
                        LogWriter.Write(Log4OMStrings.UNKNOWN_VFO + Rig2.Vfo.ToString() + Log4OMStrings.TRYING_VFO_AA, LogWriter.Log4OmLogLevel.Error);
                        Rig2.FreqA = int_frequency;
                    }
                }
                // Runs only after a write attempt; the early returns above skip this pause.
                Thread.Sleep(_delayBetweenCommands);
            }
            catch (InvalidCastException ex)
            {
                // An InvalidCastException from the COM write ends the session with timeout true,
                // so subscribers receive CommConnectedEvent(false, true).
                LogWriter.Write(Log4OMStrings.ERROR_UPDATING_FREQUENCY, (Exception)ex);
                StopOmniRig(true);
            }
            catch (Exception ex)
            {
                // Other exceptions are logged with the requested kHz value, and the session stays
                // open.
                LogWriter.Write(Log4OMStrings.ERROR_UPDATING_FREQUENCY + frequency.ToString(), ex);
            }

        }
        /// <summary>
        /// Picks an OmniRig mode from the band-plan modulation and emission type, flipping the
        /// sideband when the user's invert flag for that emission is set. For example, USB with
        /// DIGITAL, CatChangeToDigitalOnSpot off and InvertSSBSideDigital on writes PM_SSB_L. There
        /// is no engine null check, so a missing rig throws into the general catch.
        /// </summary>
        internal static void UpdateRigMode(BandPlanModulationTypeEnum mode, BandPlanEmissionTypeEnum emissionType)
        {
            try
            {
                // AM and FM are written as they are and ignore every invert flag. Each branch that
                // writes a mode then sleeps for the command delay.
                switch (mode)
                {
                    case BandPlanModulationTypeEnum.AM:
                        LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_AM + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                        if (SelectedRig == 1)
                        {
                            Rig1.Mode = RigParamX.PM_AM;
                        }
                        else
                        {
                            Rig2.Mode = RigParamX.PM_AM;
                        }

                        Thread.Sleep(_delayBetweenCommands);

                        break;
                    case BandPlanModulationTypeEnum.FM:
                        LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_FM + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                        if (SelectedRig == 1)
                        {
                            Rig1.Mode = RigParamX.PM_FM;
                        }
                        else
                        {
                            Rig2.Mode = RigParamX.PM_FM;
                        }

                        Thread.Sleep(_delayBetweenCommands);

                        break;
                    // Under LSB, CW gives CW_L (CW_U when inverted); PHONE and UNDEFINED give
                    // SSB_L (SSB_U when inverted), each with its own invert flag.
                    case BandPlanModulationTypeEnum.LSB:
                        // An emission type outside CW, PHONE, UNDEFINED and DIGITAL matches no
                        // case, so nothing is written and no delay follows.
                        switch (emissionType)
                        {
                            case BandPlanEmissionTypeEnum.CW:
                                if (Storage.Storage.TheUserConfiguration.InvertSSBSideCW)
                                {
                                    LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_SSB_INVERTED_CW + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                    if (SelectedRig == 1)
                                    {
                                        Rig1.Mode = RigParamX.PM_CW_U;
                                    }
                                    else
                                    {
                                        Rig2.Mode = RigParamX.PM_CW_U;
                                    }
                                }
                                else
                                {
                                    LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_SSB_CW + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                    if (SelectedRig == 1)
                                    {
                                        Rig1.Mode = RigParamX.PM_CW_L;
                                    }
                                    else
                                    {
                                        Rig2.Mode = RigParamX.PM_CW_L;
                                    }
                                }

                                Thread.Sleep(_delayBetweenCommands);

                                break;
                            case BandPlanEmissionTypeEnum.PHONE:
                                if (Storage.Storage.TheUserConfiguration.InvertSSBSidePhone)
                                {
                                    LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_SSB_INVERTED_LSB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                    if (SelectedRig == 1)
                                    {
                                        Rig1.Mode = RigParamX.PM_SSB_U;
                                    }
                                    else
                                    {
                                        Rig2.Mode = RigParamX.PM_SSB_U;
                                    }
                                }
                                else
                                {
                                    LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_SSB_LSB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                    if (SelectedRig == 1)
                                    {
                                        Rig1.Mode = RigParamX.PM_SSB_L;
                                    }
                                    else
                                    {
                                        Rig2.Mode = RigParamX.PM_SSB_L;
                                    }
                                }

                                Thread.Sleep(_delayBetweenCommands);
                                break;
                            case BandPlanEmissionTypeEnum.UNDEFINED:
                                if (Storage.Storage.TheUserConfiguration.InvertSSBSideUndefined)
                                {
                                    LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_SSB_INVERTED_LSB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                    if (SelectedRig == 1)
                                    {
                                        Rig1.Mode = RigParamX.PM_SSB_U;
                                    }
                                    else
                                    {
                                        Rig2.Mode = RigParamX.PM_SSB_U;
                                    }
                                }
                                else
                                {
                                    LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_SSB_LSB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                    if (SelectedRig == 1)
                                    {
                                        Rig1.Mode = RigParamX.PM_SSB_L;
                                    }
                                    else
                                    {
                                        Rig2.Mode = RigParamX.PM_SSB_L;
                                    }
                                }

                                Thread.Sleep(_delayBetweenCommands);

                                break;
                            case BandPlanEmissionTypeEnum.DIGITAL:
                                // With CatChangeToDigitalOnSpot set, DIGITAL selects the rig's
                                // data modes DIG_L or DIG_U; without it, the same invert flag
                                // selects plain SSB_L or SSB_U.
                                if( Storage.Storage.TheUserConfiguration.CatChangeToDigitalOnSpot)
                                {
                                    if (Storage.Storage.TheUserConfiguration.InvertSSBSideDigital)
                                    {
                                        LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_DIG_INVERTED_USB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                        if (SelectedRig == 1)
                                        {
                                            Rig1.Mode = RigParamX.PM_DIG_U;
                                        }
                                        else
                                        {
                                            Rig2.Mode = RigParamX.PM_DIG_U;
                                        }
                                    }
                                    else
                                    {
                                        LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_DIG_LSB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                        if (SelectedRig == 1)
                                        {
                                            Rig1.Mode = RigParamX.PM_DIG_L;
                                        }
                                        else
                                        {
                                            Rig2.Mode = RigParamX.PM_DIG_L;
                                        }
                                    }

                                    Thread.Sleep(_delayBetweenCommands);
                                }
                                else
                                {
                                    if (Storage.Storage.TheUserConfiguration.InvertSSBSideDigital)
                                    {
                                        LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_USB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                        if (SelectedRig == 1)
                                        {
                                            Rig1.Mode = RigParamX.PM_SSB_U;
                                        }
                                        else
                                        {
                                            Rig2.Mode = RigParamX.PM_SSB_U;
                                        }
                                    }
                                    else
                                    {
                                        LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_LSB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                        if (SelectedRig == 1)
                                        {
                                            Rig1.Mode = RigParamX.PM_SSB_L;
                                        }
                                        else
                                        {
                                            Rig2.Mode = RigParamX.PM_SSB_L;
                                        }
                                    }

                                    Thread.Sleep(_delayBetweenCommands);
                                }

                                break;
                        }
                        break;
                    // USB mirrors the LSB table with the sides swapped: normally CW_U, SSB_U or
                    // DIG_U, and the lower-side mode when the matching invert flag is set.
                    case BandPlanModulationTypeEnum.USB:
                        switch (emissionType)
                        {
                            case BandPlanEmissionTypeEnum.CW:
                                if (Storage.Storage.TheUserConfiguration.InvertSSBSideCW)
                                {
                                    LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_USB_INVERTED_CW + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                    if (SelectedRig == 1)
                                    {
                                        Rig1.Mode = RigParamX.PM_CW_L;
                                    }
                                    else
                                    {
                                        Rig2.Mode = RigParamX.PM_CW_L;
                                    }
                                }
                                else
                                {
                                    LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_USB_CW + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                    if (SelectedRig == 1)
                                    {
                                        Rig1.Mode = RigParamX.PM_CW_U;
                                    }
                                    else
                                    {
                                        Rig2.Mode = RigParamX.PM_CW_U;
                                    }
                                }

                                Thread.Sleep(_delayBetweenCommands);

                                break;
                            case BandPlanEmissionTypeEnum.PHONE:
                                if (Storage.Storage.TheUserConfiguration.InvertSSBSidePhone)
                                {
                                    LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_SSB_INVERTED_USB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                    if (SelectedRig == 1)
                                    {
                                        Rig1.Mode = RigParamX.PM_SSB_L;
                                    }
                                    else
                                    {
                                        Rig2.Mode = RigParamX.PM_SSB_L;
                                    }
                                }
                                else
                                {
                                    LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_SSB_USB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                    if (SelectedRig == 1)
                                    {
                                        Rig1.Mode = RigParamX.PM_SSB_U;
                                    }
                                    else
                                    {
                                        Rig2.Mode = RigParamX.PM_SSB_U;
                                    }
                                }

                                Thread.Sleep(_delayBetweenCommands);
                                break;
                            case BandPlanEmissionTypeEnum.UNDEFINED:
                                if (Storage.Storage.TheUserConfiguration.InvertSSBSideUndefined)
                                {
                                    LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_SSB_INVERTED_USB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                    if (SelectedRig == 1)
                                    {
                                        Rig1.Mode = RigParamX.PM_SSB_L;
                                    }
                                    else
                                    {
                                        Rig2.Mode = RigParamX.PM_SSB_L;
                                    }
                                }
                                else
                                {
                                    LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_SSB_USB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                    if (SelectedRig == 1)
                                    {
                                        Rig1.Mode = RigParamX.PM_SSB_U;
                                    }
                                    else
                                    {
                                        Rig2.Mode = RigParamX.PM_SSB_U;
                                    }
                                }

                                Thread.Sleep(_delayBetweenCommands);

                                break;
                            case BandPlanEmissionTypeEnum.DIGITAL:
                                // Same digital choice as under LSB, starting from the upper side:
                                // DIG_U normally and DIG_L when inverted.
                                if (Storage.Storage.TheUserConfiguration.CatChangeToDigitalOnSpot)
                                {
                                    if (Storage.Storage.TheUserConfiguration.InvertSSBSideDigital)
                                    {
                                        LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_DIG_INVERTED_LSB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                        if (SelectedRig == 1)
                                        {
                                            Rig1.Mode = RigParamX.PM_DIG_L;
                                        }
                                        else
                                        {
                                            Rig2.Mode = RigParamX.PM_DIG_L;
                                        }
                                    }
                                    else
                                    {
                                        LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_DIG_USB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                        if (SelectedRig == 1)
                                        {
                                            Rig1.Mode = RigParamX.PM_DIG_U;
                                        }
                                        else
                                        {
                                            Rig2.Mode = RigParamX.PM_DIG_U;
                                        }
                                    }

                                    Thread.Sleep(_delayBetweenCommands);
                                }
                                else
                                {
                                    if (Storage.Storage.TheUserConfiguration.InvertSSBSideDigital)
                                    {
                                        LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_USB_DATA_INVERTED + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                        if (SelectedRig == 1)
                                        {
                                            Rig1.Mode = RigParamX.PM_SSB_L;
                                        }
                                        else
                                        {
                                            Rig2.Mode = RigParamX.PM_SSB_L;
                                        }
                                    }
                                    else
                                    {
                                        LogWriter.Write(Log4OMStrings.UPDATING_RIG_MODE_TO_USB_DATA + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                        if (SelectedRig == 1)
                                        {
                                            Rig1.Mode = RigParamX.PM_SSB_U;
                                        }
                                        else
                                        {
                                            Rig2.Mode = RigParamX.PM_SSB_U;
                                        }
                                    }

                                    Thread.Sleep(_delayBetweenCommands);
                                }

                                break;
                        }
                        break;
                    // Any other modulation writes SSB_U, or SSB_L when InvertSSBSideDigital is
                    // set, and logs the case as an error.
                    default:
                        if (Storage.Storage.TheUserConfiguration.InvertSSBSideDigital)
                        {
                            LogWriter.Write(Log4OMStrings.MODE_ON_DEFAULT_CASE + mode.ToString() + Log4OMStrings.CAT_UPLOADING_INVERTED_LSB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Error);

                            if (SelectedRig == 1)
                            {
                                Rig1.Mode = RigParamX.PM_SSB_L;
                            }
                            else
                            {
                                Rig2.Mode = RigParamX.PM_SSB_L;
                            }
                        }
                        else
                        {
                            LogWriter.Write(Log4OMStrings.MODE_ON_DEFAULT_CASE + mode.ToString() + Log4OMStrings.CAT_UPLOADING_INVERTED_USB + SelectedRig.ToString(), LogWriter.Log4OmLogLevel.Error);

                            if (SelectedRig == 1)
                            {
                                Rig1.Mode = RigParamX.PM_SSB_U;
                            }
                            else
                            {
                                Rig2.Mode = RigParamX.PM_SSB_U;
                            }
                        }

                        Thread.Sleep(_delayBetweenCommands);

                        break;
                }
            }
            catch (InvalidCastException ex)
            {
                // An InvalidCastException from the mode write ends the session with timeout true,
                // as in the other setters.
                LogWriter.Write(Log4OMStrings.ERROR_UPDATING_FREQUENCY, (Exception)ex);
                StopOmniRig(true);
            }
            catch (Exception ex)
            {
                // Other exceptions, including a null rig before the worker has run, are logged
                // with the requested modulation and emission type.
                LogWriter.Write(Log4OMStrings.ERROR_ON_UPDATE_RIG_MODE + mode.ToString() + Log4OMStrings.EQUAL + emissionType.ToString(), ex);
            }
        }
        #endregion Set Values
        #region Get Values
        /// <summary>
        /// Builds a kHz snapshot of one rig: each Hz integer is divided by 1000.0, so FreqA
        /// 14074000 becomes 14074. The VFO switch decides which VFO is RX and which is TX, falls
        /// back to GetRxFrequency and GetTxFrequency when a value reads 0, and sets None when
        /// nothing is found. Any rig number except 1 reads Rig2.
        /// </summary>
        internal static RadioInformation GetRadioInformation(int rigNumber)
        {
            try
            {
                // Starts from a fresh object. A VFO value matched by no case leaves RxVfo, TxVfo
                // and VfoUndefined at their defaults while VfoA and VfoB remain 0.
                RadioInformation ri = new RadioInformation();

                if (rigNumber == 1)
                {
                    // For PM_UNKNOWN the active VFO is inferred by comparing FreqA and FreqB with
                    // Freq. For example, FreqA 7074000, FreqB 14074000, Freq 14074000 with split
                    // off gives RX and TX on B. If both are non-zero and neither matches Freq, RX
                    // and TX keep their defaults.
                    switch (Rig1.Vfo)
                    {
                        case RigParamX.PM_UNKNOWN:
                            ri.VfoA = (decimal)(Rig1.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig1.FreqB / 1000.0);
                            if(ri.VfoA > 0 && ri.VfoB > 0)
                            {
                                // A matching Freq with split off puts RX and TX on A; with split
                                // on, RX is B and TX is A.
                                if (Rig1.FreqA == Rig1.Freq)
                                {
                                    if (Rig1.Split == RigParamX.PM_SPLITOFF)
                                    {
                                        ri.RxVfo = RadioInformation.VFO.VfoA;
                                        ri.TxVfo = RadioInformation.VFO.VfoA;
                                        LogWriter.Write(Log4OMStrings.RIG1_VFOA_SIMPLE + Rig1.FreqA.ToString() + Log4OMStrings.RIG1_SPLIT + Rig1.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);
                                    }
                                    else
                                    {
                                        ri.RxVfo = RadioInformation.VFO.VfoB;
                                        ri.TxVfo = RadioInformation.VFO.VfoA;
                                        LogWriter.Write(Log4OMStrings.RIG1_VFOA_SPLIT + Rig1.FreqA.ToString() + Log4OMStrings.RIG1_SPLIT + Rig1.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);
                                    }
                                }
                                // The A != B test stops this block from overriding the A result
                                // when both VFOs hold the same frequency. A match on B gives B for
                                // both with split off, or RX A and TX B with split on.
                                if (Rig1.FreqB == Rig1.Freq && (Rig1.FreqA != Rig1.FreqB))
                                {
                                    if (Rig1.Split == RigParamX.PM_SPLITOFF)
                                    {
                                        ri.RxVfo = RadioInformation.VFO.VfoB;
                                        ri.TxVfo = RadioInformation.VFO.VfoB;
                                        LogWriter.Write(Log4OMStrings.RIG1_VFOB_SIMPLE + Rig1.FreqB.ToString() + Log4OMStrings.RIG1_SPLIT + Rig1.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);
                                    }
                                    else
                                    {
                                        ri.RxVfo = RadioInformation.VFO.VfoA;
                                        ri.TxVfo = RadioInformation.VFO.VfoB;
                                        LogWriter.Write(Log4OMStrings.RIG1_VFOB_SPLIT + Rig1.FreqB.ToString() + Log4OMStrings.RIG1_SPLIT + Rig1.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);
                                    }
                                }

                            }
                            // Only A reads non-zero: it counts only if it equals Freq, and then RX
                            // and TX are both A.
                            if (ri.VfoA > 0 && ri.VfoB == 0 && (Rig1.FreqA == Rig1.Freq))
                            {
                                ri.RxVfo = RadioInformation.VFO.VfoA;
                                ri.TxVfo = RadioInformation.VFO.VfoA;
                                LogWriter.Write(Log4OMStrings.RIG1_VFOAA_SIMPLE + Rig1.FreqA.ToString() + Log4OMStrings.RIG1_SPLIT + Rig1.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);
                            }
                            // Only B reads non-zero: it counts only if it equals Freq, and then RX
                            // and TX are both B.
                            if (ri.VfoB > 0 && ri.VfoA == 0 && (Rig1.FreqB == Rig1.Freq))
                            {
                                ri.RxVfo = RadioInformation.VFO.VfoB;
                                ri.TxVfo = RadioInformation.VFO.VfoB;
                                LogWriter.Write(Log4OMStrings.RIG1_VFOBB_SIMPLE + Rig1.FreqB.ToString() + Log4OMStrings.RIG1_SPLIT + Rig1.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);
                            }
                            // With both VFOs at zero, the frequency goes into VfoUndefined, taken
                            // in turn from Freq, the RX frequency and the TX frequency. Only when
                            // all three read 0 do RX and TX become None.
                            if (ri.VfoA == 0 && ri.VfoB == 0)
                            {
                                ri.VfoUndefined = (decimal)(Rig1.Freq / 1000.0);
                                ri.RxVfo = RadioInformation.VFO.VfoUndefined;
                                ri.TxVfo = RadioInformation.VFO.VfoUndefined;
                                if (ri.VfoUndefined == 0)
                                {
                                    ri.VfoUndefined = (decimal)(Rig1.GetRxFrequency() / 1000.0);
                                    if (ri.VfoUndefined == 0)
                                    {
                                        ri.VfoUndefined = (decimal)(Rig1.GetTxFrequency() / 1000.0);
                                        if (ri.VfoUndefined == 0)
                                        {
                                            ri.RxVfo = RadioInformation.VFO.None;
                                            ri.TxVfo = RadioInformation.VFO.None;
                                            LogWriter.Write(Log4OMStrings.RIG1_VFONONE_SIMPLE + Rig1.Freq.ToString() + Log4OMStrings.RIG1_SPLIT + Rig1.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                        }
                                    }
                                }
                            }
                            break;
                        // Split on with a non-zero FreqB moves only TX to B. If A reads 0 and
                        // neither fallback gives a value, None replaces both sides, including a TX
                        // already set to B.
                        case RigParamX.PM_VFOA:
                            ri.VfoA = (decimal)(Rig1.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig1.FreqB / 1000.0);
                            ri.VfoUndefined = 0;
                            ri.RxVfo = RadioInformation.VFO.VfoA;
                            ri.TxVfo = RadioInformation.VFO.VfoA;
                            if (Rig1.Split == RigParamX.PM_SPLITON)
                            {
                                if(Rig1.FreqB > 0)
                                {
                                    ri.TxVfo = RadioInformation.VFO.VfoB;
                                }
                            }
                            
                            if (ri.VfoA == 0)
                            {
                                ri.VfoA = (decimal)(Rig1.GetRxFrequency() / 1000.0);
                                if (ri.VfoA == 0)
                                {
                                    ri.VfoA = (decimal)(Rig1.GetTxFrequency() / 1000.0);
                                    if (ri.VfoA == 0)
                                    {
                                        ri.RxVfo = RadioInformation.VFO.None;
                                        ri.TxVfo = RadioInformation.VFO.None;
                                    }
                                }
                            }
                            break;
                        // RX and TX stay on A, and the RX then TX frequency fallback fills VfoA
                        // when FreqA is 0.
                        case RigParamX.PM_VFOAA:
                            ri.VfoA = (decimal)(Rig1.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig1.FreqB / 1000.0);
                            ri.VfoUndefined = 0;
                            ri.RxVfo = RadioInformation.VFO.VfoA;
                            ri.TxVfo = RadioInformation.VFO.VfoA;
                            if (ri.VfoA == 0)
                            {
                                ri.VfoA = (decimal)(Rig1.GetRxFrequency() / 1000.0);
                                if (ri.VfoA == 0)
                                {
                                    ri.VfoA = (decimal)(Rig1.GetTxFrequency() / 1000.0);
                                    if (ri.VfoA == 0)
                                    {
                                        ri.RxVfo = RadioInformation.VFO.None;
                                        ri.TxVfo = RadioInformation.VFO.None;
                                    }
                                }
                            }
                            break;
                        // RX A, TX B. Each side is filled on its own: A from the RX frequency, B
                        // from the TX frequency. A side that still reads 0 becomes None without
                        // touching the other side.
                        case RigParamX.PM_VFOAB:
                            ri.VfoA = (decimal)(Rig1.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig1.FreqB / 1000.0);
                            ri.VfoUndefined = 0;
                            ri.RxVfo = RadioInformation.VFO.VfoA;
                            ri.TxVfo = RadioInformation.VFO.VfoB;
                            if (ri.VfoA == 0)
                            {
                                ri.VfoA = (decimal)(Rig1.GetRxFrequency() / 1000.0);
                                if (ri.VfoA == 0)
                                {
                                    ri.RxVfo = RadioInformation.VFO.None;
                                }
                            }
                            if (ri.VfoB == 0)
                            {
                                ri.VfoB = (decimal)(Rig1.GetTxFrequency() / 1000.0);
                                if (ri.VfoB == 0)
                                {
                                    ri.TxVfo = RadioInformation.VFO.None;
                                }
                            }
                            break;
                        case RigParamX.PM_VFOB:
                            ri.VfoA = (decimal)(Rig1.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig1.FreqB / 1000.0);
                            ri.VfoUndefined = 0;
                            // When the rig reports VFO B, RX and TX are on B. Split with a non-zero
                            // A frequency moves only TX to A.
                            ri.RxVfo = RadioInformation.VFO.VfoB;
                            ri.TxVfo = RadioInformation.VFO.VfoB;
                            if (Rig1.Split == RigParamX.PM_SPLITON)
                            {
                                if (Rig1.FreqA > 0)
                                {
                                    ri.TxVfo = RadioInformation.VFO.VfoA;
                                }
                            }
                            
                            // A zero B value is filled from the RX frequency, then the TX
                            // frequency, and None replaces both sides only when all three are 0.
                            if (ri.VfoB == 0)
                            {
                                ri.VfoB = (decimal)(Rig1.GetRxFrequency() / 1000.0);
                                if (ri.VfoB == 0)
                                {
                                    ri.VfoB = (decimal)(Rig1.GetTxFrequency() / 1000.0);
                                    if (ri.VfoB == 0)
                                    {
                                        ri.RxVfo = RadioInformation.VFO.None;
                                        ri.TxVfo = RadioInformation.VFO.None;
                                    }
                                }
                            }
                            break;
                        // RX and TX stay on B, with the same RX then TX fallback for a zero FreqB.
                        case RigParamX.PM_VFOBB:
                            ri.VfoA = (decimal)(Rig1.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig1.FreqB / 1000.0);
                            ri.VfoUndefined = 0;
                            ri.RxVfo = RadioInformation.VFO.VfoB;
                            ri.TxVfo = RadioInformation.VFO.VfoB;
                            if (ri.VfoB == 0)
                            {
                                ri.VfoB = (decimal)(Rig1.GetRxFrequency() / 1000.0);
                                if (ri.VfoB == 0)
                                {
                                    ri.VfoB = (decimal)(Rig1.GetTxFrequency() / 1000.0);
                                    if (ri.VfoB == 0)
                                    {
                                        ri.RxVfo = RadioInformation.VFO.None;
                                        ri.TxVfo = RadioInformation.VFO.None;
                                    }
                                }
                            }
                            break;
                        // Reversed pairing: RX B, TX A. A falls back to the TX frequency and B to
                        // the RX frequency, each side independently.
                        case RigParamX.PM_VFOBA:
                            ri.VfoA = (decimal)(Rig1.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig1.FreqB / 1000.0);
                            ri.VfoUndefined = 0;
                            ri.RxVfo = RadioInformation.VFO.VfoB;
                            ri.TxVfo = RadioInformation.VFO.VfoA;
                            if (ri.VfoA == 0)
                            {
                                ri.VfoA = (decimal)(Rig1.GetTxFrequency() / 1000.0);
                                if (ri.VfoA == 0)
                                {
                                    ri.TxVfo = RadioInformation.VFO.None;
                                }
                            }
                            if (ri.VfoB == 0)
                            {
                                ri.VfoB = (decimal)(Rig1.GetRxFrequency() / 1000.0);
                                if (ri.VfoB == 0)
                                {
                                    ri.RxVfo = RadioInformation.VFO.None;
                                }
                            }
                            break;
                    }
                    // Always written at Info level. The full Debug line is built only when the
                    // level allows it, so its extra COM reads of the RX and TX frequency happen
                    // only then.
                    LogWriter.Write(Log4OMStrings.CAT_INFORMATION_VFO + Rig1.Vfo.ToString() + Log4OMStrings.CAT_INFORMATION_VFOA + ri.VfoA.ToString() + Log4OMStrings.CAT_INFORMATION_VFOB + ri.VfoB.ToString() + Log4OMStrings.CAT_INFORMATION_UNDEFINED + ri.VfoUndefined.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), Log4OmLogLevel.Info);
                    if(LogWriter.CurrentLogLevel >= Log4OmLogLevel.Debug)
                    {
                        LogWriter.Write(Log4OMStrings.CAT_INFORMATION_VFO_FULL + Rig1.Vfo.ToString() + Log4OMStrings.CAT_INFORMATION_VFO_FULL_FREQ + Rig1.Freq.ToString() + Log4OMStrings.CAT_INFORMATION_VFO_FULL_FREQUENCY + Rig1.GetRxFrequency().ToString() + Log4OMStrings.CAT_INFORMATION_VFO_FULL_TX + Rig1.GetTxFrequency().ToString() + Log4OMStrings.CAT_INFORMATION_VFO_FULL_VFOAA + Rig1.FreqA.ToString() + Log4OMStrings.CAT_INFORMATION_VFO_FULL_VFOBB + Rig1.FreqB.ToString()  + Log4OMStrings.CAT_INFORMATION_VFO_FULL_SPLIT + Rig1.Split.ToString(), LogWriter.Log4OmLogLevel.Debug);
                    }
                }
                else
                {
                    // Same decision table as for Rig1, reading Rig2; the log messages reuse the
                    // RIG1_ string constants.
                    switch (Rig2.Vfo)
                    {
                        case RigParamX.PM_UNKNOWN:
                            ri.VfoA = (decimal)(Rig2.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig2.FreqB / 1000.0);
                            if (ri.VfoA > 0 && ri.VfoB > 0)
                            {
                                if (Rig2.FreqA == Rig2.Freq)
                                {
                                    if (Rig2.Split == RigParamX.PM_SPLITOFF)
                                    {
                                        ri.RxVfo = RadioInformation.VFO.VfoA;
                                        ri.TxVfo = RadioInformation.VFO.VfoA;
                                        LogWriter.Write(Log4OMStrings.RIG1_VFOA_SIMPLE + Rig2.FreqA.ToString() + Log4OMStrings.RIG1_SPLIT + Rig2.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);
                                    }
                                    else
                                    {
                                        ri.RxVfo = RadioInformation.VFO.VfoB;
                                        ri.TxVfo = RadioInformation.VFO.VfoA;
                                        LogWriter.Write(Log4OMStrings.RIG1_VFOA_SPLIT + Rig2.FreqA.ToString() + Log4OMStrings.RIG1_SPLIT + Rig2.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);
                                    }
                                }
                                if (Rig2.FreqB == Rig2.Freq && (Rig2.FreqA != Rig2.FreqB))
                                {
                                    if (Rig2.Split == RigParamX.PM_SPLITOFF)
                                    {
                                        ri.RxVfo = RadioInformation.VFO.VfoB;
                                        ri.TxVfo = RadioInformation.VFO.VfoB;
                                        LogWriter.Write(Log4OMStrings.RIG1_VFOB_SIMPLE + Rig2.FreqB.ToString() + Log4OMStrings.RIG1_SPLIT + Rig2.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);
                                    }
                                    else
                                    {
                                        ri.RxVfo = RadioInformation.VFO.VfoA;
                                        ri.TxVfo = RadioInformation.VFO.VfoB;
                                        LogWriter.Write(Log4OMStrings.RIG1_VFOB_SPLIT + Rig2.FreqB.ToString() + Log4OMStrings.RIG1_SPLIT + Rig2.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);
                                    }
                                }

                            }
                            if (ri.VfoA > 0 && ri.VfoB == 0 && (Rig2.FreqA == Rig2.Freq))
                            {
                                ri.RxVfo = RadioInformation.VFO.VfoA;
                                ri.TxVfo = RadioInformation.VFO.VfoA;
                                LogWriter.Write(Log4OMStrings.RIG1_VFOAA_SIMPLE + Rig2.FreqA.ToString() + Log4OMStrings.RIG1_SPLIT + Rig2.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);
                            }
                            if (ri.VfoB > 0 && ri.VfoA == 0 && (Rig2.FreqB == Rig2.Freq))
                            {
                                ri.RxVfo = RadioInformation.VFO.VfoB;
                                ri.TxVfo = RadioInformation.VFO.VfoB;
                                LogWriter.Write(Log4OMStrings.RIG1_VFOBB_SIMPLE + Rig2.FreqB.ToString() + Log4OMStrings.RIG1_SPLIT + Rig2.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);
                            }
                            if (ri.VfoA == 0 && ri.VfoB == 0)
                            {
                                ri.VfoUndefined = (decimal)(Rig2.Freq / 1000.0);
                                ri.RxVfo = RadioInformation.VFO.VfoUndefined;
                                ri.TxVfo = RadioInformation.VFO.VfoUndefined;
                                if (ri.VfoUndefined == 0)
                                {
                                    ri.VfoUndefined = (decimal)(Rig2.GetRxFrequency() / 1000.0);
                                    if (ri.VfoUndefined == 0)
                                    {
                                        ri.VfoUndefined = (decimal)(Rig2.GetTxFrequency() / 1000.0);
                                        if (ri.VfoUndefined == 0)
                                        {
                                            ri.RxVfo = RadioInformation.VFO.None;
                                            ri.TxVfo = RadioInformation.VFO.None;
                                            LogWriter.Write(Log4OMStrings.RIG1_VFONONE_SIMPLE + Rig2.Freq.ToString() + Log4OMStrings.RIG1_SPLIT + Rig2.Split.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), LogWriter.Log4OmLogLevel.Debug);

                                        }
                                    }
                                }
                            }
                            break;
                        case RigParamX.PM_VFOA:
                            ri.VfoA = (decimal)(Rig2.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig2.FreqB / 1000.0);
                            ri.VfoUndefined = 0;
                            ri.RxVfo = RadioInformation.VFO.VfoA;
                            ri.TxVfo = RadioInformation.VFO.VfoA;
                            if (Rig2.Split == RigParamX.PM_SPLITON)
                            {
                                if (Rig2.FreqB > 0)
                                {
                                    ri.TxVfo = RadioInformation.VFO.VfoB;
                                }
                            }
                            if (ri.VfoA == 0)
                            {
                                ri.VfoA = (decimal)(Rig2.GetRxFrequency() / 1000.0);
                                if (ri.VfoA == 0)
                                {
                                    ri.VfoA = (decimal)(Rig2.GetTxFrequency() / 1000.0);
                                    if (ri.VfoA == 0)
                                    {
                                        ri.RxVfo = RadioInformation.VFO.None;
                                        ri.TxVfo = RadioInformation.VFO.None;
                                    }
                                }
                            }
                            break;
                        case RigParamX.PM_VFOAA:
                            ri.VfoA = (decimal)(Rig2.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig2.FreqB / 1000.0);
                            ri.VfoUndefined = 0;
                            ri.RxVfo = RadioInformation.VFO.VfoA;
                            ri.TxVfo = RadioInformation.VFO.VfoA;
                            if (ri.VfoA == 0)
                            {
                                ri.VfoA = (decimal)(Rig2.GetRxFrequency() / 1000.0);
                                if (ri.VfoA == 0)
                                {
                                    ri.VfoA = (decimal)(Rig2.GetTxFrequency() / 1000.0);
                                    if (ri.VfoA == 0)
                                    {
                                        ri.RxVfo = RadioInformation.VFO.None;
                                        ri.TxVfo = RadioInformation.VFO.None;
                                    }
                                }
                            }
                            break;
                        case RigParamX.PM_VFOAB:
                            ri.VfoA = (decimal)(Rig2.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig2.FreqB / 1000.0);
                            ri.VfoUndefined = 0;
                            ri.RxVfo = RadioInformation.VFO.VfoA;
                            ri.TxVfo = RadioInformation.VFO.VfoB;
                            if (ri.VfoA == 0)
                            {
                                ri.VfoA = (decimal)(Rig2.GetRxFrequency() / 1000.0);
                                if (ri.VfoA == 0)
                                {
                                    ri.RxVfo = RadioInformation.VFO.None;
                                }
                            }
                            if (ri.VfoB == 0)
                            {
                                ri.VfoB = (decimal)(Rig2.GetTxFrequency() / 1000.0);
                                if (ri.VfoB == 0)
                                {
                                    ri.TxVfo = RadioInformation.VFO.None;
                                }
                            }
                            break;
                        case RigParamX.PM_VFOB:
                            ri.VfoA = (decimal)(Rig2.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig2.FreqB / 1000.0);
                            ri.VfoUndefined = 0;
                            ri.RxVfo = RadioInformation.VFO.VfoB;
                            ri.TxVfo = RadioInformation.VFO.VfoB;
                            if (Rig2.Split == RigParamX.PM_SPLITON)
                            {
                                if (Rig2.FreqA > 0)
                                {
                                    ri.TxVfo = RadioInformation.VFO.VfoA;
                                }
                            }
                            if (ri.VfoB == 0)
                            {
                                ri.VfoB = (decimal)(Rig2.GetRxFrequency() / 1000.0);
                                if (ri.VfoB == 0)
                                {
                                    ri.VfoB = (decimal)(Rig2.GetTxFrequency() / 1000.0);
                                    if (ri.VfoB == 0)
                                    {
                                        ri.RxVfo = RadioInformation.VFO.None;
                                        ri.TxVfo = RadioInformation.VFO.None;
                                    }
                                }
                            }
                            break;
                        case RigParamX.PM_VFOBB:
                            ri.VfoA = (decimal)(Rig2.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig2.FreqB / 1000.0);
                            ri.VfoUndefined = 0;
                            ri.RxVfo = RadioInformation.VFO.VfoB;
                            ri.TxVfo = RadioInformation.VFO.VfoB;
                            if (ri.VfoB == 0)
                            {
                                ri.VfoB = (decimal)(Rig2.GetRxFrequency() / 1000.0);
                                if (ri.VfoB == 0)
                                {
                                    ri.VfoB = (decimal)(Rig2.GetTxFrequency() / 1000.0);
                                    if (ri.VfoB == 0)
                                    {
                                        ri.RxVfo = RadioInformation.VFO.None;
                                        ri.TxVfo = RadioInformation.VFO.None;
                                    }
                                }
                            }
                            break;
                        case RigParamX.PM_VFOBA:
                            ri.VfoA = (decimal)(Rig2.FreqA / 1000.0);
                            ri.VfoB = (decimal)(Rig2.FreqB / 1000.0);
                            ri.VfoUndefined = 0;
                            ri.RxVfo = RadioInformation.VFO.VfoB;
                            ri.TxVfo = RadioInformation.VFO.VfoA;
                            if (ri.VfoA == 0)
                            {
                                ri.VfoA = (decimal)(Rig2.GetTxFrequency() / 1000.0);
                                if (ri.VfoA == 0)
                                {
                                    ri.TxVfo = RadioInformation.VFO.None;
                                }
                            }
                            if (ri.VfoB == 0)
                            {
                                ri.VfoB = (decimal)(Rig2.GetRxFrequency() / 1000.0);
                                if (ri.VfoB == 0)
                                {
                                    ri.RxVfo = RadioInformation.VFO.None;
                                }
                            }
                            break;
                    }

                    LogWriter.Write(Log4OMStrings.CAT_INFORMATION_VFO + Rig2.Vfo.ToString() + Log4OMStrings.CAT_INFORMATION_VFOA + ri.VfoA.ToString() + Log4OMStrings.CAT_INFORMATION_VFOB + ri.VfoB.ToString() + Log4OMStrings.CAT_INFORMATION_UNDEFINED + ri.VfoUndefined.ToString() + Log4OMStrings.RIG1_RXVFO_RXVFO + ri.RxVfo.ToString() + Log4OMStrings.RIG1_RXVFO_TXVFO + ri.TxVfo.ToString(), Log4OmLogLevel.Info);
                    if (LogWriter.CurrentLogLevel >= Log4OmLogLevel.Debug)
                    {
                        LogWriter.Write(Log4OMStrings.CAT_INFORMATION_VFO_FULL + Rig2.Vfo.ToString() + Log4OMStrings.CAT_INFORMATION_VFO_FULL_FREQ + Rig2.Freq.ToString() + Log4OMStrings.CAT_INFORMATION_VFO_FULL_FREQUENCY + Rig2.GetRxFrequency().ToString() + Log4OMStrings.CAT_INFORMATION_VFO_FULL_TX + Rig2.GetTxFrequency().ToString() + Log4OMStrings.CAT_INFORMATION_VFO_FULL_VFOAA + Rig2.FreqA.ToString() + Log4OMStrings.CAT_INFORMATION_VFO_FULL_VFOBB + Rig2.FreqB.ToString() + Log4OMStrings.CAT_INFORMATION_VFO_FULL_SPLIT + Rig2.Split.ToString(), LogWriter.Log4OmLogLevel.Debug);
                    }
                }
                
                // Only a positive, enabled offset is added, and only to non-zero values, so an
                // empty VFO stays 0. The VFO A offset also shifts VfoUndefined. For example, a
                // VfoA of 14064 with offset 10 becomes 14074, the reverse of the subtraction in
                // UpdateFrequency.
                if (Storage.Storage.OffsetVfoA > 0 && Storage.Storage.EnableOffsetVfoA)
                {
                    LogWriter.Write(Log4OMStrings.CAT_CHANGING_OFFSET_VFOA + Storage.Storage.OffsetVfoA.ToString(), LogWriter.Log4OmLogLevel.Info);
                    if (ri.VfoA > 0)
                    {
                        ri.VfoA = ri.VfoA + Storage.Storage.OffsetVfoA;
                    }
                    if (ri.VfoUndefined > 0)
                    {
                        ri.VfoUndefined = ri.VfoUndefined + Storage.Storage.OffsetVfoA;
                    }
                }
                // The VFO B offset applies only to VfoB. VfoUndefined has already received the A
                // offset above.
                if (Storage.Storage.OffsetVfoB > 0 && Storage.Storage.EnableOffsetVfoB)
                {
                    LogWriter.Write(Log4OMStrings.CAT_CHANGING_OFFSET_VFOB + Storage.Storage.OffsetVfoB.ToString(), LogWriter.Log4OmLogLevel.Info);
                    if (ri.VfoB > 0)
                    {
                        ri.VfoB = ri.VfoB + Storage.Storage.OffsetVfoB;
                    }

                }

                // Offsets are included in the returned values, so ChangeRig's non-zero test and
                // its subscribers see the shifted frequencies.
                return ri;
            }
            catch(Exception ex)
            {
                // Any exception, including a null rig field before the worker has run, is logged
                // and turned into an empty RadioInformation, so callers get an object with every
                // value at its default, never null.
                Common.LogWriter.Write(ex);
                return new RadioInformation();
            }
        }
        #endregion Get Values
        #endregion Declaration 
    }
}
