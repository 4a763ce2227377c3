using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

// The program's image resources: the art is missing, so every image that ImageResources looks up
// is a blank placeholder, one per name, so that images the code tells apart (status icons) differ.
internal sealed class BlankImageResourceManager : ResourceManager
{
    private static readonly Dictionary<string, Bitmap> _blanks = new Dictionary<string, Bitmap>();

    internal BlankImageResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
    {
    }

    public override object GetObject(string name, CultureInfo culture)
    {
        lock (_blanks)
        {
            Bitmap blank;
            if (!_blanks.TryGetValue(name, out blank))
                _blanks[name] = blank = new Bitmap(16, 16);
            return blank;
        }
    }
}
