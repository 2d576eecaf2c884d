// Stand-in for the Unity engine namespaces that the game only imports (UnityEngine.Assertions,
// UnityEngine.Serialization): no type of theirs is used.
namespace UnityEngine.Assertions
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class Placeholder
    {
    }
}
