// Stand-in for the X-WeaponTrail plugin's XftWeapon.XWeaponTrail: a trail between two points; holds
// its points and draws nothing.
using UnityEngine;

namespace XftWeapon
{
    public class XWeaponTrail : MonoBehaviour
    {
        public Transform PointStart;
        public Transform PointEnd;
    }
}
