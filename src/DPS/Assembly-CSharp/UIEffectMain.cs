/*
 * Shows one effect at a time. PlayEffect hides every group, shows the group for the requested
 * Def.eUIEffectType, opens the panel and starts that effect's Spine animations or the UFO gain
 * animation. Update counts m_fTotalTime down, and when it runs out the panel closes and
 * UfoManager.UseRewardLoop is called.
 */
using UnityEngine;
using Spine.Unity;

public class UIEffectMain : UIBase
{
    public GameObject[] m_aryGroups;
    public SkeletonGraphic _skeleJiaSu1;
    public SkeletonGraphic _skeleJiaSu2;
    public SkeletonGraphic _skeleCollectCoins1;
    public SkeletonGraphic _skeleCollectCoins2;
    public UIUfoGainEffect _UfoGainEffect;

    Def.eUIEffectType m_eType;
    /// <summary>
    /// Seconds left before the panel closes itself; at zero or below the countdown is idle.
    /// </summary>
    float m_fTotalTime = 2.0f;
    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        Counting();
    }

    public void OpenUIEffectMain()
    {
        SetVisible(true, false);
        SetAsFirstSibling();
    }

    public void CloseUIEffectMain()
    {
        SetVisible(false, false);
        m_eType = Def.eUIEffectType.none;
    }

    void HideAll()
    {
        GameObject group = null;
        for (int i = 0; i < m_aryGroups.Length; i++)
        {
             group = m_aryGroups[i];
            if (group)
            {
                group.SetActive(false);
            }
        }
    }

    public Def.eUIEffectType GetCurType()
    {
        return m_eType;
    }

    public void PlayEffect(Def.eUIEffectType eType, float fTotalTime = 2.0f,Sprite spr = null)
    {
        m_eType = eType;
        GameObject group = null;
        for (int i = 0; i < m_aryGroups.Length; i++)
        {
            group = m_aryGroups[i];
            if (group)
            {
                group.SetActive(false);
            }
        }


        // The enum value is used as an index, so m_aryGroups must follow the order of
        // Def.eUIEffectType and be long enough for the value passed; null slots are skipped.
        group = m_aryGroups[(int)eType];
        if (group)
        {
            group.SetActive(true);
        }
        OpenUIEffectMain();


        // A fTotalTime of zero or less means the panel never closes on its own.
        m_fTotalTime = fTotalTime;

        switch(eType)
        {
            case Def.eUIEffectType.speed_up:
                {
                    PlayEffect_SpeedUp();
                    break;
                }
            case Def.eUIEffectType.collect_coins:
                {
                    PlayEffect_CollectCoins();
                    break;
                }
            case Def.eUIEffectType.ufo_gain:
                {
                    _UfoGainEffect.BeginAnimaton(spr);
                    break;
                }
            default:
                break;
        }
    }

    void Counting()
    {
        if(m_fTotalTime <= 0.0f)
        {
            return;
        }
        m_fTotalTime -= Time.deltaTime;
        // Fires once: the next call sees a non-positive time and returns early.
        if (m_fTotalTime <= 0.0f)
        {
            EndEffectShow();
        }
    }

    void EndEffectShow()
    {
        m_eType = Def.eUIEffectType.none;
        CloseUIEffectMain();

        UfoManager.GetInstance().UseRewardLoop();
    }

    public void PlayEffect_SpeedUp()
    {
        _skeleJiaSu1.AnimationState.SetAnimation(0, "jiashu", false);
        _skeleJiaSu2.AnimationState.SetAnimation(0, "jiashu", false);

    }

    public void PlayEffect_CollectCoins()
    {
        _skeleCollectCoins1.AnimationState.SetAnimation(0, "animation", false);
        _skeleCollectCoins2.AnimationState.SetAnimation(0, "animation", false);
        Sprite spr = ResourceManager.s_Instance.GetCoinSpriteByPlanetId(MapManager.GetInstance().GetCurPlanet().GetId(), false);
        // The current planet's coin texture goes into the first atlas material of the data asset,
        // shared by any graphic that uses that asset, not into this graphic alone.
        _skeleCollectCoins2.skeletonDataAsset.atlasAssets[0].materials[0].SetTexture("_MainTex", spr.texture);
    }
}
