/*
 * Keeps one pooled coin effect and one pooled speed effect per level, and shows at most one of
 * each type according to a promote multiplier. Start sizes each pool as the threshold count plus
 * one and builds the effects inactive through InitEffects. ShowTrackEffect maps a multiplier to a
 * level, hides that pool and shows the chosen effect. m_dicLastPromote stores the last level per
 * type so repeated calls with the same level change nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackEffectManager : MonoBehaviour
{
    /// <summary>
    /// Singleton assigned in Awake.
    /// </summary>
    public static TrackEffectManager s_Instance = null;

    public GameObject _groupCoinEffects = null;
    public GameObject _groupSpeedEffects = null;
    
    private int m_nCoinSectionNum = 0;
    private int m_nSpeedSectionNum = 0;

    private TrackEffect[] m_aryCoinEffects = null;
    private TrackEffect[] m_arySpeedEffects = null;

    /// <summary>
    /// Read by TrackEffect.SetLv and divided by the scene's adjust scale.
    /// </summary>
    public float m_fStartPointBasePos = 0.7f;
    public float m_fEndPointBasePos = -0.7f;

    /// <summary>
    /// The last level shown per effect type; a missing key reads as -1.
    /// </summary>
    private Dictionary<Def.eTrackEffectType, int> m_dicLastPromote = new Dictionary<Def.eTrackEffectType, int>();

    /// <summary>
    /// Only ever assigned in ShowTrackEffect, so it stays on the last shown coin effect even after
    /// a later call hides everything.
    /// </summary>
    private TrackEffect m_CurShowingCoinEffect = null;

    private void Awake()
    {
        s_Instance = this;
    }

    public static TrackEffectManager GetInstance()
    {
        return s_Instance;
    }

    // Use this for initialization
    void Start()
    {
        JTDHSceneManager.GetInstance().DoAdjust(_groupCoinEffects);
        JTDHSceneManager.GetInstance().DoAdjust(_groupSpeedEffects);

        // Level 0 plus one level per threshold, e.g. three thresholds give levels 0 to 3.
        m_nCoinSectionNum = Configures.sys.effectCommon_boostSection.Count + 1;
        m_nSpeedSectionNum = Configures.sys.effectCommon_speedupSection.Count + 1;

        m_aryCoinEffects = new TrackEffect[m_nCoinSectionNum];
        m_arySpeedEffects = new TrackEffect[m_nSpeedSectionNum];

        InitEffects(Def.eTrackEffectType.coin);
        InitEffects(Def.eTrackEffectType.speed);
    }

    private void InitEffects(Def.eTrackEffectType eType)
    {
        string PREFAB_NAME = "";
        int nNum = 0;
        GameObject goGroup = null;
        string EFFECT_TITLE = "";
        TrackEffect[] aryEffects = null;

        // Picks the prefab, parent group, name prefix and pool for the type; the arrays must
        // already be allocated in Start.
        if (eType == Def.eTrackEffectType.coin)
        {
            PREFAB_NAME = "Prefabs/Effect/preTrackEffect_Coin";
            nNum = m_nCoinSectionNum;
            goGroup = _groupCoinEffects;
            EFFECT_TITLE = "TrackEffect_Coin_Lv";
            aryEffects = m_aryCoinEffects;
        }
        else if (eType == Def.eTrackEffectType.speed)
        {
            PREFAB_NAME = "Prefabs/Effect/preTrackEffect_Speed";
            nNum = m_nSpeedSectionNum;
            goGroup = _groupSpeedEffects;
            EFFECT_TITLE = "TrackEffect_Speed_Lv";
            aryEffects = m_arySpeedEffects;
        }
        else
        {
            Debug.Log("error");
            return;
        }
        
        for (int i = 0; i < nNum; i++)
        {
            GameObject goInstance = GameObject.Instantiate(Resources.Load(PREFAB_NAME) as GameObject);

            TrackEffect comTrackEffect = goInstance.GetComponent<TrackEffect>();

            // SetLv runs before parenting and loads the level-specific child effect.
            comTrackEffect.SetLv(i);

            comTrackEffect.transform.SetParent( goGroup.transform);
            Vector3 localPos = Vector3.zero;
            comTrackEffect.transform.localPosition = localPos;

            Vector3 localScale = Vector3.zero;
            localScale.x = 1f;
            localScale.y = 1f;
            localScale.z = 1f;

            goInstance.transform.localScale = localScale;

            comTrackEffect.name = EFFECT_TITLE + i;
            aryEffects[i] = comTrackEffect;
            // Stays inactive until ShowTrackEffect selects it.
            aryEffects[i].gameObject.SetActive(false);

            // Children are scaled by the scene adjust scale, which also becomes BaseScale's
            // initial scale.
            aryEffects[i].SetSubEffectsScale(JTDHSceneManager.GetInstance().GetAdjustScale());
        }
    }

    public void TriggerScale()
    {
        if (m_CurShowingCoinEffect)
        {
            m_CurShowingCoinEffect.TriggerScale();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public int GetLv(Def.eTrackEffectType eType)
    {
        // Returns -1 when no level has been recorded for the type.
        int nRet = -1;
        if (!m_dicLastPromote.TryGetValue(eType, out nRet))
        {
            nRet = -1;
        }

        return nRet;
    }

    public void SetLv(Def.eTrackEffectType eType, int nLv)
    {
        m_dicLastPromote[eType] = nLv;
    }


    public void ShowTrackEffect(Def.eTrackEffectType eType, float fPromote)
    {
        TrackEffect[] aryEffects = null;

        if (eType == Def.eTrackEffectType.coin)
            aryEffects = m_aryCoinEffects;
        else if (eType == Def.eTrackEffectType.speed)
            aryEffects = m_arySpeedEffects;
        else
            return;


        if (aryEffects == null)
            return;

        List<int> effectCfg = null;

        if (eType == Def.eTrackEffectType.coin)
            effectCfg = Configures.sys.effectCommon_boostSection;
        else if (eType == Def.eTrackEffectType.speed)
            effectCfg = Configures.sys.effectCommon_speedupSection;
        else
            return;

        int nShouldShowLv = -1;

        // Any multiplier above 1 starts at level 0.
        if (fPromote > 1f)
        {
            nShouldShowLv = 0;
        }


        // Scans thresholds from the highest down, e.g. with [2, 5, 10] a value of 6 gives level 2,
        // 12 gives 3 and 1.5 stays 0.
        for (int i = effectCfg.Count - 1; i >= 0; i--)
        {
            if (fPromote >= effectCfg[i])
            {
                nShouldShowLv = i + 1;
                break;
            }
        }

        // An unchanged level returns early, leaving visibility untouched.
        if (nShouldShowLv == GetLv(eType))
        {
            return;
        }

        // Recorded before the checks below, so a level of -1 is also remembered, and the effects
        // are hidden.
        SetLv(eType, nShouldShowLv);

        if (aryEffects.Length < 1)
        {
            Debug.LogError("aryEffects.Length < 1");
            return;
        }


        // Every effect of this type is hidden before one is shown.
        for (int i = 0; i < aryEffects.Length; i++)
        {
            if (aryEffects[i] == null)
            {
                Debug.LogError("aryEffects null");
                continue;
            }

            aryEffects[i].gameObject.SetActive(false);

        }

        // Below 1 nothing is shown after hiding.
        if (fPromote < 1f)
            return;

        // A level of -1 at exactly 1 also shows nothing.
        if (nShouldShowLv < 0)
            return;

        // Levels beyond the pool are clamped to the highest effect.
        if (nShouldShowLv >= aryEffects.Length)
            nShouldShowLv = aryEffects.Length - 1;

        TrackEffect comCurrentDisplayingEffect = aryEffects[nShouldShowLv];
        if (comCurrentDisplayingEffect == null)
        {
            Debug.LogError("effect null");
            return;
        }

        // Activates the effect object and all of its sub-effects.
        comCurrentDisplayingEffect.SetVisible(true);

        if (eType == Def.eTrackEffectType.coin)
        {
            // Only coin effects are tracked, so TriggerScale pulses the coin effect alone.
            m_CurShowingCoinEffect = comCurrentDisplayingEffect;
        }
    }
}
