using UnityEngine;

// Base of the mall's layout groups (a vertical group per mall group, grids of three inside).
public class PreGroupBase : MonoBehaviour
{
    public ShopGroupType groupType;

    public void Start()
    {
        // SetParent keeps the world scale; the lists want the prefab's own size
        transform.localScale = Vector3.one;
    }
}
