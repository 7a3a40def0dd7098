// Stand-in for Unity's UnityEngine.UI layout parts the code names: CanvasScaler (holds its values) and
// VerticalLayoutGroup (stacks its children, as Unity lays out at the end of the frame).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public class VerticalLayoutGroup : LayoutGroup
    {
        /// <summary>Stacks the active children downwards from the group's place, each by its height.</summary>
        void LateUpdate()
        {
            float y = 0;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    float h = ((RectTransform)child).sizeDelta.y;
                    child.localPosition = new Vector3(0, y - h / 2, 0);
                    y -= h;
                }
            }
        }
    }
}
