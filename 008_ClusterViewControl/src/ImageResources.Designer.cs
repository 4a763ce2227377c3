[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[System.Diagnostics.DebuggerNonUserCode]
internal sealed class ImageResources
{
    private static System.Resources.ResourceManager resourceMan;

    private static System.Globalization.CultureInfo resourceCulture;

    internal ImageResources()
    {
    }

    internal static System.Resources.ResourceManager ResourceManager
    {
        get
        {
            if (resourceMan == null)
            {
                resourceMan = new System.Resources.ResourceManager(ResourceKeyLookup.GetString(-741826108), typeof(ImageResources).Assembly);
            }
            return resourceMan;
        }
    }

    internal static System.Globalization.CultureInfo Culture
    {
        get
        {
            return resourceCulture;
        }
        set
        {
            resourceCulture = value;
        }
    }

    internal static System.Drawing.Bitmap Bitmap1
    {
        get
        {
            return (System.Drawing.Bitmap)ResourceManager.GetObject(ResourceKeyLookup.GetString(-741826097), resourceCulture);
        }
    }

    internal static System.Drawing.Bitmap Bitmap2
    {
        get
        {
            return (System.Drawing.Bitmap)ResourceManager.GetObject(ResourceKeyLookup.GetString(-741826093), resourceCulture);
        }
    }

    internal static System.Drawing.Icon Icon1
    {
        get
        {
            return (System.Drawing.Icon)ResourceManager.GetObject(ResourceKeyLookup.GetString(-741826127), resourceCulture);
        }
    }

    internal static System.Drawing.Bitmap Bitmap3
    {
        get
        {
            return (System.Drawing.Bitmap)ResourceManager.GetObject(ResourceKeyLookup.GetString(-741826176), resourceCulture);
        }
    }

    internal static System.Drawing.Icon Icon2
    {
        get
        {
            return (System.Drawing.Icon)ResourceManager.GetObject(ResourceKeyLookup.GetString(-741826148), resourceCulture);
        }
    }

    internal static System.Drawing.Bitmap Bitmap4
    {
        get
        {
            return (System.Drawing.Bitmap)ResourceManager.GetObject(ResourceKeyLookup.GetString(-741825949), resourceCulture);
        }
    }

    private static System.Drawing.Bitmap blank;

    // The art is missing: the image is a blank placeholder.
    internal static System.Drawing.Bitmap RefresFile()
    {
        return blank ?? (blank = new System.Drawing.Bitmap(16, 16));
    }
}
