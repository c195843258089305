// Stand-in for the Unity engine's UnityEngine.MonoBehaviour: empty; the program that hosts the SDK
// calls a component's Update itself, as Unity would once a frame.
namespace UnityEngine
{
    public class MonoBehaviour
    {
    }
}
