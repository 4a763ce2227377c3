/*
 * Drives a serial Morse keyer as one static instance at 1200 baud. OpenWinkey opens the port,
 * checks that the device echoes back a 'U', reads a version byte, pushes all settings and picks a
 * keyer mode from the version, then starts two background workers. The monitor worker reads every
 * incoming byte and sorts it by its top two bits into status, speed-pot or echo data, raising the
 * matching event. The send worker takes characters off the front of the shared CWBuffer string
 * while the status stored by the monitor allows. The wk_ methods each write one command and keep
 * its value in a private field so WK_SendMode can resend the whole set, while CloseWinkey stops
 * the workers and the port and Storage.Storage.WinKeyerOpen tracks whether the keyer is usable.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Text;
using System.Threading;

using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace GalvoTra.WinKeyer
{

    /// <summary>
    /// All state is static, so a later OpenWinkey puts a new SerialPort and new workers into the
    /// same fields.
    /// </summary>
    public static class WinKeyerHardware
    {
        /// <summary>
        /// Receives the speed-pot reading after winkey_wpm_min has been added to it, and is raised
        /// from the monitor worker thread.
        /// </summary>
        public delegate void SpeedPotUpdatedHandler(int speed);
        private static  SpeedPotUpdatedHandler speedPotUpdated;

        /// <summary>
        /// Raised after each echo byte is queued in EcoBuffer; handlers read the bytes back with
        /// wk_getEcho.
        /// </summary>
        public delegate void EchoBufferHandler();
        private static EchoBufferHandler echoBuffer;

        /// <summary>
        /// The monitor raises only Idle, BREAKIN, BUSY or WAIT through this delegate, never
        /// BufferAlmostFull or KEYDOWN.
        /// </summary>
        public delegate void StatusChangeHandler(WinKeyStatusEnum status);
        private static StatusChangeHandler statusChange;

        /// <summary>
        /// Chooses the sidetone encoding in wk_sidetone. OpenWinkey sets it to 1, 2 or 3 from the
        /// version byte and leaves the earlier value when the version is 0 or 40 and up.
        /// </summary>
        public static int WinkeyerVersion = 3;

        /// <summary>
        /// Shared by both workers and by every wk_ command, and replaced on each OpenWinkey.
        /// </summary>
        internal static SerialPort serialPort;
        /// <summary>
        /// Holds echo bytes from the monitor and gets a capacity of 256 in OpenWinkey. It is null
        /// until then, so calling wk_getEcho earlier falls into its outer catch and returns 0.
        /// </summary>
        private static CircularBuffer EcoBuffer;

        /// <summary>
        /// Text waiting to be keyed. Characters are taken from the front one at a time by the send
        /// worker or by WKTransmit, so text appended here goes out with no further call while the
        /// send worker runs.
        /// </summary>
        public static string CWBuffer = string.Empty;

        /// <summary>
        /// Raw version byte read during OpenWinkey; CloseWinkey resets it to 0.
        /// </summary>
        public static Byte WKVersion = 0;
        /// <summary>
        /// Low six bits of the last status byte, written by the monitor. The send loops compare it
        /// as a number with WinKeyStatusEnum.KEYDOWN (4), so any value from 5 up holds sending
        /// back.
        /// </summary>
        public static Byte WKStatus = 0;
        /// <summary>
        /// Last pot reading with winkey_wpm_min added.
        /// </summary>
        public static Byte WKSpeedPot = 0;

        //	Default WinKeyer settings
        private static Byte winkey_mode_reg = 2;
        /// <summary>
        /// These winkey_ fields mirror what was last sent to the keyer. WK_SendMode writes them in
        /// wire order, and SetWinkeyDefaults restores these same starting values.
        /// </summary>
        private static Byte winkey_speed = 10;				// 10 WPM
        private static Byte winkey_sidetone = 5;
        private static Byte winkey_weight = 50;				//	Normal
        private static Byte winkey_lead_in_time = 0;			//	0 ms
        private static Byte winkey_tail_time = 0;				//	0 ms
        /// <summary>
        /// The monitor also adds this minimum to every speed-pot byte, so changing it shifts
        /// WKSpeedPot.
        /// </summary>
        private static Byte winkey_wpm_min = 5;				//	5 WPM
        /// <summary>
        /// Stored as maximum less minimum: 20 above the 5 WPM minimum gives the 25 WPM noted.
        /// </summary>
        private static Byte winkey_wpm_range = 20;			//	25 WPM
        private static Byte winkey_x2_mode = 0;
        private static Byte winkey_kcomp = 0;					//	0
        private static Byte winkey_farns_wpm = 0;				//	0 WPM
        private static Byte winkey_sampadj = 0;				//	0 ms
        private static Byte winkey_ditdah_ratio = 50;			//	50
        private static Byte winkey_pin_cfg = 6;
        private static Byte winkey_x1_mode = 0xff;				// Settable X1 modes = 0xff

        /// <summary>
        /// Replaced on every OpenWinkey once the previous worker has been cancelled or its 3 s wait
        /// has run out.
        /// </summary>
        private static BackgroundWorker backgroundWorkerWinKeyerMonitor = null;
        private static BackgroundWorker backgroundWorkerSendCW = null;

        //  Delegates for WinKeyer events

        public static event SpeedPotUpdatedHandler SpeedPotUpdatedEvent
        {
            // Explicit accessors wrap private delegate fields, so only this class can invoke them.
            // Handlers run on the monitor worker's thread-pool thread, not on the thread that
            // subscribed.
            add => speedPotUpdated += value;
	        remove => speedPotUpdated -= value;
        }

        public static event EchoBufferHandler EchoBufferEvent
        {
            add => echoBuffer += value;
	        remove => echoBuffer -= value;
        }

        public static event StatusChangeHandler StatusChangeEvent
        {
            add => statusChange += value;
	        remove => statusChange -= value;
        }

        [Serializable]
        public enum WinKeyModeEnum : int
        {
            CTSpace,
            AutoSpace,
            SerialEcho,
            PaddleSwap,
            KeyerMode,
            Niambic,
            PaddleEcho,
            NonStick
        }

        [Serializable]
        public enum WinKeyStatusEnum : int
        {
            Idle,
            BufferAlmostFull,
            BREAKIN,
            BUSY,
            KEYDOWN,
            WAIT

        }

        [Serializable]
        public enum PinCfgEnum : int
        {
            UsePTT,
            UseSideTone,
            KeyPort0,
            KeyPort1,
            PaddleHangLSbit,
            PaddleHangMSSbit,
            DahInsertionMode,
            DitInsertionMode
        }

        /// <summary>
        /// Returns "WinKey version N" on success or a failure text, so callers can tell the two
        /// apart only by the string. Any exception, such as a missing port or a 500 ms read
        /// timeout, is caught; the port is then closed through CloseWinkey and the exception
        /// message is returned.
        /// </summary>
        public static string OpenWinkey(string comPort, WinKeyerConfiguration config)
        {

            try
            {
                LogWriter.Write("Openin WinKeyer", LogWriter.Log4OmLogLevel.Debug);
                EcoBuffer = new CircularBuffer(256);
                serialPort = new SerialPort();
                serialPort.BaudRate = 1200;

                serialPort.DataBits = 8;
                serialPort.Handshake = Handshake.None;
                serialPort.Parity = Parity.None;
                serialPort.PortName = comPort;
                serialPort.StopBits = StopBits.One;
                // A silent device makes ReadByte throw TimeoutException after 500 ms, which lands
                // in the catch below.
                serialPort.ReadTimeout = 500;
                serialPort.WriteTimeout = 500;

                serialPort.Open();

                // Two no-op bytes go out ahead of the three-byte echo test, whose reply must be
                // the same 'U'.
                wk_nop();
                wk_nop();
                serialPort.Write(new byte[] { 0, 4, (Byte)'U' }, 0, 3);
                // Should be solid 'U'
                if ((Byte)serialPort.ReadByte() != 'U')
                {                   
                    // WinKeyerOpen has not been set yet at this point, so returning early leaves
                    // the flag untouched and starts no workers.
                    serialPort.Close();
                    return "Wreng Response";
                }

                //	Get Version
                serialPort.Write(new byte[] { 0, 2 }, 0, 2);
                // Version
                Byte version = (Byte)serialPort.ReadByte();
                // A timeout while reading the version also goes to the catch.
                LogWriter.Write("WK " + version.ToString(), LogWriter.Log4OmLogLevel.Debug);

                // All settings go out in one 18-byte write, before WinKeyerOpen is set and before
                // the mode command below.
                SetWinkeyUserSettings(config);

                // Mark WinKey is Opened
                Storage.Storage.WinKeyerOpen = true;

                WKVersion = version;

                // Versions 1–19 select mode 1, 20–29 (0x14–0x1D) mode 2 and 30–39 (0x1E–0x27) mode
                // 3. For example, version 31 is 0x1F, so it sends wk_setWK3mode and sets
                // WinkeyerVersion to 3. A version of 0, or 40 and up, sends no mode command.
                if ((version > 0) && (version <= 19))
                {
                    wk_setWK1mode();
                    WinkeyerVersion = 1;
                }
                else if ((version >= 0x14) && (version < 0x1E)) // 20 - 29
                {
                    wk_setWK2mode();
                    WinkeyerVersion = 2;
                }
                else if ((version >= 0x1E) && (version < 0x28)) // 30 - 39
                {
                    wk_setWK3mode();
                    WinkeyerVersion = 3;
                }

                // Cancel and kill monitor threads with timeout of 3 seconds
                int waitForExit = 3000;
                // Polls every 100 ms for up to 3000 ms, which is 30 checks. If the old worker is
                // still busy after that, a new one is started anyway.
                if (backgroundWorkerWinKeyerMonitor != null && backgroundWorkerWinKeyerMonitor.IsBusy)
                {
                    backgroundWorkerWinKeyerMonitor.CancelAsync();
                    while (backgroundWorkerWinKeyerMonitor.CancellationPending && backgroundWorkerWinKeyerMonitor.IsBusy && waitForExit > 0)
                    {
                        Thread.Sleep(100);
                        waitForExit -= 100;
                    }
                }

                // WKStatus, which the send worker waits on, is updated only by this monitor.
                backgroundWorkerWinKeyerMonitor = new BackgroundWorker();
                backgroundWorkerWinKeyerMonitor.WorkerSupportsCancellation = true;
                backgroundWorkerWinKeyerMonitor.DoWork += backgroundWorkerWinKeyerMonitor_DoWork;
                backgroundWorkerWinKeyerMonitor.WorkerReportsProgress = true;
                backgroundWorkerWinKeyerMonitor.RunWorkerCompleted += backgroundWorkerWinKeyerMonitor_RunWorkerCompleted;
                backgroundWorkerWinKeyerMonitor.RunWorkerAsync();

                // Cancel and kill send threads with timeout of 3 seconds
                waitForExit = 3000;
                if (backgroundWorkerSendCW != null && backgroundWorkerSendCW.IsBusy)
                {
                    backgroundWorkerSendCW.CancelAsync();
                    while (backgroundWorkerSendCW.CancellationPending && backgroundWorkerSendCW.IsBusy && waitForExit > 0)
                    {
                        Thread.Sleep(100);
                        waitForExit -= 100;
                    }
                }

                // The sender checks CWBuffer every 50 ms until it is cancelled.
                backgroundWorkerSendCW = new BackgroundWorker();
                backgroundWorkerSendCW.WorkerSupportsCancellation = true;
                backgroundWorkerSendCW.DoWork += backgroundWorkerSendCW_DoWork;
                backgroundWorkerSendCW.RunWorkerCompleted += backgroundWorkerSendCW_RunWorkerCompleted;
                backgroundWorkerSendCW.RunWorkerAsync();

                LogWriter.Write("WinKey version " + WKVersion.ToString(), LogWriter.Log4OmLogLevel.Debug);
                return "WinKey version " + WKVersion.ToString();
            }
            catch (Exception exception)
            {
                // CloseWinkey sends the close sequence only when WinKeyerOpen is true; its finally
                // block still closes the port opened above.
                CloseWinkey();
                LogWriter.Write(exception);
                return exception.Message;
            }
        }

        /// <summary>
        /// Runs when the send worker ends, whether by cancel, a closed port or an exception, and
        /// only writes a log entry.
        /// </summary>
        private static void backgroundWorkerSendCW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LogWriter.Write("Kilo CW Send", LogWriter.Log4OmLogLevel.Debug);
        }

        /// <summary>
        /// The outer loop ends on cancel, or on a closed port, which also clears WinKeyerOpen. It
        /// also ends on the first exception while sending; that exception is logged and the worker
        /// stays stopped until the next OpenWinkey.
        /// </summary>
        private static void backgroundWorkerSendCW_DoWork(object sender, DoWorkEventArgs e)
        {

            try
            {
                while (!backgroundWorkerSendCW.CancellationPending)
                {
                    if (!serialPort.IsOpen)
                    {
                        Storage.Storage.WinKeyerOpen = false;
                        return;
                    }

                    // A 50 ms pause between checks while the buffer is empty.
                    Thread.Sleep(50);

                    try
                    {

                        while (CWBuffer.Length > 0 && !backgroundWorkerSendCW.CancellationPending)
                        {
                            int delayCounter = 0;
                            // Waits in 100 ms steps while WKStatus is above 4. For example, status
                            // byte 0xC4 leaves WKStatus at 4 and sending continues, while 0xC8
                            // leaves 8 and sending waits.
                            while (WKStatus > (byte)WinKeyStatusEnum.KEYDOWN && !backgroundWorkerSendCW.CancellationPending)
                            {
                                Thread.Sleep(100);
                                delayCounter = delayCounter + 1;

                                // 600 waits of 100 ms is about 60 s. The warning is logged and the
                                // count restarts, so the message repeats about once a minute while
                                // the keyer stays blocked, and the loop never gives up.
                                if (delayCounter > 600)
                                {
                                    LogWriter.Write("WinKeyer Not Sending!", LogWriter.Log4OmLogLevel.Info);
                                    delayCounter = 0;
                                }

                            }

                            if (backgroundWorkerSendCW.CancellationPending)
                                return;

                            // Checked again because CWBuffer is public and can be reassigned, or
                            // emptied by WKTransmit, while this loop waits.
                            if (CWBuffer.Length > 0)
                            {
                                // Characters that Chr maps to 0 or above 255 are dropped from the
                                // queue without being sent.
                                int winKeyChar = Chr(Convert.ToChar(CWBuffer.Substring(0, 1)));
                                if (winKeyChar > 0 && winKeyChar <= 255)
                                    wk_char(Convert.ToByte(winKeyChar));
                                // The first character is removed even when it was dropped, so an
                                // unsendable character cannot stall the queue.
                                CWBuffer = CWBuffer.Substring(1);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        if (!serialPort.IsOpen)
                        {
                            Storage.Storage.WinKeyerOpen = false;
                        }
                        
                        LogWriter.Write(exception);
                        return;
                    }
                }

            }
            catch (Exception exception)
            {
                LogWriter.Write(exception); ;
            }
        }

        /// <summary>
        /// After CloseWinkey, WinKeyerOpen is already false, so this only logs; a monitor that
        /// stops on its own with the flag still set leads to a full CloseWinkey.
        /// </summary>
        private static void backgroundWorkerWinKeyerMonitor_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LogWriter.Write("Kill WinKeyer Monitor", LogWriter.Log4OmLogLevel.Debug);

            // Close WinKeyer port if open
            if (Storage.Storage.WinKeyerOpen)
                CloseWinkey();
        }

        /// <summary>
        /// Checks BytesToRead every 150 ms and reads one byte at a time. Each byte is classed by
        /// its top two bits: 11 is status, 10 is speed pot and anything else is echo.
        /// </summary>
        private static void backgroundWorkerWinKeyerMonitor_DoWork(object sender, DoWorkEventArgs e)
        {

            while (!backgroundWorkerWinKeyerMonitor.CancellationPending)
            {
                try
                {
                    //	Monitor Serial port for winkey status bytes while waiting for received data
                    if (serialPort.BytesToRead == 0)
                    {
                        Thread.Sleep(150);
                        continue;
                    }

                    Byte cByte = (Byte)serialPort.ReadByte();

                    // If the high bits is set, it is a winkeyer status byte
                    if ((cByte & 0xc0) == 0xc0) 
                    {
                        //	WinKey Status Byte
                        WKStatus = (byte)(cByte & 0x3f);
                        //	Check bits for paddle activity
                        if ((cByte & 0x02) != 0 && (cByte & 0x04) == 0)
                        {
                            // For example, 0xC2 has 0x02 set and 0x04 clear, so the keyer buffer
                            // is cleared and BREAKIN raised, while 0xC6 has 0x04 set and reports
                            // BUSY instead. wk_clearbuf only sends a command, so the text already
                            // in CWBuffer stays queued.
                            wk_clearbuf();
                            statusChange?.Invoke(WinKeyStatusEnum.BREAKIN);
                        }
                        else if ((cByte & 0x04) != 0)
                        {
                            statusChange?.Invoke(WinKeyStatusEnum.BUSY);
                        }
                        else if ((cByte & 0x10) != 0)
                        {
                            // Reached only when neither test above matched; for example, 0xD0
                            // gives WAIT.
                            statusChange?.Invoke(WinKeyStatusEnum.WAIT);
                        }
                        else
                        {
                            statusChange?.Invoke(WinKeyStatusEnum.Idle);
                        }
                    }
                    else if ((cByte & 0xc0) == 0x80)
                    {
                        //	Speed pot byte
                        WKSpeedPot = (byte)((cByte & 0x3f) + winkey_wpm_min);
                        // For example, byte 0x8A with winkey_wpm_min at 5 gives 10 + 5 = 15.
                        speedPotUpdated?.Invoke(WKSpeedPot);
                    }
                    else
                    {
                        //	Echo byte
                        EcoBuffer.Put(cByte);
                        // Bytes 0x00–0x7F all land here.
                        echoBuffer?.Invoke();
                    }
                }
                catch
                {
                    // No exception print on monitor thread
                    if (serialPort == null || !serialPort.IsOpen)
                        break;
                    // A read error with the port still open pauses 150 ms and retries. A null or
                    // closed port ends the loop, and the completion handler then runs.
                    Thread.Sleep(150);
                }
            }
          
        }

        /// <summary>
        /// Cancels both workers without waiting for them, sends the close sequence through wk_close
        /// and closes the port. When WinKeyerOpen is already false, only the finally block runs,
        /// which closes a port left open.
        /// </summary>
        public static void CloseWinkey()
        {
            try
            {
                if (Storage.Storage.WinKeyerOpen)
                {
                    if (backgroundWorkerWinKeyerMonitor != null && backgroundWorkerWinKeyerMonitor.IsBusy)
                        backgroundWorkerWinKeyerMonitor.CancelAsync();

                    if (backgroundWorkerSendCW != null && backgroundWorkerSendCW.IsBusy)
                        backgroundWorkerSendCW.CancelAsync();

                    // Close winkeyer port
                    wk_close();
                    WKVersion = 0;
                    // Covers the case where wk_close caught an exception before reaching its own
                    // Close.
                    serialPort.Close();
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
            finally
            {
                if (serialPort != null && serialPort.IsOpen)
                    serialPort.Close();
            }

           

        }

        /// <summary>
        /// Resets the mirrored fields to the same values as their initializers and sends them with
        /// WK_SendMode. If the port is closed, the send is skipped and WinKeyerOpen cleared, but
        /// the fields still hold the defaults.
        /// </summary>
        public static void SetWinkeyDefaults()
        {
            try
            {

                winkey_mode_reg = 2;
                winkey_speed = 10;
                winkey_sidetone = 5;
                winkey_weight = 50;
                winkey_lead_in_time = 0;
                winkey_tail_time = 0;
                winkey_wpm_min = 5;
                winkey_wpm_range = 20;
                winkey_x2_mode = 0;
                winkey_kcomp = 0;
                winkey_farns_wpm = 0;
                winkey_sampadj = 0;
                winkey_ditdah_ratio = 50;
                winkey_pin_cfg = 6;
                winkey_x1_mode = 0xff;

                WK_SendMode();
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Copies all settings from config and sends them in one write. The pot range sent is
        /// WK_WpmMax less WK_WpmMin, so the pot runs from the minimum to the maximum.
        /// </summary>
        public static void SetWinkeyUserSettings(WinKeyerConfiguration config)
        {
            try
            {
                winkey_mode_reg = config.WK_ModeReg;
                winkey_speed = config.WK_Speed;
                winkey_sidetone = config.WK_Sidetone;
                winkey_weight = config.WK_Weight;
                winkey_lead_in_time = config.WK_LeadIn;
                winkey_tail_time = config.WK_Tail;
                winkey_wpm_min = config.WK_WpmMin;
                // The byte cast wraps in the default unchecked context when the maximum is below
                // the minimum; for example, 10 − 20 gives 246.
                winkey_wpm_range = (byte)(config.WK_WpmMax - config.WK_WpmMin);
                winkey_x2_mode = config.WK_X2mode;
                winkey_kcomp = config.WK_Kcomp;
                winkey_farns_wpm = config.WK_Farns;
                winkey_sampadj = config.WK_SampAdj;
                winkey_ditdah_ratio = config.WK_DitDahRatio;
                winkey_pin_cfg = config.WK_PinCfg;
                winkey_x1_mode = config.WK_X1mode;

                // The fields are updated first, so they are kept for the next WK_SendMode even
                // when this send is skipped.
                WK_SendMode();
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Only tells the keyer to clear its buffer. Unsent text in CWBuffer remains, and the send
        /// worker keeps feeding it.
        /// </summary>
        public static void WKStopSending()
        {
            // Clear buffer
            wk_clearbuf();
        }

        /// <summary>
        /// Convert.ToByte rounds to the nearest value with ties to even, so 22.5 becomes 22. It
        /// throws OverflowException when the rounded value is outside 0–255, which is not caught
        /// here, and wk_setwpm then rejects anything above 99.
        /// </summary>
        public static void SetWinkeySpeed(double wpm)
        {
            // Set wpm
            wk_setwpm(Convert.ToByte(wpm));
        }

        /// <summary>
        /// Keys up, clears the keyer buffer, sends the 0,3 command and waits 100 ms, then closes
        /// the port and clears WinKeyerOpen.
        /// </summary>
        private static void wk_close()
        {
            if (serialPort != null && serialPort.IsOpen)
            {
                try
                {
                    wk_keydown(false);

                    // flush serial buffer
                    wk_clearbuf();

                    // close
                    serialPort.Write(new byte[] { 0, 3 }, 0, 2);
                    Thread.Sleep(100);

                    serialPort.Close();
                    Storage.Storage.WinKeyerOpen = false;
                }
                catch (Exception exception)
                {
                    LogWriter.Write(exception);
                }
            }
            else
                Storage.Storage.WinKeyerOpen = false;
        }

        /// <summary>
        /// Called by the monitor on break-in, by WKStopSending and by wk_close. A closed or missing
        /// port clears WinKeyerOpen instead of writing.
        /// </summary>
        public static void wk_clearbuf()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                    serialPort.Write(new byte[] { 10 }, 0, 1);
                else
                    Storage.Storage.WinKeyerOpen = false;
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// One no-op byte; OpenWinkey sends two of these before the echo test.
        /// </summary>
        private static void wk_nop()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                    serialPort.Write(new byte[] { 19 }, 0, 1);
                else
                    Storage.Storage.WinKeyerOpen = false;
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Sends one 18-byte write: 0x0F, the 15 mirrored settings, then speed-pot and status
        /// requests so the monitor receives fresh readings. The array order is the wire order, so
        /// adding or moving a field also changes the count of 18.
        /// </summary>
        private static void WK_SendMode()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                   
                    serialPort.Write(new byte[] {(byte) 0x0F, //set all modes
                        winkey_mode_reg,		// mode reg
			            winkey_speed,			// speed
			            winkey_sidetone,		// tone
			            winkey_weight,			// weight
			            winkey_lead_in_time,	// lead_in_time
			            winkey_tail_time,		// tail_time
			            winkey_wpm_min,		// wpm_min
			            winkey_wpm_range,		// wpm_range
			            winkey_x2_mode,		// x2_mode
			            winkey_kcomp,			// kcomp
			            winkey_farns_wpm,		// farns_wpm
			            winkey_sampadj,		// sampadj
			            winkey_ditdah_ratio,	// ditdah_ratio
			            winkey_pin_cfg,		// pin_cfg
			            winkey_x1_mode,		// x1_mode
			            0x07, // get speed pot
                        0x15 // get status
                    },
                        0,
                        18);
              }
              else
                    Storage.Storage.WinKeyerOpen = false;

            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }

        }

        /// <summary>
        /// Sends on the caller's thread and blocks until CWBuffer is empty. It waits without limit
        /// while WKStatus is above 4, because it has no cancel check. It takes characters from the
        /// front of the same CWBuffer as the send worker.
        /// </summary>
        public static void WKTransmit()
        {
            try
            {
                if (serialPort == null || !serialPort.IsOpen)
                {
                    Storage.Storage.WinKeyerOpen = false;
                    return;
                }
        
                while (CWBuffer.Length > 0)
                {
                    // WKStatus changes only when the monitor reads a status byte, so this wait
                    // ends only while the monitor is running.
                    while (WKStatus > (byte)WinKeyStatusEnum.KEYDOWN)
                        Thread.Sleep(100);

                    if (CWBuffer.Length > 0)
                    {
                        int winKeyChar = Chr(Convert.ToChar(CWBuffer.Substring(0, 1)));
                        if (winKeyChar > 0 && winKeyChar <= 255)
                            wk_char(Convert.ToByte(winKeyChar));
                        CWBuffer = CWBuffer.Substring(1);
                    }
                }
            }
            catch (Exception exception)
            {
                if (serialPort != null && !serialPort.IsOpen)
                    Storage.Storage.WinKeyerOpen = false;

                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Writes the byte unchecked, so command values are sent just as given. The send loops call
        /// it only for values 1–255.
        /// </summary>
        public static void wk_char(byte q)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                    serialPort.Write(new[] { q }, 0, 1);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }

        }

        /// <summary>
        /// Returns the character's code when it is below 128; otherwise encodes it with
        /// Encoding.Default. One byte returns that byte, which is below 256. Two bytes return
        /// first&lt;&lt;16 | second; for example, 0xC3 and 0xA9 give 0xC300A9, which the send loops
        /// drop. More than two bytes does not fit tempBytes, so the exception is logged and 0 is
        /// returned, which is dropped too.
        /// </summary>
        private static int Chr(char c)
        {
            try
            {
                int winKeyerChar = c;

                if (winKeyerChar >= 128)
                {
                    byte[] tempBytes = new byte[2];

                    if (Encoding.Default.GetBytes(new[] { c }, 0, 1, tempBytes, 0) == 1)
                        winKeyerChar = tempBytes[0];
                    else
                        winKeyerChar = (tempBytes[0] << 16) | tempBytes[1];
                }

                return winKeyerChar;
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
                return 0;
            
            }

        }

        /// <summary>
        /// Values above 99 are logged and not sent. winkey_speed changes only when the write is
        /// attempted.
        /// </summary>
        public static void wk_setwpm(byte value)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    if (value > 99)
                    {
                        LogWriter.Write("Value > max speed " + value, LogWriter.Log4OmLogLevel.Info);
                        return;
                    }

                    winkey_speed = value;
                    serialPort.Write(new byte[] { 2, winkey_speed }, 0, 2);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// On version 3, settings 1–10 are translated through the table below into the byte sent
        /// with command 1, and any other value sends the default 0x8C, the same as 9. Other
        /// versions send the value unchanged. winkey_sidetone keeps the untranslated value, so
        /// WK_SendMode sends it raw.
        /// </summary>
        public static void wk_sidetone(byte value)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    winkey_sidetone = value;
                    if (WinkeyerVersion == 3)
                    {
                        Byte tone = Convert.ToByte(0x8C);
                        switch (winkey_sidetone)
                        {
                            case 10:
                                tone = Convert.ToByte(0x9c);
                                break;
                            case 9:
                                tone = Convert.ToByte(0x8c);
                                break;
                            case 8:
                                tone = Convert.ToByte(0x7d);
                                break;
                            case 7:
                                tone = Convert.ToByte(0x6D);
                                break;
                            case 6:
                                tone = Convert.ToByte(0x5D);
                                break;
                            case 5:
                                tone = Convert.ToByte(0x4E);
                                break;
                            case 4:
                                tone = Convert.ToByte(0x3E);
                                break;
                            case 3:
                                tone = Convert.ToByte(0x2E);
                                break;
                            case 2:
                                tone = Convert.ToByte(0x1F);
                                break;
                            case 1:
                                tone = Convert.ToByte(0x0F);
                                break;
                        }

                        serialPort.Write(new byte[] {1, tone}, 0, 2);
                    }
                    else
                    {
                        serialPort.Write(new byte[] { 1, winkey_sidetone }, 0, 2);
                    }
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_weight(byte value)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    winkey_weight = value;
                    serialPort.Write(new byte[] { 3, winkey_weight }, 0, 2);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Both times are sent together in one command 4.
        /// </summary>
        public static void wk_ptt_leadtail(byte value1, byte value2)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    winkey_lead_in_time = value1;
                    winkey_tail_time = value2;
                    serialPort.Write(new byte[] { 4, winkey_lead_in_time, winkey_tail_time }, 0, 3);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Requires minval of at least 5 and maxval of at most 99; otherwise it logs and sends
        /// nothing. It sends the minimum, the maximum less the minimum and a trailing 0, so 10 and
        /// 35 give a range of 25. A maxval below minval wraps in the byte cast. The new minimum
        /// also changes the offset the monitor adds to pot readings.
        /// </summary>
        public static void wk_wpm_range(byte minval, byte maxval)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    if ((maxval > 99) || (minval < 5))
                    {
                        LogWriter.Write("Tried to get out of bounds for min/max speed: " + minval + " " + maxval, LogWriter.Log4OmLogLevel.Info);
                        return;
                    }

                    winkey_wpm_min = minval;
                    winkey_wpm_range = (byte)(maxval - minval);
                    serialPort.Write(new byte[] { 5, winkey_wpm_min, winkey_wpm_range, 0 }, 0, 4);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_pause()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Write(new byte[] { 6 }, 0, 1);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Only sends the request; the reply arrives through the monitor as a 10xxxxxx byte and
        /// raises SpeedPotUpdatedEvent.
        /// </summary>
        public static void wk_getspeedpot()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Write(new byte[] { 7 }, 0, 1);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_backspace()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Write(new byte[] { 8 }, 0, 1);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_pincfg(byte value)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    winkey_pin_cfg = value;
                    serialPort.Write(new byte[] { 9, winkey_pin_cfg }, 0, 2);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Sends 11 followed by 1 or 0; wk_close uses the 0 form to key up before closing.
        /// </summary>
        public static void wk_keydown(bool down)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    if (down == true)
                    {
                        serialPort.Write(new byte[] { 11, 1 }, 0, 2);
                        
                    }

                    else
                    {
                        serialPort.Write(new byte[] { 11, 0 }, 0, 2);

                    }
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_setfarns(byte value)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    winkey_farns_wpm = value;
                    serialPort.Write(new byte[] { 13, winkey_farns_wpm }, 0, 2);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_setmode(byte value)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    winkey_mode_reg = value;
                    serialPort.Write(new byte[] { 14, winkey_mode_reg }, 0, 2);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_kcomp(byte value)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    winkey_kcomp = value;
                    serialPort.Write(new byte[] { 17, winkey_kcomp }, 0, 2);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_sampadj(byte value)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    winkey_sampadj = value;
                    serialPort.Write(new byte[] { 18, winkey_sampadj }, 0, 2);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_directpaddle(byte value)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Write(new byte[] { 20, value }, 0, 2);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Only sends the request; the reply reaches WKStatus and StatusChangeEvent through the
        /// monitor.
        /// </summary>
        public static void wk_getstatus()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Write(new byte[] { 21 }, 0, 1);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_ditdah_ratio(byte value)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    winkey_ditdah_ratio = value;
                    serialPort.Write(new byte[] { 23, winkey_ditdah_ratio }, 0, 2);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Uses the two-byte prefix 0,15 before the value; wk_setX2mode uses 0,22 the same way.
        /// </summary>
        public static void wk_setX1mode(byte value)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    winkey_x1_mode = value;
                    serialPort.Write(new byte[] { 0, 15, winkey_x1_mode }, 0, 3);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_setX2mode(byte value)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {

                    winkey_x2_mode = value;
                    serialPort.Write(new byte[] { 0, 22, winkey_x2_mode }, 0, 3);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// OpenWinkey picks among this and the next two mode commands by version.
        /// </summary>
        public static void wk_setWK1mode()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Write(new byte[] { 0, 10 }, 0, 2);
                }

            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_setWK2mode()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Write(new byte[] { 0, 11 }, 0, 2);
                }

            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        public static void wk_setWK3mode()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Write(new byte[] { 0, 20 }, 0, 2);
                }

            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Only writes the request, with no read following it here. The monitor reads any reply,
        /// and a reply byte below 0x80 is treated as an echo byte in EcoBuffer.
        /// </summary>
        public static void wk_GetVersion()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Write(new byte[] { 0, 9 }, 0, 2);
                }

            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Writes 0,1 and changes no field, so the mirrored settings are not resent afterwards.
        /// </summary>
        public static void wk_reset()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Write(new byte[] { 0x00, 0x01 }, 0, 2);
                }

            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Returns the oldest queued echo byte. It returns 0 when the buffer is empty, when Get
        /// throws ApplicationException (not logged), or on any other error (logged).
        /// </summary>
        public static Byte wk_getEcho()
        {
            try
            {
                if (EcoBuffer.IsEmpty())
                {
                    return 0;
                }
                try
                {
                    return EcoBuffer.Get();

                }
                catch (ApplicationException)
                {
                    return 0;
                }
                catch (Exception exception)
                {
                    LogWriter.Write(exception);
                    return 0;
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
                return 0;
            }
        }

    }
}
