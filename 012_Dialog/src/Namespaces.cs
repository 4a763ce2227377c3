// Namespaces that the notifier's files import.

namespace Log4Om.Shared
{
    internal static class NamespaceMarker { }
}
