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

namespace GalvoTra.Resources
{
    // Imported only (018 EqslManagement.cs); its Resources.X are GalvoTra.BL.Resources.
    internal static class NamespaceMarker { }
}
