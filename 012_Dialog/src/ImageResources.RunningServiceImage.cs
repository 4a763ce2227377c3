using System.Drawing;

internal sealed partial class ImageResources
{
    /// <summary>
    /// The image of a running service; missing art, so a blank placeholder.
    /// </summary>
    internal static Bitmap dje_qEMLD7333V6Q9FUT2LM6E5P7MTS_ejd()
    {
        return new Bitmap(16, 16);
    }
}
