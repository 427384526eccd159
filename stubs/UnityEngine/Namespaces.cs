// Stand-in for UnityEngine namespaces that src only imports: one internal placeholder each, so the usings compile.
namespace UnityEngine.Audio
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Profiling
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Experimental.PlayerLoop
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.UIElements
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Unity.Profiling
{
    internal static class NamespacePlaceholder
    {
    }
}
