using GalvoTra.BE;
using GalvoTra.Common;
using NAudio.Wave;
using System;
using System.IO;

namespace GalvoTra.BL
{
    public static class AudioManagement
    {
        private static WaveIn recSrce = null; //Recording opening device
        private static WaveFileWriter recordFile = null; //Similar to the StreamWrite, it serve to write binary flow in a file
        private static WaveOut playOutput = null; //Listening device output
        private static WaveFileReader playInput = null; // Similar to the StreamReader, it serve to read binary flow in a file

        #region Gestion des modifications externes de l'état d'enregistrement
        /// <summary>
        /// RegistrationStatusEvent. Sont envoyés les messages TRUE à l'ouverture de l'audio par BeginRecord() et FALSE à sa fermeture
        /// </summary>
        public delegate void RegistrationStatusHandler(bool recording);
        public static event RegistrationStatusHandler RegistrationStatusEvent;
        #endregion

        #region Gestion des modifications externes de l'état d'écoute
        /// <summary>
        /// ReproductionStatuseEvent. Sont envoyés les messages TRUE à l'ouverture de l'audio par BeginPlay() et FALSE à sa fermeture
        /// </summary>
        public delegate void ReproductionStatusHandler(bool playing);
        public static event ReproductionStatusHandler ReproductionStatusEvent;
        #endregion

        /// <summary>
        /// GetRecordingDevices builds device list with IDs for inputs from system
        /// </summary>
        public static ObjectsForListBox GetRecordingDevices()
        {
            //We build the tag of each item of our ListBox
            ObjectsForListBox RecordingDevicesArray = new ObjectsForListBox();

            try
            {
                // A failure on one device stops the loop; the devices already added are still
                // returned.
                for (int i = 0; i < WaveIn.DeviceCount; i++)
                {
                    //We retrieve the capabilities of each input device
                    var capacity = WaveIn.GetCapabilities(i);
                    ObjectForListBox tempObject = new ObjectForListBox();
                    tempObject.Description = capacity.ProductName;
                    // The item carries the device index as text, so its position in the list
                    // matches the DeviceNumber expected by BeginRecord.
                    tempObject.TheItem = "Device #" + i;
                    RecordingDevicesArray.Add(tempObject);
                }
            }
            catch (Exception e)
            {
                LogWriter.Write("GetRecordingDevices failed", e);
            }

            return RecordingDevicesArray;
        }

        /// <summary>
        /// GetPlayingDevices builds device list with IDs for outputs from system
        /// </summary>
        public static ObjectsForListBox GetPlayingDevices()
        {
            //We build the tag of each item of our ListBox
            ObjectsForListBox PlayingDevicesArray = new ObjectsForListBox();
            
            try
            {
                for (int i = 0; i < WaveOut.DeviceCount; i++)
                {
                    //We retrieve the capabilities of each output device
                    WaveOutCapabilities capacity = WaveOut.GetCapabilities(i);
                    ObjectForListBox tempObject = new ObjectForListBox();
                    tempObject.Description = capacity.ProductName;
                    // Same indexing as for inputs: the number here is what BeginPlay takes as
                    // deviceNumber.
                    tempObject.TheItem = "Device #" + i;
                    PlayingDevicesArray.Add(tempObject);
                }
            }
            catch (Exception e)
            {
                LogWriter.Write("GetPlayingDevices failed", e);
            }
            return PlayingDevicesArray;
        }


        #region Recording methodes
        public static void BeginRecord(string fileName, int sampleRate, int deviceNumber)
        {
            try
            {
                LogWriter.Write("Start recording in file: " + fileName, LogWriter.Log4OmLogLevel.Warn);
                //Folder verification
                if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                }

                //Verifying that no record is in progress
                if (recSrce != null) { LogWriter.Write("BeginRecord failed", new Exception("Impossible!\nAnother recording is in progress\nPlease stop the record in progress")); return; }

                //Now, we will set WaveIn who will records the audio, thanks to tag given above in our ListBox
                recSrce = new WaveIn();
                recSrce.DeviceNumber = deviceNumber; //First we give him the device number
                // Two buffers alternate: one is filled by the device while the other is handed to
                // DataAvailable.
                recSrce.NumberOfBuffers = 2;

                //We define properties of our audio (given sample rate, stereo)
                recSrce.WaveFormat = new NAudio.Wave.WaveFormat(sampleRate, 2);

                //We finally indicate what is our storage file with its properties
                recordFile = new WaveFileWriter(fileName, recSrce.WaveFormat);

                //We hook an event during data receipt
                recSrce.DataAvailable += recSrce_DataAvailable;

                // RecordingStopped, not TerminateRecord, raises the false notification, so
                // listeners hear "stopped" whenever the device stops, including on a device error.
                recSrce.RecordingStopped += recordSrce_Recordstopped;

                //We begin the record
                recSrce.StartRecording();
                // Raised only after StartRecording succeeded, so a true notification always means
                // audio is flowing into recordFile.
                RegistrationStatusEvent?.Invoke(true);
            }
            catch (Exception e)
            {
                // The device is stopped here because TerminateRecord dereferences recSrce; if
                // construction failed before recSrce was assigned, TerminateRecord throws on null
                // and only logs, leaving recordFile untouched.
                recSrce?.StopRecording();
                TerminateRecord();
                LogWriter.Write("BeginRecord failed", e);
            }
        }

        private static void recordSrce_Recordstopped(object sender, EventArgs e)
        {
            RegistrationStatusEvent?.Invoke(false);
        }

        /// <summary>
        /// Function that occur during data receipt
        /// </summary>
        private static void recSrce_DataAvailable(object sender, WaveInEventArgs e)
        {
            try
            {
                //We begin by writing the flow of data in our file
                recordFile.Write(e.Buffer, 0, e.BytesRecorded);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Recording data saving failed", ex);
            }
        }

        /// <summary>
        /// Customized function to stop an active record
        /// </summary>
        public static void TerminateRecord()
        {
            try
            {
                LogWriter.Write("Stopping recording", LogWriter.Log4OmLogLevel.Warn);
                //Stop record
                recSrce.StopRecording();
                // StopRecording must come before Dispose and before the file is closed, otherwise
                // a late DataAvailable callback could write to a closed writer.
                recSrce.Dispose();
                recSrce = null;

                //Closing the file
                recordFile.Close();
                // Closing the writer finalises the wave header sizes; a file left unclosed reports
                // a wrong length to readers.
                recordFile = null;
            }
            catch (Exception e)
            {
                LogWriter.Write("TerminateRecord failed", e);
            }
        }

        #endregion

        #region Reproduction (Playing) methodes

        public static void BeginPlay(string fileName, int deviceNumber)
        {
            try
            {
                //Stopping any reading that is running
                if (playOutput != null)
                {
                    // Stop is only called on an active output; the previous device and reader are
                    // then disposed before the fields are replaced below.
                    if (playOutput.PlaybackState == PlaybackState.Playing || playOutput.PlaybackState == PlaybackState.Paused)
                    {
                        playOutput.Stop();
                    }
                }
                DisposeAudio();

                //We controll the validity of the input file
                if (!File.Exists(fileName)) { return; }

                // A standard InputFile becomes a ReaderList
                playInput = new WaveFileReader(fileName);

                //Transformation of the playInput into a flow for the output
                playOutput = new WaveOut();
                playOutput.DeviceNumber = deviceNumber; //First we give him the device number

                // WaveChannel32 converts the file's samples to 32-bit float stereo for the output,
                // whatever the recorded format.
                playOutput.Init(new WaveChannel32(playInput));
                // PlaybackStopped fires both at end of file and after Stop, so either path sends
                // the false notification.
                playOutput.PlaybackStopped += notEndingPlayOut_PlaybackStopped;
                //at the end of the file, the playing status is notified
                playOutput.Volume = 1.0f;
                //And we start the playing
                playOutput.Play();
                ReproductionStatusEvent?.Invoke(true);
            }
            catch (Exception e)
            {
                LogWriter.Write("Play failed", e);
                DisposeAudio();
                // Listeners are told playback is off even if the failure happened before any true
                // notification was sent.
                ReproductionStatusEvent?.Invoke(false);
            }
        }

        private static void notEndingPlayOut_PlaybackStopped(object sender, EventArgs e)
        {
            try
            {
                ReproductionStatusEvent?.Invoke(false);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// To stop any reproduction in progress
        /// </summary>
        public static void StopPlay()
        {
            try
            {
                // A paused output is left as it is, unlike in BeginPlay, which also stops paused
                // playback.
                if (playOutput != null && playOutput.PlaybackState == PlaybackState.Playing)
                {
                    playOutput.Stop();
                }
            }
            catch (Exception e)
            {
                LogWriter.Write("StopPlay Failed", e);
            }
        }

        /// <summary>
        /// Function to dispose the playing device and close the played file
        /// </summary>
        public static void DisposeAudio()
        {
            try
            {
                if (playOutput != null)
                {
                    LogWriter.Write("Disposing playOutput", LogWriter.Log4OmLogLevel.Info);
                    // The output is disposed before the reader it pulls from, so it no longer
                    // reads from a closed file.
                    playOutput.Dispose();
                    playOutput = null;
                }

                if (playInput != null)
                {
                    LogWriter.Write("Disposing Audio File", LogWriter.Log4OmLogLevel.Info);
                    playInput.Close();
                    playInput.Dispose();
                    playInput = null;
                }
            }
            catch { }
        }

        #endregion
    }
}
