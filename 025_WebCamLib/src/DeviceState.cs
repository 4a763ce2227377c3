using System.Windows.Forms;
using DShowNET;
using System.Resources;
using DShowNET.AMStream;
using WebCamLibrary;

namespace WebCamLib
{
    /// <summary>
    /// Device state are namely stop, init and show
    /// </summary>
    public enum DeviceState
    {
        /// <summary>
        /// Value 0, so a default or unset DeviceState reads as stopped.
        /// </summary>
        DS_STOP,
        DS_INIT,
        DS_SHOW
    }
}
