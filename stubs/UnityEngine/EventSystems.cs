// Stand-in for UnityEngine.EventSystems (Unity engine UI), written for this project's scripts.
// src names these types in its controller interfaces only; no member is used.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    public class EventSystem : MonoBehaviour
    {
    }

    public struct RaycastResult
    {
    }
}
