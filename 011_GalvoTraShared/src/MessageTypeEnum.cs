/*
 * Declares the message kinds as integer enum values.
 */
namespace GalvoTra.Shared
{
    public enum MessageTypeEnum
    {
        Undefined = 0,
        /// <summary>
        /// Members after Undefined count up from 1, so ShutDown is 7.
        /// </summary>
        RotatorMessage,
        EmailMessage,
        PushMessage,   
        CommunicatorControl,
        RigStatusMessage,
        QsoMessage,
        ShutDown
    }
}
