using System.Drawing.Imaging;
using System.Windows.Forms;
using DShowNET;
using DShowNET.AMStream;
using WebCamLibrary;

namespace WebCamLib
{
    /// <summary>
    /// A video input device: shows its picture in a window and saves a frame as a bitmap file.
    /// Device stand-in: the frames come from the DShowNET stand-in and are blank.
    /// </summary>
    public class Device
    {
        private readonly DsDevice dsDevice;
        private DeviceState state = DeviceState.DS_INIT;
        private Control window;

        public Device(DsDevice dsDevice)
        {
            this.dsDevice = dsDevice;
        }

        public string Name => dsDevice.Name;

        public void ShowWindow(Control window)
        {
            Stop();
            this.window = window;
            PreviewWindow.Show(window, SampleGrabber.GrabFrame(dsDevice));
            state = DeviceState.DS_SHOW;
        }

        public void Stop()
        {
            if (state == DeviceState.DS_SHOW)
            {
                PreviewWindow.Hide(window);
                window = null;
            }
            state = DeviceState.DS_STOP;
        }

        /// <summary>
        /// Saves the current frame as a device-independent bitmap.
        /// </summary>
        public void SaveDIB(string fileName)
        {
            using (var frame = SampleGrabber.GrabFrame(dsDevice))
            {
                frame.Save(fileName, ImageFormat.Bmp);
            }
        }

        /// <summary>
        /// The device list shows the name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
