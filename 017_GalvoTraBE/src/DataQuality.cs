/*
 * Seven quality levels, implicitly numbered zero to six, Undefined through Spot.
 */
namespace GalvoTra.BE
{
    public enum DataQuality { Undefined, Poor, Low, Medium, High, Excellent, Spot }
}
