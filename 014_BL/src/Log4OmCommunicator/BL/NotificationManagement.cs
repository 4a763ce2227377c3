/*
 * Sends queued notifications out through two polling timers: a one-second timer that forwards push
 * items to a Growl server, and a five-second timer that sends e-mail digests over SMTP. Each start
 * method reads the stored program configuration and does nothing unless that channel is enabled.
 * Every tick takes at most one item from its queue in StorageFile, with the timer paused while the
 * item is handled. Errors are written to the log and never passed back to callers.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Timers;
using Growl.Connector;
using Growl.Connector.Cryptography;
using Log4OmCommunicator.BE;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;
using Timer = System.Timers.Timer;

namespace Log4OmCommunicator.BL
{
	public static partial class NotificationManagement
	{
		/// <summary>
		/// Created only when Growl is enabled; the push handler checks it for null before each
		/// send.
		/// </summary>
		private static GrowlConnector _growl;
		private static Application _application;
		/// <summary>
		/// Built in StartPushTimer and registered with Growl there, so it must exist before any
		/// notification naming it goes out.
		/// </summary>
		public static NotificationType SpotNotificationType;

		/// <summary>
		/// Both timers are static and shared across all calls; their intervals are set only when
		/// they are started.
		/// </summary>
		private static readonly Timer _pushTimer = new Timer();
		private static readonly Timer _emailTimer = new Timer();

		public static void StartPushTimer()
		{
			try
			{
				if (StorageFile.TheProgramConfig.GrowlEnabled)
				{
					LogWriter.Write("Registering Growl", LogWriter.Log4OmLogLevel.Info);

					SpotNotificationType = new NotificationType(Constants.Program, GrowlNotificationType);

					_growl = new GrowlConnector(StorageFile.TheProgramConfig.GrowlPassword,
						StorageFile.TheProgramConfig.GrowlServer,
						StorageFile.TheProgramConfig.GrowlPort);
					_growl.ErrorResponse += GrowlErrorResponseReceived;
					// Requests go to Growl with the plain-text setting rather than a cipher.
					_growl.EncryptionAlgorithm = SymmetricAlgorithmType.PlainText;

					_application = new Application(Constants.Program);

					// Registration announces the application together with its single notification
					// type before any notification is sent.
					_growl.Register(_application, new[] { SpotNotificationType });

					_pushTimer.Interval = 1000;
					_pushTimer.Elapsed += _pushTimer_Elapsed;
					_pushTimer.Start();

					LogWriter.Write("Growl timer started", LogWriter.Log4OmLogLevel.Info);
				}
			}
			catch (Exception e)
			{
				LogWriter.Write("StartPushTimer: ", e);
			}
		}

		/// <summary>
		/// Called when Growl answers a request with an error. It only logs the code and
		/// description, and any failure while logging is swallowed.
		/// </summary>
		private static void GrowlErrorResponseReceived(Response response, object originalRequest)
		{
			try
			{
				var errorString = $"Code: {response.ErrorCode}, Desc.: {response.ErrorDescription}";
				LogWriter.Write("Growl error received: " + errorString, LogWriter.Log4OmLogLevel.Error);
			}
			catch
			{
				//ignore
			}
		}

		public static void StopPushTimer()
		{
			try
			{
				LogWriter.Write("Stopping Push timer", LogWriter.Log4OmLogLevel.Info);
				// This detaches the handler, so later ticks do no work; calling StartPushTimer
				// attaches it again.
				_pushTimer.Elapsed -= _pushTimer_Elapsed;
				LogWriter.Write("Push timer stopped", LogWriter.Log4OmLogLevel.Info);
			}
			catch
			{
				//ignore
			}
		}

		private static void _pushTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// When the queue is empty, the handler returns at once and the timer keeps running.
			if (StorageFile.PushList.Count > 0)
			{
				try
				{
					// Pausing the timer while an item is handled keeps new ticks from starting the
					// same work. The finally block restarts it, even after an exception.
					_pushTimer.Stop();
					var activity = StorageFile.PushList.GetNextPush();

					if (activity != null)
					{
						var notification = new Notification(Constants.Program,
							activity.NotificationType.Name,
							DateTime.UtcNow.Ticks.ToString(),
							activity.Header,
							activity.Body)
						{
							Priority = activity.NotificationPriority,
						};

						if (_growl != null)
						{
							_growl.Notify(notification);
							LogWriter.Write("Growl notification: " + activity.Body, LogWriter.Log4OmLogLevel.Trace);
						}
						else
						{
							LogWriter.Write("Growl connector was not initialized", LogWriter.Log4OmLogLevel.Trace);
						}
					}
				}
				catch (Exception ex)
				{
					LogWriter.Write("In Push timer elapsed: ", ex);
				}
				finally
				{
					_pushTimer.Start();
				}
			}
		}

		public static void StartEmailTimer()
		{
			try
			{
				if (StorageFile.TheProgramConfig.EmailConfigured)
				{
					LogWriter.Write("Starting Email notification", LogWriter.Log4OmLogLevel.Info);
					// The e-mail queue is checked every five seconds.
					_emailTimer.Interval = 5000;
					_emailTimer.Elapsed += _emailTimer_Elapsed;
					_emailTimer.Start();
					LogWriter.Write("Email timer started", LogWriter.Log4OmLogLevel.Info);
				}
				else
				{
					LogWriter.Write("SMTP server not configured", LogWriter.Log4OmLogLevel.Warning);
				}
			}
			catch
			{
				// ignored
			}
		}

		public static void StopEmailTimer()
		{
			try
			{
				LogWriter.Write("Stopping Email timer", LogWriter.Log4OmLogLevel.Info);
				_emailTimer.Elapsed -= _emailTimer_Elapsed;
				LogWriter.Write("Email timer stopped", LogWriter.Log4OmLogLevel.Info);
			}
			catch
			{
				// ignored
			}
		}

		private static void _emailTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (StorageFile.EmailList.Count > 0)
			{
				try
				{
					_emailTimer.Stop();
					// Each pass sends at most one digest.
					var activity = StorageFile.EmailList.GetEmailDigest();

					if (activity != null)
					{
						SendEMail(activity.Header, activity.Body, activity.Addresses);
					}
				}
				catch (Exception ex)
				{
					LogWriter.Write("In Email timer elapsed: ", ex);
				}
				finally
				{
					_emailTimer.Start();
				}
			}
		}

		private static void SendEMail(string subject, string body, System.Collections.Generic.List<string> eAddress)
		{
			try
			{
				SmtpClient client;
				NetworkCredential cred;

				LogWriter.Write("Sending e-Mail", LogWriter.Log4OmLogLevel.Info);

				// Both checks throw into this method's own catch, so a missing recipient or
				// missing server ends up in the log instead of reaching the timer.
				if (eAddress.Count == 0) throw new Exception("No receipient given!");
				if (!StorageFile.TheProgramConfig.EmailConfigured)
					throw new Exception("SMTP server not set, cannot send e-Mail");

				var message = new MailMessage { IsBodyHtml = true };

				// Each address string is parsed by MailAddress; a malformed one throws and aborts
				// the whole send.
				message.From = new MailAddress(StorageFile.TheProgramConfig.SmtpFrom);

				foreach (var address in eAddress)
				{
					LogWriter.Write($"E-Mail address: {address}", LogWriter.Log4OmLogLevel.Info);
					message.To.Add(new MailAddress(address));
				}

				message.Subject = subject;
				LogWriter.Write($"E-Mail subject: {subject}", LogWriter.Log4OmLogLevel.Info);
				message.Body = body;
				LogWriter.Write($"E-Mail body: {body}", LogWriter.Log4OmLogLevel.Info);

				client = new SmtpClient(StorageFile.TheProgramConfig.SmtpServer)
				{
					DeliveryMethod = SmtpDeliveryMethod.Network
				};
				if (StorageFile.TheProgramConfig.SmtpRequiresAuthentication)
				{
					cred = new NetworkCredential(StorageFile.TheProgramConfig.SmtpUser,
						StorageFile.TheProgramConfig.SmtpPassword);

					client.UseDefaultCredentials = false;
					client.Credentials = cred;
				}
				else
				{
					// Without a login, the process user's Windows credentials are offered to the
					// server (what UseDefaultCredentials does; Mono's SmtpClient refuses that flag).
					client.Credentials = CredentialCache.DefaultNetworkCredentials;
				}

				// Port and SSL come from configuration and are applied after the constructor,
				// which received only the host.
				client.Port = StorageFile.TheProgramConfig.SmtpServerPort;
				client.EnableSsl = StorageFile.TheProgramConfig.SmtpSSL;
				// A one-millisecond idle time lets the pooled SMTP connection close soon after
				// sending instead of being kept for the next tick (Mono's SmtpClient has no
				// ServicePoint and does not pool).
				try { client.ServicePoint.MaxIdleTime = 1; } catch (NotImplementedException) { }

				// The send is synchronous, so the e-mail tick stays paused until the server
				// answers or the call fails.
				client.Send(message);
				message.Dispose();

				LogWriter.Write("Sent e-Mail", LogWriter.Log4OmLogLevel.Info);
			}
			catch (Exception ex)
			{
				LogWriter.Write("Error sending e-Mail: ", ex);
			}
		}
	}
}
