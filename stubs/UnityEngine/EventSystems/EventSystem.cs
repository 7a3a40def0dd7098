// Stand-in for Unity's UnityEngine.EventSystems: the event system, pointer data, raycast results and
// the pointer handler interfaces. The pointer is over UI while the host delivers a UI tap (UIHost), and
// while a full-screen graphic (a guide's mask) is shown.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        /// <summary>The UI object under the pointer; set by the host while it delivers a UI tap.</summary>
        public static GameObject pointerOverUI;

        /// <summary>The scene's event system (one is made when the scene has none, as Unity adds one with the UI).</summary>
        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    s_Current = Object.FindObjectOfType(typeof(EventSystem)) as EventSystem ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        public bool IsPointerOverGameObject() { return Over() != null; }
        public bool IsPointerOverGameObject(int pointerId) { return Over() != null; }

        /// <summary>The UI under the pointer: the tapped UI object, else a full-screen mask.</summary>
        static GameObject Over()
        {
            return pointerOverUI ?? ScreenMask();
        }

        /// <summary>A shown graphic sized to cover the whole screen (a guide's mask): it takes every press
        /// (UI is not laid out, so smaller graphics take none).</summary>
        public static GameObject ScreenMask()
        {
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go.activeInHierarchy && go.GetComponent<UI.Graphic>() != null && go.transform is RectTransform rt
                    && rt.sizeDelta.x >= Screen.width && rt.sizeDelta.y >= Screen.height)
                {
                    return go;
                }
            }
            return null;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            GameObject over = Over();
            if (over != null)
            {
                raycastResults.Add(new RaycastResult { gameObject = over });
            }
        }
    }
}
