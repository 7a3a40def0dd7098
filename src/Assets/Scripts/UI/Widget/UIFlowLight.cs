using UnityEngine;
using Spine.Unity;
using Spine;

public class UIFlowLight : MonoBehaviour
{
    public float m_fSpeed = 1;
    public float m_fInterval = 5;
    public SkeletonGraphic _skeleEffectFlowLight;
    /// <summary>
    /// Starting at 50 makes the first play happen on the first frame whenever m_fInterval is 50 or
    /// less.
    /// </summary>
    private float m_fTimeElapse = 50;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Loop();
    }

    void Loop()
    {
        m_fTimeElapse += Time.deltaTime;
        if (m_fTimeElapse < m_fInterval)
        {
            return;
        }
        m_fTimeElapse = 0;
        // Replays "an1" once on track 0 every m_fInterval seconds.
        _skeleEffectFlowLight.AnimationState.SetAnimation(0, "an1", false);
    }
}
