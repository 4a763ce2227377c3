/*
 * Hosts a WCF service over HTTP or net.tcp and passes what the service and its host report on to
 * the rest of the application through static events. RunServices builds the listening address from
 * the user configuration or from a given path. It then creates a ServiceHost for WCFService when
 * no host exists or the last one is closed, adds metadata, debug and service endpoints, and opens
 * it. StopServices closes or drops that host, and GetStatus reports its state. The static Host
 * field is the state these share, and each run or stop records its outcome in Storage.StatusInfo
 * and writes it to Storage.StatusPath.
 */
using System;
using System.ServiceModel;
using GalvoTra.Common;
using GalvoTra.Storage;
using GalvoTra.BE;

namespace GalvoTra.WCF
{
    /// <summary>
    /// All state is static, so every caller in the process shares one host slot and one set of
    /// event subscribers.
    /// </summary>
    public static class WCFManagement
    {
        /// <summary>
        /// Stays null until RunServices first constructs a host; StopServices resets it to null
        /// only when the host has faulted, which lets the next RunServices build a new one.
        /// </summary>
        internal static ServiceHost Host = null;
        /// <summary>
        /// Set by every RunServices call that gets past the port check; it is both the host's base
        /// address and the service endpoint's address, so the relative mex address resolves below
        /// it.
        /// </summary>
        private static Uri bindingConfigurationAddress;
        /// <summary>
        /// The context of the thread that started the host (the main window's).
        /// </summary>
        private static System.Threading.SynchronizationContext hostContext;

        public delegate void WCFConnectionHandler(string commState, string message);
        public delegate void WCFOpenQsoForEditHandler(string qsoId);
        public delegate void WCFAddQsoHandler(QSO qso);
        /// <summary>
        /// Raised with a CommunicationState name and a message on each host state change and on
        /// each GetStatus call; handlers run on whichever thread raises it.
        /// </summary>
        public static event WCFConnectionHandler WCFConnectionEvent;
        public static event WCFOpenQsoForEditHandler WCFOpenQsoForEditEvent;
        public static event WCFAddQsoHandler WCFAddQsoEvent;

        /// <summary>
        /// Every failure, the port clash included, is caught and logged rather than thrown, so
        /// callers learn the outcome only through the status file, the events or GetStatus.
        /// </summary>
        public static void RunServices(String path)
        {
            LogWriter.Write("Starting RunServices using path " + path, LogWriter.Log4OmLogLevel.Info);

            try
            {
                Storage.Storage.TheUserConfiguration.WcfConfiguration.UseTCP = false;
                // TcpPort is compared with Port whatever transport is chosen; a clash stops the
                // run before any address or host is made, though the finally block still writes
                // the status file.
                if (Storage.Storage.TheUserConfiguration.WcfConfiguration.TcpPort == Storage.Storage.TheUserConfiguration.WcfConfiguration.Port)
                {
                    throw new Exception("Your TCP port may not be the same as your Port");
                }

                Storage.Storage.StatusInfo["WCF"]["Port"] = Storage.Storage.TheUserConfiguration.WcfConfiguration.TcpPort.ToString();
                Storage.Storage.StatusInfo["WCF"]["useTCP"] = Storage.Storage.TheUserConfiguration.WcfConfiguration.UseTCP.ToString();

                if (String.IsNullOrEmpty(path))
                {
                    if (!Storage.Storage.TheUserConfiguration.WcfConfiguration.UseTCP)
                    {
                        string dynaPath = "http://" + Storage.Storage.TheUserConfiguration.WcfConfiguration.Address;
                        dynaPath += ":" + Storage.Storage.TheUserConfiguration.WcfConfiguration.Port.ToString()
                            + @"/" + Storage.Storage.TheUserConfiguration.WcfConfiguration.ServiceName;

                        LogWriter.Write("WCF Path: " + dynaPath, LogWriter.Log4OmLogLevel.Debug);
                        bindingConfigurationAddress = new Uri(dynaPath);
                        Storage.Storage.StatusInfo["WCF"]["Path"] = dynaPath;
                    }
                    else
                    {
                        string tcpPath = "net.tcp://" + Storage.Storage.TheUserConfiguration.WcfConfiguration.Address;
                        tcpPath += ":" + Storage.Storage.TheUserConfiguration.WcfConfiguration.Port.ToString()
                            + @"/" + Storage.Storage.TheUserConfiguration.WcfConfiguration.ServiceName;

                        LogWriter.Write("WCF TCP Path: " + tcpPath, LogWriter.Log4OmLogLevel.Debug);
                        bindingConfigurationAddress = new Uri(tcpPath);
                        Storage.Storage.StatusInfo["WCF"]["Path"] = tcpPath;
                    }
                }
                else
                {
                    if (!Storage.Storage.TheUserConfiguration.WcfConfiguration.UseTCP)
                    {
                        string dynaPath = "http://" + path;

                        LogWriter.Write("WCF Path: " + dynaPath, LogWriter.Log4OmLogLevel.Debug);
                        bindingConfigurationAddress = new Uri(dynaPath);
                        Storage.Storage.StatusInfo["WCF"]["Path"] = dynaPath;
                    }
                    else
                    {
                        string tcpPath = "net.tcp://" + path;

                        LogWriter.Write("WCF TCP Path: " + tcpPath, LogWriter.Log4OmLogLevel.Debug);
                        bindingConfigurationAddress = new Uri(tcpPath);
                        Storage.Storage.StatusInfo["WCF"]["Path"] = tcpPath;
                    }
                }

                if (String.IsNullOrEmpty(bindingConfigurationAddress.ToString()))
                {
                    throw new Exception("WCF initialization: The Uri seems to be empty...");
                }

                // A host that is Opened, Opening or Faulted is left alone, so a second RunServices
                // call opens no second listener; a faulted host must first be dropped by
                // StopServices.
                if (Host == null || Host.State == CommunicationState.Closed)
                {
                    Host = new ServiceHost(typeof(WCFService), bindingConfigurationAddress);
                    // WCFService's events are static and outlive each host, so the handler is
                    // removed before it is added to keep exactly one subscription across restarts.
                    WCFService.OpenEditFormEvent -= WCFService_OpenEditFormEvent;
                    WCFService.OpenEditFormEvent += WCFService_OpenEditFormEvent;
                    WCFService.AddQsoEvent -= WCFService_AddQsoEvent;
                    WCFService.AddQsoEvent += WCFService_AddQsoEvent;

                    // These are attached to each new host, because a closed host is replaced
                    // rather than reopened.
                    Host.Closed += WCFService_Closed;
                    Host.Closing += WCFService_Closing;
                    Host.Faulted += WCFService_Faulted;
                    Host.Opening += WCFService_Opening;
                    Host.Opened += WCFService_Opened;

                    if (Host != null)
                    {
                        // Metadata over HTTP GET goes with the mex endpoint added below; both
                        // exist only for the HTTP transport.
                        if (!Storage.Storage.TheUserConfiguration.WcfConfiguration.UseTCP) // no mex for TCP
                        {
                            var mex = Host.Description.Behaviors.Find<System.ServiceModel.Description.ServiceMetadataBehavior>();
                            if (mex == null)
                            {
                                mex = new System.ServiceModel.Description.ServiceMetadataBehavior();
                                Host.Description.Behaviors.Add(mex);
                            }
                            mex.HttpGetEnabled = true;
                        }

                        // Fault messages sent to clients then carry the service's exception
                        // details.
                        var dbg = Host.Description.Behaviors.Find<System.ServiceModel.Description.ServiceDebugBehavior>();
                        if (dbg == null)
                        {
                            dbg = new System.ServiceModel.Description.ServiceDebugBehavior();
                            dbg.IncludeExceptionDetailInFaults = true;
                            Host.Description.Behaviors.Add(dbg);
                        }
                        else
                        {
                            dbg.IncludeExceptionDetailInFaults = true;
                        }
                       
                        if (!Storage.Storage.TheUserConfiguration.WcfConfiguration.UseTCP) // no mex for TCP
                        {
                            Host.AddServiceEndpoint(
                                "IMetadataExchange",
                                System.ServiceModel.Description.MetadataExchangeBindings.CreateMexHttpBinding(),
                                "mex");
                            Host.AddServiceEndpoint(
                                (typeof(IWCFService)),
                                new WSHttpBinding(SecurityMode.None),
                                bindingConfigurationAddress);
                        }
                        else
                        {
                            Host.AddServiceEndpoint(
                                (typeof(IWCFService)),
                                new NetTcpBinding(SecurityMode.None),
                                bindingConfigurationAddress);
                        }

                        // Captured before Open so WCFService_OpenEditFormEvent can hand work back
                        // to this thread; it is null when the calling thread has no
                        // synchronization context.
                        hostContext = System.Threading.SynchronizationContext.Current;
                        // Under Mono the bindings' transaction-flow listener leaves its open
                        // TransactionScope as this thread's ambient transaction, which every later
                        // database connection of this thread would join; it is put back.
                        System.Transactions.Transaction ambient = System.Transactions.Transaction.Current;
                        // If Open throws, the following lines are skipped, the State entry is not
                        // set to Open, and the catch logs the error.
                        Host.Open();
                        System.Transactions.Transaction.Current = ambient;
                        Storage.Storage.StatusInfo["WCF"]["State"] = "Open";
                        LogWriter.Write("WCF Service Opened", LogWriter.Log4OmLogLevel.Info);

                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("WCF initialization failed at step ???", ex);
            }
            finally
            {
                // Runs on success and failure alike, so the status file holds whatever Port,
                // useTCP, Path and State entries were set before any error.
                Functions.WriteStatusInfo(Storage.Storage.StatusInfo, Storage.Storage.StatusPath);
            }
        }

        /// <summary>
        /// Send is synchronous, so the service's call returns only after WCFOpenQsoForEditEvent's
        /// handlers have finished on the host thread; e.Message is passed on as the QSO id.
        /// </summary>
        private static void WCFService_OpenEditFormEvent(object sender, CustomEventArgs e)
        {
            // The service's calls run on worker threads, so the editor is opened on the thread
            // that started the host.
            if (hostContext != null) hostContext.Send(state => WCFOpenQsoForEditEvent?.Invoke(e.Message), null);
            else WCFOpenQsoForEditEvent?.Invoke(e.Message);
        }

        /// <summary>
        /// Forwards the QSO on the thread that raised AddQsoEvent, with no marshalling, so
        /// subscribers that touch the UI must switch threads themselves.
        /// </summary>
        private static void WCFService_AddQsoEvent(object sender, CustomEventQsoArgs e)
        {
            WCFAddQsoEvent?.Invoke(e.qso);
        }

        /// <summary>
        /// Uses the configured address, port and service name.
        /// </summary>
        public static void RunServices()
        {
            RunServices(String.Empty);
        }

        /// <summary>
        /// Does nothing when no host exists or it is already closed.
        /// </summary>
        public static void StopServices()
        {
            if (Host != null)
            {
                if (Host.State != CommunicationState.Closed)
                {
                    LogWriter.Write("Closing ServiceHost...", LogWriter.Log4OmLogLevel.Info);
                    try
                    {
                        // A faulted host is dropped instead of closed, which leaves Host null so
                        // the next RunServices creates a fresh one.
                        if (Host.State == CommunicationState.Faulted)
                        {
                            Host = null;
                        }
                        else
                        {
                            Host.Close();
                        }
                        LogWriter.Write("Closing WCF OK", LogWriter.Log4OmLogLevel.Info);
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write("Closing WCF ServiceHost faulted : ", ex);
                    }
                    finally
                    {
                        // Set whether closing succeeded or threw, so after any stop attempt on an
                        // open or faulted host the status file reads Closed.
                        Storage.Storage.StatusInfo["WCF"]["State"] = "Closed";
                        Functions.WriteStatusInfo(Storage.Storage.StatusInfo, Storage.Storage.StatusPath);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the host state's name and raises WCFConnectionEvent with that name and an empty
        /// message; a missing host counts as Closed, and an error while reading the state reports
        /// Faulted.
        /// </summary>
        public static string GetStatus()
        {
            try
            {
                if (Host != null)
                {
                    WCFConnectionEvent?.Invoke(Host.State.ToString(), String.Empty);
                    return Host.State.ToString();
                }
                else
                {
                    WCFConnectionEvent?.Invoke(CommunicationState.Closed.ToString(), String.Empty);
                    return CommunicationState.Closed.ToString();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error getting the ServiceHostState", ex);
                WCFConnectionEvent?.Invoke(CommunicationState.Faulted.ToString(), String.Empty);
                return CommunicationState.Faulted.ToString();
            }
        }

        /// <summary>
        /// This and the four handlers below log one host transition each and forward it as the
        /// state name plus a fixed message, on the thread on which ServiceHost raises it.
        /// </summary>
        static void WCFService_Closed(object sender, EventArgs e)
        {
            LogWriter.Write(CommunicationState.Closed.ToString(), LogWriter.Log4OmLogLevel.Info);
            WCFConnectionEvent?.Invoke(CommunicationState.Closed.ToString(), "WCF Service Closed");
        }

        static void WCFService_Closing(object sender, EventArgs e)
        {
            LogWriter.Write(CommunicationState.Closing.ToString(), LogWriter.Log4OmLogLevel.Info);
            WCFConnectionEvent?.Invoke(CommunicationState.Closing.ToString(), "WCF Service Closing");
        }

        static void WCFService_Faulted(object sender, EventArgs e)
        {
            LogWriter.Write(CommunicationState.Faulted.ToString(), LogWriter.Log4OmLogLevel.Info);
            WCFConnectionEvent?.Invoke(CommunicationState.Faulted.ToString(), "WCF Service Faulted");
        }

        static void WCFService_Opened(object sender, EventArgs e)
        {
            LogWriter.Write(CommunicationState.Opened.ToString(), LogWriter.Log4OmLogLevel.Info);
            WCFConnectionEvent?.Invoke(CommunicationState.Opened.ToString(), "WCF Service Opened");
        }

        static void WCFService_Opening(object sender, EventArgs e)
        {
            LogWriter.Write(CommunicationState.Opening.ToString(), LogWriter.Log4OmLogLevel.Info);
            WCFConnectionEvent?.Invoke(CommunicationState.Opening.ToString(), "WCF Service Opening");
        }
    }
}
