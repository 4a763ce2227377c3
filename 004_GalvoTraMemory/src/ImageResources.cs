using System.Drawing;

/// <summary>
/// The button images of the memory panel; missing art, so blank placeholders.
/// </summary>
internal static class ImageResources
{
    internal static Image ClearRadio
    {
        get { return new Bitmap(16, 16); }
    }

    internal static Image Remove
    {
        get { return new Bitmap(16, 16); }
    }

    internal static Image Reset
    {
        get { return new Bitmap(16, 16); }
    }

    internal static Image Save
    {
        get { return new Bitmap(16, 16); }
    }
}
