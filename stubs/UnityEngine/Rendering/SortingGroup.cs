// Stand-in for Unity's UnityEngine.Rendering.SortingGroup: holds its sorting layer and order.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
}
