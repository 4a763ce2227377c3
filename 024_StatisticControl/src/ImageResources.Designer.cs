[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[System.Diagnostics.DebuggerNonUserCode()]
internal sealed class ImageResources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    internal ImageResources() {
    }
    
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(resourceMan, null)) {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("StatisticControl.ImageResources", typeof(ImageResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    
    internal static global::System.Globalization.CultureInfo GetCulture() {
        return resourceCulture;
    }
    
    internal static void SetCulture(global::System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }
    
    internal static global::System.Drawing.Bitmap GetImage1() {
        object obj = GetResourceManager().GetObject("dje_qUM7VC733VHZU67NBK4KDNEEY3S", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    
    internal static global::System.Drawing.Bitmap GetImage2() {
        object obj = GetResourceManager().GetObject("dje_qU63MT23FDD34YQGU8H88FYAWNV", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    
    internal static global::System.Drawing.Icon GetIcon1() {
        object obj = GetResourceManager().GetObject("dje_qU3U9EVJGYXCM8DD9CTDMHKUR8R", resourceCulture);
        return ((global::System.Drawing.Icon)(obj));
    }
    
    internal static global::System.Drawing.Icon GetIcon2() {
        object obj = GetResourceManager().GetObject("dje_qUKF5ZRL9G7K4VGR5HQH", resourceCulture);
        return ((global::System.Drawing.Icon)(obj));
    }
    
    internal static global::System.Drawing.Icon GetIcon3() {
        object obj = GetResourceManager().GetObject("dje_qUPEPYKQV82GSK6TFR", resourceCulture);
        return ((global::System.Drawing.Icon)(obj));
    }
    
    internal static global::System.Drawing.Bitmap GetImage3() {
        object obj = GetResourceManager().GetObject("dje_qUSXDA7YSJLFVM5VQQFCB5CPPSA", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    
    internal static global::System.Drawing.Bitmap GetImage4() {
        object obj = GetResourceManager().GetObject("dje_qUJUMVJLVLG3AKQ88BL85CW7SO5", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }

    private static global::System.Drawing.Bitmap blank;
    private static global::System.Drawing.Bitmap filledSquare;
    private static global::System.Drawing.Bitmap emptySquare;

    // The art of these is missing: true and false, which must differ, are a filled and an empty
    // square, the detach image is the blank placeholder.
    internal static global::System.Drawing.Bitmap GetTrueImage() {
        return filledSquare ?? (filledSquare = Square(true));
    }

    internal static global::System.Drawing.Bitmap GetFalseImage() {
        return emptySquare ?? (emptySquare = Square(false));
    }

    internal static global::System.Drawing.Bitmap GetDetachImage() {
        return blank ?? (blank = new global::System.Drawing.Bitmap(16, 16));
    }

    private static global::System.Drawing.Bitmap Square(bool filled) {
        global::System.Drawing.Bitmap image = new global::System.Drawing.Bitmap(16, 16);
        using (global::System.Drawing.Graphics graphics = global::System.Drawing.Graphics.FromImage(image)) {
            if (filled)
                graphics.FillRectangle(global::System.Drawing.Brushes.Black, 2, 2, 12, 12);
            else
                graphics.DrawRectangle(global::System.Drawing.Pens.Black, 2, 2, 11, 11);
        }
        return image;
    }
}
