// Stand-in for the DShowNET DirectShow wrapper (not served by a registry; a webcam is a device):
// lists one video input device. Own code.
namespace DShowNET
{
    public class DsDevice
    {
        private DsDevice(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static DsDevice[] GetVideoInputDevices()
        {
            return new[] { new DsDevice("Stand-in camera") };
        }
    }
}
