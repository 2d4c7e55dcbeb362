// Stand-ins for UnityEngine.EventSystems (Unity's engine is absent): the scene's event system and its selection.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        void OnEnable() { current = this; }
    }

    public enum MoveDirection { Left, Right }

    public class AxisEventData
    {
        public MoveDirection moveDir { get; set; }
    }
}
