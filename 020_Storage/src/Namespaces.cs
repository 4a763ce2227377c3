// Namespaces of GalvoTra.Storage that the code imports.

namespace GalvoTra.Storage.IF
{
    // Imported only (018 AdifManagement.cs); no type of it is referenced.
    internal static class NamespaceMarker { }
}
