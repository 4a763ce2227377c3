using System.Drawing;
using System.Globalization;
using System.Resources;

[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[System.Diagnostics.DebuggerNonUserCode]
internal sealed partial class ImageResources
{
    private static ResourceManager resourceManager;
    private static CultureInfo resourceCulture;

    internal ImageResources()
    {
    }

    internal static ResourceManager GetResourceManager()
    {
        if (resourceManager == null)
        {
            resourceManager = new ResourceManager(StringTable.Get(-498977525), typeof(ImageResources).Assembly);
        }
        return resourceManager;
    }

    internal static CultureInfo GetCulture()
    {
        return resourceCulture;
    }

    internal static void SetCulture(CultureInfo culture)
    {
        resourceCulture = culture;
    }

    private static Bitmap LoadBitmap(int key)
    {
        return (Bitmap)GetResourceManager().GetObject(StringTable.Get(key), resourceCulture);
    }

    internal static Bitmap GetBitmap01()
    {
        return LoadBitmap(-498977474);
    }

    internal static Bitmap GetBitmap02()
    {
        return LoadBitmap(-498977487);
    }

    internal static Bitmap GetBitmap03()
    {
        return LoadBitmap(-498977500);
    }

    internal static Bitmap GetBitmap04()
    {
        return LoadBitmap(-498977590);
    }

    internal static Bitmap GetBitmap05()
    {
        return LoadBitmap(-498977568);
    }

    internal static Bitmap GetBitmap06()
    {
        return LoadBitmap(-498977605);
    }

    internal static Bitmap GetBitmap07()
    {
        return LoadBitmap(-498977714);
    }

    internal static Bitmap GetBitmap08()
    {
        return LoadBitmap(-498977690);
    }

    internal static Bitmap GetBitmap09()
    {
        return LoadBitmap(-498977735);
    }

    internal static Bitmap GetBitmap10()
    {
        return LoadBitmap(-498977839);
    }

    internal static Bitmap GetBitmap11()
    {
        return LoadBitmap(-498977801);
    }

    internal static Bitmap GetBitmap12()
    {
        return LoadBitmap(-498977814);
    }

    internal static Bitmap GetBitmap13()
    {
        return LoadBitmap(-498977896);
    }

    internal static Bitmap GetBitmap14()
    {
        return LoadBitmap(-498977916);
    }

    internal static Bitmap GetBitmap15()
    {
        return LoadBitmap(-498977872);
    }

    internal static Bitmap GetBitmap16()
    {
        return LoadBitmap(-498977888);
    }

    internal static Bitmap GetBitmap17()
    {
        return LoadBitmap(-498977978);
    }

    internal static Bitmap GetBitmap18()
    {
        return LoadBitmap(-498977935);
    }

    internal static Bitmap GetBitmap19()
    {
        return LoadBitmap(-498977951);
    }

    internal static Bitmap GetBitmap20()
    {
        return LoadBitmap(-498978040);
    }

    internal static Bitmap GetBitmap21()
    {
        return LoadBitmap(-498978006);
    }

    internal static Bitmap GetBitmap22()
    {
        return LoadBitmap(-498978095);
    }

    internal static Bitmap GetBitmap23()
    {
        return LoadBitmap(-498978065);
    }

    internal static Bitmap GetBitmap24()
    {
        return LoadBitmap(-498978077);
    }

    internal static Bitmap GetBitmap25()
    {
        return LoadBitmap(-498978157);
    }

    internal static Bitmap GetBitmap26()
    {
        return LoadBitmap(-498978173);
    }

    internal static Bitmap GetBitmap27()
    {
        return LoadBitmap(-498978128);
    }

    internal static Bitmap GetBitmap28()
    {
        return LoadBitmap(-498978215);
    }

    internal static Bitmap GetBitmap29()
    {
        return LoadBitmap(-498978228);
    }

    internal static Bitmap GetBitmap30()
    {
        return LoadBitmap(-498978186);
    }

    internal static Bitmap GetBitmap31()
    {
        return LoadBitmap(-498978197);
    }

    internal static Bitmap GetBitmap32()
    {
        return LoadBitmap(-498978275);
    }
}
