// Stand-in for spine-unity's Spine.Unity components and assets: SkeletonGraphic (UI), SkeletonAnimation
// (scene), SkeletonDataAsset and AtlasAsset (materials). They hold state and draw nothing.
using UnityEngine;
using Object = UnityEngine.Object;

namespace Spine.Unity
{
    public class AtlasAsset : Object
    {
        public Material[] materials = { new Material() };
    }

    public class SkeletonDataAsset : Object
    {
        public AtlasAsset[] atlasAssets = { new AtlasAsset() };
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        readonly Spine.AnimationState m_State = new Spine.AnimationState();

        public Spine.AnimationState AnimationState { get { return m_State; } }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Spine.AnimationState state = new Spine.AnimationState();

        public Spine.AnimationState AnimationState { get { return state; } }
    }
}
