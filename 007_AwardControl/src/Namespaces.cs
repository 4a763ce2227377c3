// Namespaces that award control files import and that no library declares.

namespace Log_View.Messages
{
    internal static class NamespaceMarker { }
}

namespace Common.Controls
{
    internal static class NamespaceMarker { }
}

namespace GridCustom
{
    internal static class NamespaceMarker { }
}

namespace PluginTemplate
{
    internal static class NamespaceMarker { }
}

namespace GalvoTra.Resources
{
    internal static class NamespaceMarker { }
}
