using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum tunableDeviceEnum
    {
        /// <summary>
        /// Undefined is zero, the default when no device is chosen.
        /// </summary>
        Undefined = 0,
        AntennaTuner = 1,
        LinearAmplifier = 2
    }
}
