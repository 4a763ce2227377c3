/*
 * Routes per-QSO commands from the main window to upload services, web lookups or the edit form,
 * and turns matched cluster spots into email, push and on-screen alerts. ProcessQsoCommand loads
 * the QSO by its unique id from the current database and disposes the database. It then runs the
 * network upload on the thread pool and awaits it, so the UI thread is not blocked, and any
 * exception thrown there surfaces at the await and reaches the single catch that logs it.
 * ClusterSpotContext.OnSpotNotification filters a spot by the user's selected bands, asks the
 * notification list which channels fire, then sends each enabled channel in turn: email, push,
 * audio.
 */
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using Storage = GalvoTra.Storage;
using GalvoTra.TCPServer;
using LogOMUI.Properties;
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LogOMUI
{
  public sealed partial class Log4OMMainWindow : FormBase
  {
    #region Event Handling

    /// <summary>
    /// Being async void, callers cannot await it or see a failure; every exception in any branch
    /// ends in the catch at the bottom and is only logged.
    /// </summary>
    private async void ProcessQsoCommand(string command, string qsoId)
    {
      try
      {
        // This command is tested before the switch because its value comes from a StringTable
        // call, and a case label must be a compile-time constant; it opens the QSO editor and
        // skips everything below.
        if (command == StringTable.ec(1076351614))
        {
          EditQsoById(qsoId);
          return;
        }

        switch (command)
        {
          case Constants.HrdLogCommand:
            {
              // When offline the upload is skipped with only a debug log entry, and the user is
              // shown no message.
              if (!Storage.Storage.InternetConnected)
              {
                LogWriter.Write(Constants.NoInternetMessage, LogWriter.Log4OmLogLevel.Debug);
                return;
              }

              HRDLogManagement QsoForUploadAPI = new HRDLogManagement();
              QSO QSOForHRDLog = new QSO();
              // The database is opened only for the lookup and disposed by the using block before
              // the slow upload starts; the new QSO() on the previous line is replaced by this
              // result.
              using (AbstractDatabase adQsoForHRDLog = DatabaseManagement.GetCurrentDatabase())
                  QSOForHRDLog = adQsoForHRDLog.GetQsoById(qsoId); // Here it is the uniqueid of the qso
              // The upload runs on a worker thread; after the await the method resumes on the UI
              // thread, and an exception from UploadQSO is rethrown at the await and caught below.
              await Task.Run(() => {
                QsoForUploadAPI.UploadQSO(QSOForHRDLog,
                                          Settings.Default.HRDLog,
                                          Storage.Storage.TheUserConfiguration.HrdLogUser,
                                          Storage.Storage.TheUserConfiguration.HrdUploadCode,
                                          true);
                return;
              });

              break;
            }
          case Constants.ClubLogCommand:
            {
              if (!Storage.Storage.InternetConnected)
              {
                LogWriter.Write(Constants.NoInternetMessage, LogWriter.Log4OmLogLevel.Debug);
                return;
              }

              QSO QSOForClubLog = new QSO();
              using (AbstractDatabase adQsoForClubLog = DatabaseManagement.GetCurrentDatabase())
                QSOForClubLog = adQsoForClubLog.GetQsoById(qsoId); // Here it is the uniqueid of the qso

              // Same load-then-upload pattern as the HRDLog case; the stored upload code is passed
              // through Functions.Base64ToString just before use.
              await Task.Run(() =>
              {
                new ClubLogManagement().UploadQso(QSOForClubLog,
                                            Settings.Default.ClubLogUploadLink,
                                            Storage.Storage.TheUserConfiguration.ClublogEmail,
                                            Storage.Storage.TheUserConfiguration.ClublogCallsign,
                                            Storage.Storage.TheUserConfiguration.ClublogPassword,
                                            Functions.Base64ToString(Settings.Default.ClubLogUploadCode),
                                            true);
              });
              break;
            }
          case Constants.QrzComCommand:
            {
              // The uploader is built before the connectivity check, and the QSO is given to it
              // through its Qso property rather than as an argument to Upload.
              QrzComUploader qrzComUploader = new QrzComUploader();

              if (!Storage.Storage.InternetConnected)
              {
                LogWriter.Write(Constants.NoInternetMessage, LogWriter.Log4OmLogLevel.Debug);
                return;
              }

              qrzComUploader.Qso = new QSO();
              using (AbstractDatabase adQsoForQrzCom = DatabaseManagement.GetCurrentDatabase())
                  qrzComUploader.Qso = adQsoForQrzCom.GetQsoById(qsoId);

              await Task.Run(() =>
              {
                qrzComUploader.Upload();
              });
              break;
            }
          case Constants.HamQthCommand:
            {
              if (!Storage.Storage.InternetConnected)
              {
                LogWriter.Write(Constants.NoInternetMessage, LogWriter.Log4OmLogLevel.Debug);
                return;
              }

              QSO QsoForHamQTH = new QSO();
              using (AbstractDatabase adQsoForHamQTH = DatabaseManagement.GetCurrentDatabase())
                  QsoForHamQTH = adQsoForHamQTH.GetQsoById(qsoId); // Here this is rather the unique id of the qso for upload

              // SendSingleQso is static and receives only the QSO and the upload URL from
              // settings; no user credentials are passed from here.
              await Task.Run(()=>
              {
                HamQthManagement.SendSingleQso(QsoForHamQTH,
                                               Settings.Default.HamQTHUploadUrl);
              });
              break;
            } // end of "HamQTH"
          // Builds a lookup link by appending the QSO callsign to the base link of the selected
          // external source; when the source is none of the three listed, url stays empty and the
          // command does nothing.
          case Constants.WebLookupCommand: // Potentially empty web adress
            {
              QSO QsoQRZ = new QSO();
              using (AbstractDatabase adQsoQRZ = DatabaseManagement.GetCurrentDatabase())
                  QsoQRZ = adQsoQRZ.GetQsoById(qsoId); // Here this is rather the unique id of the qso for upload

              string url = string.Empty;
              if (Storage.Storage.TheUserConfiguration.ExternalSourceWeb == Constants.ExternalSources.HamQTH)
              {
                url = Settings.Default.HAMQthComLink + QsoQRZ.Call;
              }
              else if (Storage.Storage.TheUserConfiguration.ExternalSourceWeb == Constants.ExternalSources.QRZ)
              {
                url = Settings.Default.QRZComLink + QsoQRZ.Call;
              }
              else if (Storage.Storage.TheUserConfiguration.ExternalSourceWeb == Constants.ExternalSources.QRZCQ)
              {
                url = Settings.Default.QRZCQLink + QsoQRZ.Call;
              }

              if (!string.IsNullOrEmpty(url))
              {
                // Either opens the link with the system's default handler through Process.Start,
                // or shows it inside the main window: the tab at index 4 is selected, the link is
                // written into spotCommentTextBox and the embedded browser navigates to that text.
                if (externalBrowserCheckBox.Checked == true)
                {
                  System.Diagnostics.Process.Start(url);
                }
                else
                {
                  mainTabs.SelectedIndex = 4;
                  spotCommentTextBox.Text = url;
                  spotWebBrowser.Navigate(spotCommentTextBox.Text);
                }
              } // end check of url not null

              break;
            }
        }
      }
      catch (Exception ex)
      {
        LogWriter.Write(ex);
      }
    }
    #endregion

    #region Nested types
    private sealed partial class ClusterSpotContext
    {
      /// <summary>
      /// Handles one cluster spot held in ClusterItem; NotificationOrigin and MainWindow come from
      /// the enclosing ClusterSpotContext.
      /// </summary>
      internal void OnSpotNotification(object sender, EventArgs e)
      {
        // A spot with a null or empty band always passes this filter; a spot with a band is
        // dropped unless that band is in the user's SelectedClusterBand list.
        if (!string.IsNullOrEmpty(ClusterItem.Band) && !Storage.Storage.TheUserConfiguration.SelectedClusterBand.Contains(ClusterItem.Band))
        {
          return;
        }

        // These defaults stay in place if FireNotification throws: no channel requested and an
        // empty notification.
        bool audioAlert = false;
        bool emailAlert = false;
        bool pushAlert = false;
        SpotNotification notification = new SpotNotification();
        bool fired = false;

        try
        {
          // FireNotification decides whether any rule matched and which of the three channels it
          // asks for; if it throws, the error is logged and fired stays false, so the method
          // returns below with no alert.
          fired = Storage.Storage.TheUserConfiguration.UserNotificationList.FireNotification(ClusterItem, out audioAlert, out emailAlert, out pushAlert, out notification, Storage.Storage.TheScl, Storage.Storage.TheIotaStatistics);
          LogWriter.Write(notification.ToString() + StringTable.ec(1076308659) + fired.ToString(), LogWriter.Log4OmLogLevel.Trace);
        }
        catch (Exception ex)
        {
          LogWriter.Write(StringTable.ec(1076308612) + notification.QueryDescription, ex);
        }

        if (!fired)
        {
          return;
        }

        // Email needs all three: the matched rule asked for it, email alerts are enabled in the
        // program configuration, and the recipient list is not empty.
        if (emailAlert && Storage.Storage.TheProgramConfig.EmailAlertEnabled && !string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.UserNotificationList.EmailList))
        {
          string emailText = StringTable.ec(1076308586) + DateTime.UtcNow.ToString() + StringTable.ec(1076308578);
          emailText += StringTable.ec(1076308566) + NotificationOrigin.ToString();
          emailText += StringTable.ec(1076308550) + ClusterItem.Callsign;
          emailText += StringTable.ec(1076308529) + ClusterItem.Country + StringTable.ec(1076332799) + ClusterItem.Dxcc + StringTable.ec(1076340659);
          emailText += StringTable.ec(1076308514) + ClusterItem.Frequency.ToString()
                     + StringTable.ec(1076332818) + ClusterItem.Band
                     + StringTable.ec(1076308494) + ClusterItem.EmissionType.ToString()
                     + StringTable.ec(1076308479) + ClusterItem.Reporter.ToString()
                     + StringTable.ec(1076308466) + ClusterItem.ReporterContinent.ToString()
                     + StringTable.ec(1076308455) + ClusterItem.Reporterlocator.ToString()
                     + StringTable.ec(1076340659);
          emailText += StringTable.ec(1076308436) + ClusterItem.Note;
          emailText += StringTable.ec(1076308427) + notification.QueryDescription;

          NotifiedAlerts notifiedByEmail = Notifications.NotifiedCallsByEmail;
          // The same callsign, band and mode found in NotifiedCallsByEmail is only logged at debug
          // level instead of being mailed again.
          if (!notifiedByEmail.PreviouslyReported(ClusterItem.Callsign, ClusterItem.Band, ClusterItem.EmissionType.ToString()))
          {
            // Recipients are comma separated and passed on exactly as split, so spaces around
            // addresses are kept.
            TCPEventManager.SendEmail(Storage.Storage.TheUserConfiguration.UserNotificationList.EmailList.Split(new char[] { ',' }).ToList(),
                                      StringTable.ec(1076308402),
                                      emailText);
          }
          else
          {
            LogWriter.Write(StringTable.ec(1076308373) + ClusterItem.Callsign
                            + StringTable.ec(1076339935) + ClusterItem.Band
                            + StringTable.ec(1076339935) + ClusterItem.EmissionType.ToString(),
                            LogWriter.Log4OmLogLevel.Debug);
          }
        }

        // Push alerts have no duplicate check like email, so each firing spot is sent; the matched
        // rule's priority is passed through to SendPush.
        if (pushAlert && Storage.Storage.TheProgramConfig.PushAlertEnabled)
        {
          string pushText = StringTable.ec(1076308586) + DateTime.UtcNow.ToString() + StringTable.ec(1076308578);
          pushText += StringTable.ec(1076308326) + NotificationOrigin.ToString();
          pushText += StringTable.ec(1076308309) + ClusterItem.Callsign + StringTable.ec(1076308295) + ClusterItem.Reporter + StringTable.ec(1076340659);
          pushText += StringTable.ec(1076308283) + ClusterItem.Country + StringTable.ec(1076332799) + ClusterItem.Dxcc + StringTable.ec(1076340659);
          pushText += StringTable.ec(1076308267) + ClusterItem.Frequency.ToString()
                    + StringTable.ec(1076332818) + ClusterItem.Band
                    + StringTable.ec(1076308494) + ClusterItem.EmissionType.ToString();
          pushText += StringTable.ec(1076308246) + ClusterItem.Note;
          pushText += StringTable.ec(1076308235) + notification.QueryDescription;

          TCPEventManager.SendPush(StringTable.ec(1076308402), pushText, StringTable.ec(1076308209), notification.Priority);
        }

        if (audioAlert && Storage.Storage.TheProgramConfig.AudioAlertEnabled)
        {
          string alertText = string.Empty;
          try
          {
            alertText = StringTable.ec(1076308586) + DateTime.UtcNow.ToString() + StringTable.ec(1076308578);
            alertText += StringTable.ec(1076308566) + NotificationOrigin.ToString() + StringTable.ec(1076308196) + notification.QueryDescription + StringTable.ec(1076340659);
            alertText += StringTable.ec(1076308550) + ClusterItem.Callsign;
            alertText += StringTable.ec(1076308529) + ClusterItem.Country + StringTable.ec(1076332799) + ClusterItem.Dxcc + StringTable.ec(1076340659);
            alertText += StringTable.ec(1076308514) + ClusterItem.Frequency.ToString()
                       + StringTable.ec(1076332818) + ClusterItem.Band
                       + StringTable.ec(1076308494) + ClusterItem.EmissionType.ToString();
            alertText += StringTable.ec(1076308187) + ClusterItem.Note;

            bool alertBoxFound = false;
            // A single AlertBox is reused: the first open one found in Application.OpenForms is
            // brought to front and given the alert, and a new one is created only when none is
            // open.
            foreach (Form openForm in Application.OpenForms)
            {
              if (openForm.GetType() == typeof(AlertBox))
              {
                openForm.BringToFront();
                ((AlertBox)openForm).ShowAlert(alertText, ClusterItem);
                alertBoxFound = true;
                break;
              }
            }

            if (!alertBoxFound)
            {
              AlertBox alertBox = new AlertBox();
              alertBox.Show();
              // The new box is wired to MainWindow.SelectSpot; a reused box keeps the callback it
              // was given when it was created here.
              alertBox.SetSpotCallback(new AlertBox.SpotCallback(MainWindow.SelectSpot));
              alertBox.ShowAlert(alertText, ClusterItem);
            }

            LogWriter.Write(StringTable.ec(1076308169) + alertText, LogWriter.Log4OmLogLevel.Info);
          }
          catch (Exception ex)
          {
            // Any failure while building or showing the audio alert is logged together with
            // whatever alert text was built so far.
            LogWriter.Write(StringTable.ec(1076308134) + alertText, ex);
          }
        }
      }
    }
    #endregion
  }
}
