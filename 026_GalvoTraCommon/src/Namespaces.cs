// Namespaces of GalvoTra.Common that the code imports.

namespace GalvoTra.Common.LogFramework
{
    // Imported only; its band plan enums are GalvoTra.BE.BandPlanEmissionTypeEnum and
    // GalvoTra.BE.BandPlanModulationTypeEnum.
    internal static class NamespaceMarker { }
}

namespace GalvoTra.Common.Attributes
{
    internal static class NamespaceMarker { }
}

namespace GalvoTra.Common.Components
{
    internal static class NamespaceMarker { }
}
