using System.Linq;
using DShowNET;

namespace WebCamLib
{
    public static class DeviceManager
    {
        /// <summary>
        /// All video input devices of the machine.
        /// </summary>
        public static Device[] GetAllDevices()
        {
            return DsDevice.GetVideoInputDevices().Select(d => new Device(d)).ToArray();
        }
    }
}
