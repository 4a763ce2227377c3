using System.Drawing;

namespace IOTAControl
{
    // The assembly's image resources: the art is missing, so each image is a blank placeholder.
    internal static class ResourceAccessor
    {
        private static Image _resetImage;

        internal static Image GetResetImage()
        {
            return _resetImage ?? (_resetImage = new Bitmap(16, 16));
        }
    }
}
