/// <summary>
/// Loads bitmaps from the assembly's embedded resources through one lazily created ResourceManager
/// and returns each under a fixed key. GetResourceManager builds the manager on its first call and
/// caches it in resourceMan. Each ImageN method then asks that manager for the object under its
/// key, using the culture held in resourceCulture, and casts the result to Bitmap. SetCulture
/// changes that shared culture for every later lookup. Eraser and PlusBar do not use the resources;
/// they hand out one shared 16x16 bitmap created in memory.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class ImageResources {
    /// <summary>
    /// Null until the first GetResourceManager call; after that every lookup reuses this instance.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    /// <summary>
    /// Null by default, in which case ResourceManager looks up resources for the current thread's
    /// UI culture.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;

    internal ImageResources() {
    }
    
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        // Creates the manager only when none is cached; the base name plus this class's assembly
        // tell it which embedded resource set to read.
        if (object.ReferenceEquals(resourceMan, null)) {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LocationsControl.Properties.dje_34WMT9PBFA3W3VHB7K6G533HJPRYL2LV5VRYNHFLQ3HXPCLQESNDCMXZ4FXQ3CCYZGVW9W7WX4MASVMTTE9HFPPQQGBW3NPQ75VVM_ejd", typeof(ImageResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    
    internal static global::System.Globalization.CultureInfo GetCulture() {
        return resourceCulture;
    }
    
    /// <summary>
    /// Takes effect for every later ImageN call; passing null goes back to lookup by the current UI
    /// culture.
    /// </summary>
    internal static void SetCulture(global::System.Globalization.CultureInfo culture) {
        resourceCulture = culture;
    }
    
    internal static global::System.Drawing.Bitmap Image1() {
        // If no resource has this key, GetObject returns null and the cast passes the null on; an
        // object of another type makes the cast throw InvalidCastException.
        object obj = GetResourceManager().GetObject("dje_7PQPLWA6TL6EKVRYHGN4UZSUQFJFXCQZDTU92WUG389SY7ME3K6KMDE9Y6MV82VZ_ejd", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    
    internal static global::System.Drawing.Bitmap Image2() {
        object obj = GetResourceManager().GetObject("dje_YF89BZAX8WY95EDH932QF3HBSFWSWWT9YR79Q3MPRFVF7QV6Y3ETLRM9V3U3A5JCW3G9GFA8BN8SVHGAU3X2K37MZ3ES_ejd", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    
    internal static global::System.Drawing.Bitmap Image3() {
        object obj = GetResourceManager().GetObject("dje_6MT9TH4PXKQBUNH9CX9ZV5HUXVX3FA44UAFFJ362DPDFX9MX3B2M_ejd", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    
    internal static global::System.Drawing.Bitmap Image4() {
        object obj = GetResourceManager().GetObject("dje_424WZ4WGHU3EZRVB8FS8XCSXWE7BK2EL86NMVNKCN8CQEUJ3RM_ejd", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    
    internal static global::System.Drawing.Bitmap Image5() {
        object obj = GetResourceManager().GetObject("dje_5BH92JWXUZFKJ4MGQMKRVTMQCJKU5KE8UWTE8932QH49V8PH9AWS_ejd", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    
    internal static global::System.Drawing.Bitmap Image6() {
        object obj = GetResourceManager().GetObject("dje_6MVTXMJZ994KBSDX3E3DM4MHFQV5AL23NV9VNWJ26VGDYULZEU5VPTKKYAS3WQPB_ejd", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    
    internal static global::System.Drawing.Bitmap Image7() {
        object obj = GetResourceManager().GetObject("dje_34HDZ9U649U2CESLVNSX4UM4H6SLMV7QMTNGC5X6T3JEDXRQR4WS_ejd", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    
    internal static global::System.Drawing.Bitmap Image8() {
        object obj = GetResourceManager().GetObject("dje_6JQ4L3M2KSC9T49FNWP67U338ZGZPJC2LGJUW8PV53ALPQT3BWAY_ejd", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    
    internal static global::System.Drawing.Bitmap Image9() {
        object obj = GetResourceManager().GetObject("dje_KQ9BRSDN3FNG77FBDS46SU23HQAAE2T4T7FSWDKPL287WPMFSDZA_ejd", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }

    /// <summary>
    /// Created on the first read of Eraser and reused after that, so callers share this one bitmap,
    /// and disposing it affects both properties.
    /// </summary>
    private static global::System.Drawing.Bitmap blank;

    // The art of these is missing: each is the blank placeholder.
    internal static global::System.Drawing.Bitmap Eraser {
        // The first read stores a new 16x16 Bitmap in the default 32bpp ARGB format, with every
        // pixel starting transparent.
        get { return blank ?? (blank = new global::System.Drawing.Bitmap(16, 16)); }
    }

    internal static global::System.Drawing.Bitmap PlusBar {
        // Returns the very same object as Eraser, not a copy.
        get { return Eraser; }
    }
}
