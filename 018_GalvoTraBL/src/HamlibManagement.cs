/*
 * Runs a Hamlib rig-control daemon and polls it over TCP, publishing the radio's frequency and
 * mode through events. DaemonStart launches the given executable on one BackgroundWorker, which
 * blocks until the process exits, and HamlibStartedEvent reports the start and the end.
 * PollingStart runs a second worker that connects to the given address and port. In a loop it
 * sends queued commands, then the "f" and "m" queries, and writeResponse parses the replies into
 * the shared radioInformation. The setters and SendCustomMessage only add strings to custCmdList
 * under LockCustomList, so the radio receives them on the next drain of the loop. PollingStop sets
 * a flag that the loop checks, and CommConnectedEvent reports connection changes.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GalvoTra.BL
{
	public static class HamlibManagement
	{
		public delegate void CommConnectedHandler(bool connected, bool timeout);

		public delegate void HamlibStartedHandler(bool started);

		public delegate void CATInformationUpdatedHandler(RadioInformation radioInformation);

		private static BackgroundWorker backgroundWorkerHamlibd;

		private static BackgroundWorker backgroundWorkerHamlibBridge;

		private static Process daemonStartProcess;

		private static int bridgePort = 0;

		private static string bridgeAddress = string.Empty;

		/// <summary>
		/// Pause after each command and between the polling steps; PollingStart raises any value
		/// below 50 to 50.
		/// </summary>
		private static int timeoutMs = 50;

		/// <summary>
		/// Set by PollingStop and checked by the polling loop; cleared on each start and again when
		/// the polling worker completes.
		/// </summary>
		private static bool stopAllRun = false;

		private static bool connected = false;

		private static bool hamlibStarted = false;

		/// <summary>
		/// Counts non-empty replies that matched neither reply pattern; any match, and every raised
		/// update event, resets it to zero.
		/// </summary>
		private static int commTimeout = 0;

		/// <summary>
		/// Becomes true once any reply parses; it decides the timeout flag that CommConnectedEvent
		/// carries when polling ends.
		/// </summary>
		private static bool validResponse = false;

		private static List<string> custCmdList = new List<string>();

		/// <summary>
		/// A single instance that is changed in place, so every CatInformationUpdatedEvent handler
		/// receives the same object.
		/// </summary>
		private static RadioInformation radioInformation = new RadioInformation();

		private static readonly object LockCustomList = new object();

		public static bool Connected => connected;

		public static bool HamlibStarted => hamlibStarted;

		public static event CommConnectedHandler CommConnectedEvent;

		public static event HamlibStartedHandler HamlibStartedEvent;

		public static event CATInformationUpdatedHandler CatInformationUpdatedEvent;

		public static void SetFrequency(decimal frequency)
		{
			// The VFO A offset, when enabled, is subtracted only from positive values. writeResponse adds
			// it back to positive readings, so the offset cancels out across a set and a read.
			if (frequency > 0m && GalvoTra.Storage.Storage.EnableOffsetVfoA)
			{
				frequency -= GalvoTra.Storage.Storage.OffsetVfoA;
			}
			LogWriter.Write("SetFrequency to transceiver : " + frequency, LogWriter.Log4OmLogLevel.Info);
			// Worked example: 14074.5 splits into "14074" and "5", and the tail is padded to
			// "500", giving "F 14074500"; a longer tail such as "50000" is cut to "500". With no
			// decimal part, "000" is appended, so 14074 gives "F 14074000". The current culture's
			// decimal separator is replaced by "." first, so the split works in any locale.
			string[] array = frequency.ToString().Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".").Split('.');
			string text = string.Empty;
			// Appending exactly three fraction digits multiplies the value by 1000, which is the
			// reverse of the division by 1000 in writeResponse; extra digits are cut off, not
			// rounded.
			text = "F " + array[0];
			text += ((array.Length != 2) ? "000" : array[1].PadRight(3, '0').Substring(0, 3));
			lock (LockCustomList)
			{
				custCmdList.Add(text);
			}
		}

		public static void SetMode(string mode)
		{
			// The check uses the last polled mode, so asking for the current mode queues nothing;
			// the comparison uses the untrimmed string, but the command sends the trimmed one.
			if (!string.IsNullOrEmpty(mode) && radioInformation.Mode != mode)
			{
				LogWriter.Write("SetMode to transceiver : " + mode, LogWriter.Log4OmLogLevel.Info);
				// The trailing 0 is the passband argument of the Hamlib M command.
				string item = "M " + mode.Trim() + " 0";
				lock (LockCustomList)
				{
					custCmdList.Add(item);
				}
			}
		}

		public static void SetPTT(bool on)
		{
			if (on)
			{
				LogWriter.Write("SetPTT to transceiver : On", LogWriter.Log4OmLogLevel.Info);
				lock (LockCustomList)
				{
					custCmdList.Add("T 1");
				}
			}
			else
			{
				LogWriter.Write("SetPTT to transceiver : Off", LogWriter.Log4OmLogLevel.Info);
				lock (LockCustomList)
				{
					custCmdList.Add("T 0");
				}
			}
		}

		public static void SendCustomMessage(string message)
		{
			LogWriter.Write("SendCustomMessage to transceiver : " + message, LogWriter.Log4OmLogLevel.Info);
			lock (LockCustomList)
			{
				// Sent as given; sendCustomCmd appends the newline and throws away the reply.
				custCmdList.Add(message);
			}
		}

		public static void DaemonStart(string parameters, string applicationPath)
		{
			if (GalvoTra.Storage.Storage.TheUserConfiguration.SelectedCat != CatSoftwareEnum.Hamlib)
			{
				LogWriter.Write("DaemonStart : Hamlib is not selected.", LogWriter.Log4OmLogLevel.Debug);
				return;
			}
			LogWriter.Write("DaemonStart : " + parameters, LogWriter.Log4OmLogLevel.Debug);
			// Clearing validResponse makes the next polling session report a timeout only after it
			// has parsed a reply of its own.
			stopAllRun = false;
			validResponse = false;
			ProcessStartInfo argument = new ProcessStartInfo
			{
				FileName = applicationPath,
				Arguments = parameters,
				WindowStyle = ProcessWindowStyle.Minimized,
				UseShellExecute = true
			};
			try
			{
				backgroundWorkerHamlibd = new BackgroundWorker();
				backgroundWorkerHamlibd.DoWork += backgroundWorkerHamlibd_DoWork;
				backgroundWorkerHamlibd.RunWorkerCompleted += backgroundWorkerHamlibd_RunWorkerCompleted;
				backgroundWorkerHamlibd.RunWorkerAsync(argument);
			}
			catch (Exception ex)
			{
				LogWriter.Write("DaemonStart Exception:", ex);
			}
		}

		public static void DaemonStop()
		{
			LogWriter.Write("DaemonStop Stopping...", LogWriter.Log4OmLogLevel.Debug);
			try
			{
				if (daemonStartProcess != null && !daemonStartProcess.HasExited)
				{
					daemonStartProcess.Kill();
					// Kill does not wait, so the reference may survive; when the process ends,
					// WaitForExit in the worker returns and the completed handler reports
					// hamlibStarted as false.
					if (daemonStartProcess.HasExited)
					{
						daemonStartProcess = null;
					}
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write("DaemonStop Stop Exception occured while stopping.", ex);
			}
		}

		private static void backgroundWorkerHamlibd_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				LogWriter.Write("backgroundWorkerHamlibd_RunWorkerCompleted Completed.", LogWriter.Log4OmLogLevel.Debug);
				hamlibStarted = false;
				HamlibStartedEvent?.Invoke(hamlibStarted);
			}
			catch (Exception ex)
			{
				LogWriter.Write("backgroundWorkerHamlibd_RunWorkerCompleted completed with exception.", ex);
			}
		}

		private static void backgroundWorkerHamlibd_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				ProcessStartInfo processStartInfo = (ProcessStartInfo)e.Argument;
				// Started is reported before Process.Start. If the start throws, the catch reports
				// false, and the completed handler then reports false a second time.
				hamlibStarted = true;
				HamlibStartedEvent?.Invoke(hamlibStarted);
				daemonStartProcess = Process.Start(processStartInfo);
				LogWriter.Write("backgroundWorkerHamlibd_DoWork Waiting for Exit", LogWriter.Log4OmLogLevel.Debug);
				daemonStartProcess.WaitForExit();
				LogWriter.Write("backgroundWorkerHamlibd_DoWork Exited the process.", LogWriter.Log4OmLogLevel.Info);
			}
			catch (Exception ex)
			{
				LogWriter.Write("backgroundWorkerHamlibd_DoWork Exception Occured...", ex);
				hamlibStarted = false;
				HamlibStartedEvent?.Invoke(hamlibStarted);
			}
		}

		public static void PollingStop()
		{
			stopAllRun = true;
		}

		public static void PollingStart(int tcpPort, string address, int delay)
		{
			if (GalvoTra.Storage.Storage.TheUserConfiguration.SelectedCat != CatSoftwareEnum.Hamlib)
			{
				LogWriter.Write("PollingStart : Hamlib is not selected as CAT.", LogWriter.Log4OmLogLevel.Debug);
				return;
			}
			try
			{
				timeoutMs = ((delay < 50) ? 50 : delay);
				stopAllRun = false;
				LogWriter.Write("Polling Hamlib rigctld with timeout = " + timeoutMs + "ms.", LogWriter.Log4OmLogLevel.Debug);
				bridgeAddress = address;
				bridgePort = tcpPort;
				backgroundWorkerHamlibBridge = new BackgroundWorker();
				backgroundWorkerHamlibBridge.DoWork += BackgroundWorkerHamlibBridge_DoWork;
				backgroundWorkerHamlibBridge.RunWorkerCompleted += BackgroundWorkerHamlibBridge_RunWorkerCompleted;
				backgroundWorkerHamlibBridge.RunWorkerAsync();
			}
			catch (Exception ex)
			{
				LogWriter.Write("PollingStart Exception occured while polling rigctld.", ex);
			}
		}

		private static void BackgroundWorkerHamlibBridge_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			LogWriter.Write("BackgroundWorkerHamlibBridge Completed", LogWriter.Log4OmLogLevel.Debug);
			try
			{
				stopAllRun = false;
				connected = false;
				// The second argument is true only if the loop ended after at least one valid
				// reply; a failed connect leaves e.Result false.
				CommConnectedEvent?.Invoke(connected, (bool)e.Result);
			}
			catch
			{
			}
		}

		private static void BackgroundWorkerHamlibBridge_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				e.Result = false;
				// Connected is announced before the TcpClient exists; if the connect throws, the
				// outer catch logs it and the completed handler reports connected as false.
				Thread.Sleep(2000);
				LogWriter.Write("BackgroundWorkerHamlibBridge_DoWork Connecting to " + bridgeAddress + ":" + bridgePort, LogWriter.Log4OmLogLevel.Debug);
				connected = true;
				CommConnectedEvent?.Invoke(connected, false);
				using TcpClient tcpClient = new TcpClient(bridgeAddress, bridgePort);
				// Forces the first mode poll to raise an update event even if nothing has changed.
				radioInformation.Updated = true;
				while (connected && !stopAllRun)
				{
					try
					{
						sendCustomCmd(tcpClient);
						if (stopAllRun)
						{
							break;
						}
						// The frequency reply is parsed without raising the event, so a new
						// frequency is published together with the following mode reply.
						writeResponse(SendHamlibCommand(tcpClient, "f"), false);
						Thread.Sleep(timeoutMs);
						sendCustomCmd(tcpClient);
						if (stopAllRun)
						{
							break;
						}
						writeResponse(SendHamlibCommand(tcpClient, "m"), true);
						Thread.Sleep(timeoutMs);
						sendCustomCmd(tcpClient);
						Thread.Sleep(timeoutMs);
						// Only replies with no word characters increment the counter, because the
						// mode pattern matches any run of word characters; empty replies return
						// early and do not count. More than 10 such replies ends the loop.
						if (commTimeout > 10)
						{
							LogWriter.Write("Communication timeout of more than 10 cycles while WaitingForValidResponse. Check CAT configurations.", LogWriter.Log4OmLogLevel.Debug);
							if (validResponse)
							{
								e.Result = true;
							}
							break;
						}
					}
					catch (Exception ex2)
					{
						LogWriter.Write("BackgroundWorkerHamlibBridge_DoWork Exception", ex2);
						if (validResponse)
						{
							e.Result = true;
						}
						break;
					}
				}
				tcpClient.Close();
			}
			catch (Exception ex3)
			{
				LogWriter.Write("BackgroundWorkerHamlibBridge_DoWork Exception occurred during the background process.", ex3);
			}
			finally
			{
				// Replacing the list drops any commands still queued when polling ends; the
				// replacement is made without taking LockCustomList.
				custCmdList = new List<string>();
			}
		}

		private static void sendCustomCmd(TcpClient tcpClient)
		{
			try
			{
				// This quick check reads Count without the lock, and a command added just
				// afterwards is picked up by the next drain.
				if (custCmdList.Count == 0)
				{
					return;
				}
				// Copying under the lock and sending outside it keeps the setters from waiting on
				// network I/O and on the sleeps after each command.
				List<string> list = new List<string>();
				lock (LockCustomList)
				{
					foreach (string custCmd in custCmdList)
					{
						list.Add(custCmd);
					}
					custCmdList.Clear();
				}
				foreach (string item in list)
				{
					SendHamlibCommand(tcpClient, item + "\n");
					Thread.Sleep(timeoutMs);
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write("sendCustomCmd Sending custom commands to transceiver.", ex);
			}
		}

		private static void writeResponse(string response, bool raiseEvent)
		{
			try
			{
				if (string.IsNullOrEmpty(response))
				{
					return;
				}
				// The frequency pattern needs at least two digits, so "14074000" yields 14074000
				// and, after the division by 1000, 14074; "RPRT -11" is removed first so that
				// error text does not count as a mode.
				string pattern = "^\\s*(?<freq>-?[,\\d]+\\.?[\\d]+)[\\s]?([KkMmGg]?[Hh]?[Zz])?";
				Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
				Match match = regex.Match(response.Replace("RPRT -11", string.Empty));
				if (match.Success)
				{
					validResponse = true;
					commTimeout = 0;
					// A parse failure, for example on a comma the current culture rejects, is
					// swallowed by the empty catch, but the finally block still runs.
					decimal num = decimal.Parse(match.Groups["freq"].ToString()) / 1000m;
					if (num > 0m && GalvoTra.Storage.Storage.EnableOffsetVfoA)
					{
						num += GalvoTra.Storage.Storage.OffsetVfoA;
					}
					// Any new frequency is stored as VfoUndefined, with both A and B zeroed and
					// TX/RX set to it. The frequency poll therefore reports a single VFO.
					if (num != radioInformation.VfoUndefined)
					{
						radioInformation.VfoA = 0.0m;
						radioInformation.VfoB = 0.0m;
						radioInformation.VfoUndefined = num;
						radioInformation.TxVfo = RadioInformation.VFO.VfoUndefined;
						radioInformation.RxVfo = RadioInformation.VFO.VfoUndefined;
						radioInformation.Updated = true;
					}
					return;
				}
				pattern = "\\s*(?<mode>\\w+)\\s*(\\d*)";
				regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
				match = regex.Match(response.Replace("RPRT -11", string.Empty));
				if (match.Success)
				{
					validResponse = true;
					commTimeout = 0;
					string text = match.Groups["mode"].ToString();
					if (radioInformation.Mode != text)
					{
						radioInformation.Mode = text;
						radioInformation.Updated = true;
						// Any mode not listed, such as an unknown packet mode, is logged as SSB.
						switch (text)
						{
						case "USB":
						case "LSB":
							radioInformation.ModeForLog = "SSB";
							break;
						case "PKTUSB":
						case "PKTLSB":
						case "PKTFM":
							radioInformation.ModeForLog = "PKT";
							break;
						case "CWR":
						case "CW":
							radioInformation.ModeForLog = "CW";
							break;
						case "AM":
							radioInformation.ModeForLog = "AM";
							break;
						case "FM":
							radioInformation.ModeForLog = "FM";
							break;
						case "FT8":
							radioInformation.ModeForLog = "FT8";
							break;
						case "RTTY":
						case "RTTYR":
							radioInformation.ModeForLog = "RTTY";
							break;
						default:
							radioInformation.ModeForLog = "SSB";
							break;
						}
					}
					return;
				}
				commTimeout++;
			}
			catch
			{
			}
			finally
			{
				// Publishes only on the mode poll (raiseEvent true). Clearing Updated afterwards
				// means the next event needs a real change.
				if (radioInformation.Updated && raiseEvent)
				{
					commTimeout = 0;
					CatInformationUpdatedEvent?.Invoke(radioInformation);
					radioInformation.Updated = false;
				}
			}
		}

		private static string SendHamlibCommand(TcpClient tcpClient, string command)
		{
			try
			{
				byte[] bytes = Encoding.ASCII.GetBytes(command);
				// A read or write that passes 10 s throws; the catch logs the exception and
				// rethrows it to the caller.
				tcpClient.ReceiveTimeout = 10000;
				tcpClient.SendTimeout = 10000;
				NetworkStream stream = tcpClient.GetStream();
				stream.Write(bytes, 0, bytes.Length);
				bytes = new byte[256];
				// Returns whatever a single Read delivers, at most 256 bytes. If the daemon closes
				// the connection the count is 0, the result is an empty string, and writeResponse
				// ignores it.
				int count = stream.Read(bytes, 0, bytes.Length);
				return Encoding.ASCII.GetString(bytes, 0, count);
			}
			catch (Exception ex)
			{
				LogWriter.Write("SendHamlibCommand Exception. Check CAT Configuration.", ex);
				throw;
			}
		}
	}
}
