// Stand-in for the webcam library of DShowNET (not served by a registry; a webcam is a device):
// shows a device's frame in a window, and clears it. Own code.
using System.Drawing;
using System.Windows.Forms;

namespace WebCamLibrary
{
    public static class PreviewWindow
    {
        public static void Show(Control window, Image frame)
        {
            window.BackgroundImage = frame;
        }

        public static void Hide(Control window)
        {
            var frame = window.BackgroundImage;
            window.BackgroundImage = null;
            frame?.Dispose();
        }
    }
}
