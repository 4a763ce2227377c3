/*
 * Three unattributed values, implicitly numbered zero to two, Chaser first.
 */
namespace GalvoTra.BE
{
    public enum BratavexStatEnum
    {
        Chaser,
        Activator,
        S2s
    }
}
