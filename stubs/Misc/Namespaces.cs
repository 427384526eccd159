// Stand-in for namespaces that src only imports (TouchScript, VacuumShaders, DOTween, TextMesh Pro): one placeholder each.
namespace TouchScript.Utils
{
    internal static class Placeholder
    {
    }
}

namespace VacuumShaders.MeshMaterializer
{
    internal static class Placeholder
    {
    }
}

namespace DG.Tweening
{
    internal static class Placeholder
    {
    }
}

namespace TMPro
{
    internal static class Placeholder
    {
    }
}
