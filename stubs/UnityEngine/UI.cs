// Stand-in for the Unity engine: UnityEngine.UI holds one placeholder type, so that its `using` compiles.
namespace UnityEngine.UI
{
    internal static class Placeholder { }
}
