/*
 * Receives OmniRig callbacks and turns them into this application's own events. It acts only on
 * rig 1 or 2, and then only when that number equals OmniRigManagement.SelectedRig. Each rig runs
 * the same logic against its own Rig1 or Rig2 object. ParamsChange reads the radio information,
 * maps the OmniRig mode to a display string and a log string, and raises
 * CatInformationUpdatedEvent. StatusChange counts not-responding reports in the shared
 * OmniRigManagement.failureCount, which ParamsChange resets once any VFO reads non-zero, and stops
 * OmniRig at five. Exceptions inside each callback are logged and swallowed.
 */
using System;
using GalvoTra.BE;
using OmniRig;
using GalvoTra.Storage;
using GalvoTra.Common;

namespace GalvoTra.BL
{
    /// <summary>
    /// Implements IOmniRigXEvents, so each public method below is one of that interface's
    /// callbacks.
    /// </summary>
    public class OmniRigSinkClass : IOmniRigXEvents
    {

        #region "Declare events and delegates"

        /// <summary>
        /// The first argument reports whether the rig is reachable; every call in this class passes
        /// false for timeout.
        /// </summary>
        public delegate void CommConnectedHandler(bool connected, bool timeout);
        public event CommConnectedHandler CommConnectedEvent;

        /// <summary>
        /// Raised with the RadioInformation read for the selected rig, after Updated has been set
        /// to true.
        /// </summary>
        public delegate void CATInformationUpdatedHandler(RadioInformation radioInformation);
        public event CATInformationUpdatedHandler CatInformationUpdatedEvent;

        /// <summary>
        /// Carries the RigNumber exactly as RigTypeChange received it.
        /// </summary>
        public delegate void CATInformationRigChangedHandler(int rigNumber);

        public event CATInformationRigChangedHandler CATInformationRigChangedEvent;

        #endregion

        #region "Event handlers"

        /// <summary>
        /// Custom replies are ignored; the empty body only satisfies the interface.
        /// </summary>
        public void CustomReply(int RigNumber, object Ob1, object Ob2)
        {
        }

        public void RigTypeChange(int RigNumber)
        {
            try
            {
                // Refreshes the cached rig reference from the engine, so later Mode and Status
                // reads in ParamsChange and StatusChange use the engine's current rig object.
                if (RigNumber == 1)
                {
                    OmniRigManagement.Rig1 = OmniRigManagement.OmniRigEngine.Rig1;
                }
                if (RigNumber == 2)
                {
                    OmniRigManagement.Rig2 = OmniRigManagement.OmniRigEngine.Rig2;
                }
                // Raised for any rig number, including numbers other than 1 or 2 and rigs that are
                // not selected.
                CATInformationRigChangedEvent?.Invoke(RigNumber);
            }
            catch (Exception ex)
            {
                // If the assignment throws, the exception is logged and the rig-changed event is
                // not raised.
                LogWriter.Write("Error in OmniRigEventSink.RigTypeChange for Rig " + RigNumber, ex);
            }
        }

        /// <summary>
        /// Visibility changes are ignored.
        /// </summary>
        public void VisibleChange()
        {
        }

        public void ParamsChange(int RigNumber, int Params)
        {
            try
            {
                // The non-short-circuit & evaluates both comparisons but gives the same result as
                // &&. A callback for an unselected rig falls through both blocks and does nothing.
                if ((RigNumber == 1 & OmniRigManagement.SelectedRig == RigNumber))
                {
                    RadioInformation r = OmniRigManagement.GetRadioInformation(RigNumber);
                    // Any non-zero frequency counts as a live rig. It resets failureCount, so the
                    // StatusChange retry counter restarts. The connected event is raised here only
                    // while Storage.CATRunning is false.
                    if (r.VfoA != 0 || r.VfoB != 0 || r.VfoUndefined != 0)
                    {
                        OmniRigManagement.failureCount = 0;
                        if (!Storage.Storage.CATRunning)
                        {
                            CommConnectedEvent?.Invoke(true, false);
                        }
                    }
                    // Find mode for rig 1
                    switch (OmniRigManagement.Rig1.Mode)
                    {
                        // Mode is the display form and ModeForLog the logging form. For example,
                        // PM_SSB_U gives "USB" and "SSB", and PM_DIG_U gives "DATA-USB" and "USB".
                        // A mode matching no case leaves both fields as GetRadioInformation
                        // returned them.
                        case RigParamX.PM_AM:
                            r.Mode = "AM";
                            r.ModeForLog = "AM";
                            break;
                        case RigParamX.PM_CW_L:
                            r.Mode = "CW";
                            r.ModeForLog = "CW";
                            break;
                        // Upper-sideband CW is shown as "CW-R" but still logged as plain "CW".
                        case RigParamX.PM_CW_U:
                            r.Mode = "CW-R";
                            r.ModeForLog = "CW";
                            break;
                        case RigParamX.PM_DIG_L:
                            r.Mode = "DATA-LSB";
                            r.ModeForLog = "LSB";
                            break;
                        case RigParamX.PM_DIG_U:
                            r.Mode = "DATA-USB";
                            r.ModeForLog = "USB";
                            break;
                        case RigParamX.PM_FM:
                            r.Mode = "FM";
                            r.ModeForLog = "FM";
                            break;
                        case RigParamX.PM_SSB_L:
                            r.Mode = "LSB";
                            r.ModeForLog = "SSB";
                            break;
                        case RigParamX.PM_SSB_U:
                            r.Mode = "USB";
                            r.ModeForLog = "SSB";
                            break;
                    }
                    LogWriter.Write("Radio is set to: " + r.Mode + " (" + r.ModeForLog, LogWriter.Log4OmLogLevel.Debug);
                    // CAT-data with this has the value to assign
                    r.Updated = true;
                    // Raised even when every VFO reads zero, so subscribers may receive Updated
                    // set to true with zero frequencies.
                    CatInformationUpdatedEvent?.Invoke(r);
                }

                // Mirrors the rig 1 block, so any change to the mode mapping must be made in both
                // blocks.
                if ((RigNumber == 2 & OmniRigManagement.SelectedRig == RigNumber))
                {
                    RadioInformation r = OmniRigManagement.GetRadioInformation(RigNumber);
                    if (r.VfoA != 0 || r.VfoB != 0 || r.VfoUndefined != 0)
                    {
                        OmniRigManagement.failureCount = 0;
                        if (!Storage.Storage.CATRunning)
                        {
                            CommConnectedEvent?.Invoke(true, false);
                        }
                    }
                    // Find mode for rig 2
                    switch (OmniRigManagement.Rig2.Mode)
                    {
                        case RigParamX.PM_AM:
                            r.Mode = "AM";
                            r.ModeForLog = "AM";
                            break;
                        case RigParamX.PM_CW_L:
                            r.Mode = "CW";
                            r.ModeForLog = "CW";
                            break;
                        case RigParamX.PM_CW_U:
                            r.Mode = "CW-R";
                            r.ModeForLog = "CW";
                            break;
                        case RigParamX.PM_DIG_L:
                            r.Mode = "DATA-LSB";
                            r.ModeForLog = "LSB";
                            break;
                        case RigParamX.PM_DIG_U:
                            r.Mode = "DATA-USB";
                            r.ModeForLog = "USB";
                            break;
                        case RigParamX.PM_FM:
                            r.Mode = "FM";
                            r.ModeForLog = "FM";
                            break;
                        case RigParamX.PM_SSB_L:
                            r.Mode = "LSB";
                            r.ModeForLog = "SSB";
                            break;
                        case RigParamX.PM_SSB_U:
                            r.Mode = "USB";
                            r.ModeForLog = "SSB";
                            break;
                    }
                    LogWriter.Write("Radio is set to: " + r.Mode + " (" + r.ModeForLog, LogWriter.Log4OmLogLevel.Debug);
                    // CAT-data with this has the value to assign
                    r.Updated = true;
                    CatInformationUpdatedEvent?.Invoke(r);
                }

            }
            catch (Exception ex)
            {
                LogWriter.Write("Error in OmniRigEventSink.ParamsChange for rig " + RigNumber, ex);
            }
        }

        /// <summary>
        /// Reacts to rig status reports. A not-responding status counts toward shutdown, online
        /// signals connected, and any other status signals disconnected.
        /// </summary>
        public void StatusChange(int RigNumber)
        {
            try
            {
                if ((RigNumber == 1 & OmniRigManagement.SelectedRig == RigNumber))
                {
                    // The status is read from the cached Rig1, which RigTypeChange keeps current.
                    RigStatusX aa = OmniRigManagement.Rig1.Status;
                    switch (aa)
                    {
                        case RigStatusX.ST_NOTRESPONDING:
                            {
                                // The first miss is silent; logging starts at the second
                                // consecutive miss.
                                OmniRigManagement.failureCount += 1;
                                if (OmniRigManagement.failureCount > 1)
                                    LogWriter.Write("OmniRig not responding for rig " + RigNumber + ". Retrying " + OmniRigManagement.failureCount.ToString() + ".", LogWriter.Log4OmLogLevel.Info);
                                // Re-reads the radio with Params 0. If a VFO now reads non-zero,
                                // ParamsChange resets failureCount to 0, so the count only grows
                                // while frequencies stay at zero. Trace: five not-responding
                                // reports in a row with zero VFOs take the count 1, 2, 3, 4, 5,
                                // and the fifth triggers shutdown.
                                ParamsChange(RigNumber, 0);
                                // Shutdown happens only when something subscribes to
                                // CommConnectedEvent. The count is cleared before
                                // StopOmniRig(true), so a restarted session begins from zero.
                                if (OmniRigManagement.failureCount >= 5 && CommConnectedEvent is object)
                                {
                                    LogWriter.Write("OmniRig not responding for rig " + RigNumber + ". Shutting OmniRig down.", LogWriter.Log4OmLogLevel.Warn);
                                    OmniRigManagement.failureCount = 0;
                                    OmniRigManagement.StopOmniRig(true);
                                }

                                break;
                            }

                        // Unlike ParamsChange, the online status raises connected without checking
                        // Storage.CATRunning.
                        case RigStatusX.ST_ONLINE:
                            {
                                LogWriter.Write("OmniRig is online on rig " + RigNumber, LogWriter.Log4OmLogLevel.Info);
                                CommConnectedEvent?.Invoke(true, false);
                                break;
                            }

                        // Any status other than not responding or online is reported as
                        // disconnected.
                        default:
                            {
                                CommConnectedEvent?.Invoke(false, false);
                                break;
                            }
                    }
                }

                // Mirrors the rig 1 block. Both rigs share the single failureCount, but only the
                // selected rig ever changes it.
                if ((RigNumber == 2 & OmniRigManagement.SelectedRig == RigNumber))
                {
                    RigStatusX aa = OmniRigManagement.Rig2.Status;
                    switch (aa)
                    {
                        case RigStatusX.ST_NOTRESPONDING:
                            {
                                OmniRigManagement.failureCount += 1;
                                if (OmniRigManagement.failureCount > 1)
                                    LogWriter.Write("OmniRig not responding for rig " + RigNumber + ". Retrying " + OmniRigManagement.failureCount.ToString() + ".", LogWriter.Log4OmLogLevel.Info);
                                ParamsChange(RigNumber, 0);
                                if (OmniRigManagement.failureCount >= 5 && CommConnectedEvent is object)
                                {
                                    LogWriter.Write("OmniRig not responding for rig " + RigNumber + ". Shutting OmniRig down.", LogWriter.Log4OmLogLevel.Warn);
                                    OmniRigManagement.failureCount = 0;
                                    OmniRigManagement.StopOmniRig(true);
                                }
                                break;
                            }

                        case RigStatusX.ST_ONLINE:
                            {
                                LogWriter.Write("OmniRig is online on rig " + RigNumber, LogWriter.Log4OmLogLevel.Info);
                                CommConnectedEvent?.Invoke(true, false);
                                break;
                            }

                        default:
                            {
                                CommConnectedEvent?.Invoke(false, false);
                                break;
                            }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception, including one from StopOmniRig or a subscriber, is logged and
                // swallowed here.
                LogWriter.Write("Error in OmniRigEventSink.StatusChange for rig " + RigNumber, ex);
            }
        }

        #endregion
    }
}
