using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

// The assembly's image resources: the art is missing, so every image that ImageResources looks up
// is one blank placeholder.
internal sealed class BlankImageResourceManager : ResourceManager
{
    private static Bitmap _blank;

    internal BlankImageResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
    {
    }

    internal static Bitmap Blank
    {
        get { return _blank ?? (_blank = new Bitmap(16, 16)); }
    }

    public override object GetObject(string name, CultureInfo culture)
    {
        return Blank;
    }
}
