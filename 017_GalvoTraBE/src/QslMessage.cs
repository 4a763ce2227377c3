/*
 * Three explicit choices, zero to two; UseQslMsg is the default.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum QslMessage
    {
        UseQslMsg = 0,
        UseComment = 1,
        UseNotes = 2
    }
}
