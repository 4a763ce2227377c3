/*
 * Each method builds a new 16 by 16 bitmap on every call, so no two callers share one image and
 * each caller owns the one it gets.
 */
using System.Drawing;

/// <summary>
/// The button images of the keyer window; missing art, so blank placeholders.
/// </summary>
internal static class ResourceImages
{
    internal static Image ButtonKeyboard()
    {
        // Bitmap(16, 16) uses 32-bit ARGB pixels, so the image starts fully transparent.
        return new Bitmap(16, 16);
    }

    internal static Image EraserIcon()
    {
        return new Bitmap(16, 16);
    }

    internal static Image OpenFolder()
    {
        return new Bitmap(16, 16);
    }

    internal static Image Save()
    {
        return new Bitmap(16, 16);
    }

    internal static Image UpdateCom()
    {
        return new Bitmap(16, 16);
    }

    internal static Image WinkeyIcon2()
    {
        return new Bitmap(16, 16);
    }

    internal static Image WinkeyIcon3()
    {
        return new Bitmap(16, 16);
    }
}
