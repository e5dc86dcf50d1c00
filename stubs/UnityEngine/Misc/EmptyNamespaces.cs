// Stand-in for Unity's API (Unity.VisualScripting, UnityEngine.Serialization): the scripts only name these namespaces; not Unity's code.

namespace Unity.VisualScripting
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class NamespaceMarker
    {
    }
}
