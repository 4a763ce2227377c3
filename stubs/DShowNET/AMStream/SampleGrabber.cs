// Stand-in for the DShowNET DirectShow wrapper (not served by a registry; a webcam is a device):
// grabs a frame of a device, which is a blank image. Own code.
using System.Drawing;

namespace DShowNET.AMStream
{
    public static class SampleGrabber
    {
        public static Bitmap GrabFrame(DsDevice device)
        {
            return new Bitmap(320, 240);
        }
    }
}
