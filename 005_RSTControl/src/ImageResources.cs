/*
 * Every image accessor returns the same 16-by-16 bitmap. Blank creates that bitmap on first use
 * and caches it in _blank, so all callers share one instance.
 */
using System.Drawing;

// The assembly's image resources: the art is missing, so each image is one blank placeholder.
internal static class ImageResources
{
    /// <summary>
    /// Null until Blank is first read. After that, every accessor hands back this one object, so a
    /// caller that disposes it affects all the others.
    /// </summary>
    private static Image _blank;

    private static Image Blank
    {
        get { return _blank ?? (_blank = new Bitmap(16, 16)); }
    }

    internal static Image LockedLock
    {
        get { return Blank; }
    }

    internal static Image GetLockImage() { return Blank; }

    internal static Image GetUnlockImage() { return Blank; }

    internal static Image GetCheckAllImage() { return Blank; }

    internal static Image GetClearAllImage() { return Blank; }

    internal static Image Refresh() { return Blank; }

    internal static Image AddIcon() { return Blank; }

    internal static Image DeleteIcon() { return Blank; }

    internal static Image CloseIcon() { return Blank; }

    internal static Image TestIcon() { return Blank; }

    internal static Image SaveIcon() { return Blank; }
}
