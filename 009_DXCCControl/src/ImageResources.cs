using System.CodeDom.Compiler;
using System.Diagnostics;

[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
internal sealed class ImageResources {
    private static System.Resources.ResourceManager resourceManager;
    private static System.Globalization.CultureInfo resourceCulture;
    internal ImageResources() {
    }
    internal static System.Resources.ResourceManager GetResourceManager() {
        if (resourceManager == null) {
            resourceManager = new BlankImageResourceManager(l.bc(-736390202), typeof(ImageResources).Assembly);
        }
        return resourceManager;
    }
    internal static System.Globalization.CultureInfo GetCulture() {
        return resourceCulture;
    }
    internal static void SetCulture(System.Globalization.CultureInfo culture) {
        resourceCulture = culture;
    }
    internal static System.Drawing.Bitmap GetIconOne() {
        return (System.Drawing.Bitmap)GetResourceManager().GetObject(l.bc(-736390159), resourceCulture);
    }
    internal static System.Drawing.Bitmap GetIconTwo() {
        return (System.Drawing.Bitmap)GetResourceManager().GetObject(l.bc(-736390148), resourceCulture);
    }
    internal static System.Drawing.Bitmap GetIconThree() {
        return (System.Drawing.Bitmap)GetResourceManager().GetObject(l.bc(-736390170), resourceCulture);
    }
    internal static System.Drawing.Bitmap GetIconFour() {
        return (System.Drawing.Bitmap)GetResourceManager().GetObject(l.bc(-736390634), resourceCulture);
    }
    internal static System.Drawing.Bitmap GetIconFive() {
        return (System.Drawing.Bitmap)GetResourceManager().GetObject(l.bc(-736390646), resourceCulture);
    }
    internal static System.Drawing.Bitmap GetCheckAllIcon() {
        return (System.Drawing.Bitmap)GetResourceManager().GetObject(l.bc(-736390598), resourceCulture);
    }
    internal static System.Drawing.Bitmap GetUncheckAllIcon() {
        return (System.Drawing.Bitmap)GetResourceManager().GetObject(l.bc(-736390614), resourceCulture);
    }
    internal static System.Drawing.Bitmap GetIconSix() {
        return (System.Drawing.Bitmap)GetResourceManager().GetObject(l.bc(-736390566), resourceCulture);
    }
    internal static System.Drawing.Bitmap GetIconSeven() {
        return (System.Drawing.Bitmap)GetResourceManager().GetObject(l.bc(-736390582), resourceCulture);
    }
}
