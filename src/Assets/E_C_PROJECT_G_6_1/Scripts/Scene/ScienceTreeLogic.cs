/*
 * Builds the runtime talent tree from the saved model and answers level, cost and value questions
 * about it. ScienceTree.InitScienceTree wraps each saved leaf of each link in a ScienceLeaf, keyed
 * by link index from 1, and caches each leaf's effect value. ScienceLeaf reads its config row from
 * Configures.talent and turns its level into a value, asking the ScienceTree singleton for the
 * level cap and the previous leaf. ScienceTree keeps per-link talent points and buy counts in the
 * model, spends points in TryUpgrade, and sums leaf values by function type for other systems.
 * InitScienceTree has to run before any leaf lookup, since the leaf dictionary stays empty and the
 * model unset until then.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wraps one saved leaf; SetLeafInfo must be called first, since the other members read
/// m_modelLeafInfo or the config row it loads.
/// </summary>
public class ScienceLeaf
{
    public SkillPointType GetFuncType()
    {
        return _Cfg.skillType;
    }
    public int GetParam()
    {
        return _Cfg.para;
    }
    public void SetLinkIndex(int nLinkIndex)
    {
        m_nLinkIndex = nLinkIndex;
    }
    public int GetLinkIndex()
    {
        return m_nLinkIndex;
    }
    public int GetId()
    {
        return m_modelLeafInfo.GetId();
    }
    public void SetLeafInfo(ScienceTreeLeafInfo info)
    {
        m_modelLeafInfo = info;
        // The config row is looked up once by the leaf id and cached for GetFuncType and GetParam.
        _Cfg = Configures.talent[m_modelLeafInfo.GetId()];
    }

    /// <summary>
    /// Level and cached value are updated together so GetValue reflects the new level right after
    /// an upgrade.
    /// </summary>
    public void SetLevel(int nLevel)
    {
        m_modelLeafInfo.SetLevel(nLevel);
        CalculateValue();
    }

    public bool GetLocked()
    {
        // A leaf counts as locked until it reaches level 1.
        return (m_modelLeafInfo.GetLevel() < 1);
    }

    public float GetValue()
    {
        return m_fValue;
    }

    public bool IsMaxLevel()
    {
        // Compares with the capped maximum from ScienceTree, not the raw config maxLevel.
        return GetLevel() >= ScienceTree.GetInstance().GetMaxLevel(GetId());
    }

    public void CalculateValue()
    {
        int nCurLevel = GetLevel();
        m_fValue = GetValueByLevel(nCurLevel);
    }
    /// <summary>
    /// Value grows linearly from the config base: level 1 gives prop/1000 and each further level
    /// adds upgrade/1000, while levels below 1 give 0. For example prop 50 and upgrade 10 at level
    /// 3 give 0.05 + 0.01 + 0.01 = 0.07.
    /// </summary>
    public float GetValueByLevel(int nLevel)
    {

        float fValue = 0.0f;
        if (nLevel < 1)
        {
            fValue = 0.0f;
            return fValue;
        }

        TalentCfg cfg = Configures.talent[GetId()];
        float fBase = (cfg.prop) / 1000f; 
        float delta = (cfg.upgrade) / 1000f;  

        fValue = fBase;
        for ( int i = 0; i < nLevel - 1; i++)
        {
            fValue = fValue + delta;
        }
        return fValue;
    }
    public int GetLevel()
    {
        return m_modelLeafInfo.GetLevel();
    }

    public bool IsLocked()
    {
        return (m_modelLeafInfo.GetLevel() < 1);
    }

    public bool IsPrevLeafLocked()
    {
        // A leaf with no previous leaf (null from the tree) is treated as having its prerequisite
        // met.
        ScienceTreeLeafInfo prevLeafInfo = ScienceTree.GetInstance().GetPrevLeafInfo(m_modelLeafInfo);
        if (prevLeafInfo != null && prevLeafInfo.GetLevel() < 1)
        {
            return true;
        }
        return false;
    }

    //0：前一级没有解锁，无法操作
    //1：等解锁，可操作
    //2：可以升级
    //3：已经升级到最大等级，无法升级
    public int GetCanOperateType()
    {
        int nCurLevel = GetLevel();
        int nMaxLevel = ScienceTree.GetInstance().GetMaxLevel(GetId());
        // The lock check comes first, so a locked leaf returns 0 or 1 whatever its cap; only
        // unlocked leaves are compared with the maximum level.
        if (IsLocked())
        {
            if (IsPrevLeafLocked())
            {
                return 0;
            }
            return 1;
        }else
        {
            if (nCurLevel >= nMaxLevel)
            {
                return 3;
            }

            return 2;
        }
    }

    public int GetUpgradeCost()
    {
        // talentCommon is indexed by the current level, so going from level 2 to 3 costs
        // talentCommon[2]; GetMaxLevel caps levels at talentCommon.Count, which keeps the index in
        // range for any leaf still below its cap.
        int cost = Configures.sys.talentCommon[GetLevel()];
        return cost;
    }

    private ScienceTreeLeafInfo m_modelLeafInfo;
    /// <summary>
    /// Result of GetValueByLevel for the current level, refreshed by CalculateValue.
    /// </summary>
    private float m_fValue;
    /// <summary>
    /// Key of this leaf's link in ScienceTree's dictionary; TryUpgrade uses it to pick the point
    /// pool that pays for the upgrade.
    /// </summary>
    private int m_nLinkIndex;
    private TalentCfg _Cfg;
}

public class ScienceTree : MonoBehaviour
{
    public const int START_INDEX = 1;

    // Links of the tree (talent type)
    public enum PerkType
    {
        SkillPoint = 1, // the prestige cost talent sits in link 1
    }
    public delegate void delegateOnTreeInfoChanged();

    public event delegateOnTreeInfoChanged eventOnTreeInfoChanged;

    /// <summary>
    /// Saved tree model from the user info, set by InitScienceTree.
    /// </summary>
    private ScienceTreeInfo m_modelScienceTree;
    private ScienceLeaf m_CurSelectedLeaf;

    /// <summary>
    /// Leaf wrappers per link index; each list follows the order of the model's linked list, and
    /// GetLeaf indexes it from 0.
    /// </summary>
    private Dictionary<int,List<ScienceLeaf>> m_dicLeaf = new Dictionary<int, List<ScienceLeaf>>();
    public static ScienceTree s_Instance;

    void Awake()
    {
        // GetInstance returns null until this component has woken.
        s_Instance = this;
    }

    public static ScienceTree GetInstance()
    {
        return s_Instance;
    }

    public void InitScienceTree()
    {
        m_modelScienceTree = Models.GetInstance().GetUserInfo().GetScienceTree();
        int skillCount = m_modelScienceTree.GetLinkCount();
        // A model with no links is treated as new: it is filled from the talent config and one
        // skill info (point pool) is created per link, with ids 1 to the link count.
        if (skillCount < 1)
        {
            m_modelScienceTree.InitWithConfig(Configures.talent);
            skillCount = m_modelScienceTree.GetLinkCount();
            for (int i = 1; i <= skillCount; i++)
            {
                ScienceTreeSkillInfo skillInfo = new ScienceTreeSkillInfo();
                skillInfo.SetId(i);
                m_modelScienceTree.AddSkillInfo(skillInfo);
            }
        }

        // Each link's point pool is subscribed and its leaves are wrapped and valued; assigning
        // m_dicLeaf[i] replaces any earlier list for that link.
        for (int i=1; i <= skillCount; i++)
        {
            m_modelScienceTree.GetSkillInfo(i).CountUpdateEvent += Skill_Info_CountUpdateEvent;
            LinkedList<ScienceTreeLeafInfo> leafInfoList = m_modelScienceTree.GetLink(i);
            List<ScienceLeaf> leafList = new List<ScienceLeaf>();
            foreach (ScienceTreeLeafInfo leafInfo in leafInfoList)
            {
                ScienceLeaf leaf = new ScienceLeaf();
                leaf.SetLeafInfo(leafInfo);
                leaf.SetLinkIndex(i);   
                leaf.CalculateValue();   
                leafList.Add(leaf);
            }
            m_dicLeaf[i] = leafList;
        }

    }

    void Start ()
    {
 
    }

    public ScienceLeaf GetLeaf(int nLinkIndex, int nLeafIndex)
    {
        List<ScienceLeaf> leafList = null;
        if (!m_dicLeaf.TryGetValue(nLinkIndex, out leafList))
        {
            return null;
        }

        // Returns null for an unknown link or a leaf index outside 0 to count-1 instead of
        // throwing.
        if (leafList == null || nLeafIndex < 0 || nLeafIndex >= leafList.Count)
        {
            return null;
        }
        return leafList[nLeafIndex];
    }

    public Dictionary<int, List<ScienceLeaf>> GetLeafLinks()
    {
        return m_dicLeaf;
    }

    void Skill_Info_CountUpdateEvent(object sender, System.EventArgs e)
    {
        ScienceTreeSkillInfo skillInfo = (ScienceTreeSkillInfo)sender;
        int count = skillInfo.GetCount();
    }
    public ScienceTreeSkillInfo GetSkillInfo(int nIndex)
    {   
        return  Models.GetInstance().GetUserInfo().GetScienceTree().GetSkillInfo(nIndex);
    }
    public void SetSkillPoint(int nIndex, int nValue)
    {
        GetSkillInfo(nIndex).SetCount(nValue);
        UIManager.GetInstance().TriggerEventMoneyChanged(nValue, DataManager.eCostType.talent_point, nIndex);
    }

    public int GetSkillPoint(int nIndex)
    {
        return GetSkillInfo(nIndex).GetCount();
    }

    public ScienceTreeLeafInfo GetPrevLeafInfo(ScienceTreeLeafInfo leaf_info)
    {
        return m_modelScienceTree.GetPrevLeaf(leaf_info);
    }

    public int GetMaxLevel(int nId)
    {
        // The effective cap is the smaller of the talent's maxLevel and the number of cost
        // entries; maxLevel 20 with 15 entries in talentCommon gives 15.
        int nMaxLevelCommon = Configures.sys.talentCommon.Count;
        int nMaxLevelConfig = Configures.talent[nId].maxLevel;
        if (nMaxLevelConfig > nMaxLevelCommon)
        {
            nMaxLevelConfig = nMaxLevelCommon;
        }
        return nMaxLevelConfig;
    }

    public int GetTalentPoint(int nLinkIndex)
    {
        return m_modelScienceTree.GetSkillInfo(nLinkIndex).GetCount();
    }

    public void SetTalentPoint(int nLinkIndex, int nValue)
    {
        m_modelScienceTree.GetSkillInfo(nLinkIndex).SetCount(nValue);
    }

    public void ChangeTalentPoint(int nLinkIndex, int nValue)
    {
        // Adds a signed amount; a total below zero is logged and clamped to 0, then UIManager is
        // told the new total.
        int nCurPoint = GetTalentPoint(nLinkIndex);
        nCurPoint += nValue;
        if (nCurPoint < 0)
        {
            Debug.LogError("illegal value: less than zero");
            nCurPoint = 0;
        }
        SetTalentPoint(nLinkIndex, nCurPoint);
        UIManager.GetInstance().TriggerEventMoneyChanged(nCurPoint, DataManager.eCostType.talent_point, nLinkIndex);
    }

    public void IncTalentPoint(int nLinkIndex, int nValue, bool bAddBuyCount = false)
    {
        // Negative amounts are rejected; unlike ChangeTalentPoint this does not notify UIManager.
        // With bAddBuyCount set, the same amount is added to the link's buy count.
        if (nValue < 0)
        {
            Debug.LogError("illegal value");
            return;
        }
        int nCurPoint = GetTalentPoint(nLinkIndex);
        nCurPoint += nValue;
        SetTalentPoint(nLinkIndex, nCurPoint);
        if (bAddBuyCount)
        {
            IncTalentBuyCount(nLinkIndex, nValue);
        }
    }

    public void DecTalentPoint(int nLinkIndex, int nValue)
    {
        // Negative amounts and amounts above the balance are both rejected with the points left
        // unchanged.
        if (nValue < 0)
        {
            Debug.LogError("illegal value");
            return;   
        }
        int nCurPoint = GetTalentPoint(nLinkIndex);
        if (nCurPoint < nValue)
        {
            Debug.LogError("error : nCurNum < nValue");
            return;
        }
        nCurPoint -= nValue;
        SetTalentPoint(nLinkIndex, nCurPoint);
    }

    public void IncTalentBuyCount(int nLinkIndex, int nValue)
    {
        int nCurPoint = GetTalentBuyCount(nLinkIndex);
        nCurPoint += nValue;
        SetTalentBuyCount(nLinkIndex, nCurPoint);
    }

    public int GetTalentBuyCount(int nLinkIndex)
    {
        return Models.GetInstance().GetUserInfo().GetScienceTree().GetSkillInfo(nLinkIndex).GetBuyCount();
    }

    public void SetTalentBuyCount(int nLinkIndex, int nValue)
    {
        Models.GetInstance().GetUserInfo().GetScienceTree().GetSkillInfo(nLinkIndex).SetBuyCount(nValue);
    }

    public bool TryUpgrade(ScienceLeaf leaf)
    {
        // Order matters: the cap and the balance are checked first, points are spent through
        // SetSkillPoint so the UI updates, and only then does the level rise and the value get
        // recalculated. Listeners run once the new level is in place, and StartBelt rearranges its
        // arrows because its track count reads values from this tree.
        m_CurSelectedLeaf = leaf;
        if (m_CurSelectedLeaf == null)
        {
            Debug.LogError("error: m_CurSelectedLeaf == null");
            return false;
        }
        int nCurLevel = m_CurSelectedLeaf.GetLevel();
        int nMaxLevel = GetInstance().GetMaxLevel(m_CurSelectedLeaf.GetId());
        if (nCurLevel >= nMaxLevel)
        {
            Debug.LogError("error:nCurLevel >= nMaxLevel");
            return false;
        }

        int nLinkIndex = m_CurSelectedLeaf.GetLinkIndex();
        int nCurTalentPoint = GetTalentPoint(nLinkIndex);

        int nConsume = m_CurSelectedLeaf.GetUpgradeCost();
        if (nCurTalentPoint < nConsume)
        {
            // Too few points shows config message 10015 in a message box and leaves points and
            // level unchanged.
            string strMsg = Configures.GetInfo(10015);
            NotificationCenter.GetInstance().ShowMsgBox(strMsg, NotificationCenter.eCallBackEventType.none, 1f);
            return false;
        }
        nCurTalentPoint -= nConsume;
        SetSkillPoint(nLinkIndex, nCurTalentPoint);
        nCurLevel =nCurLevel + 1; 
        m_CurSelectedLeaf.SetLevel(nCurLevel);

        if (eventOnTreeInfoChanged != null)
        {
            eventOnTreeInfoChanged();
        }

        StartBelt.GetInstance().ReArrangeArrow();
        return true;
    }

    public float GetValue(int nLinkType, SkillPointType eFunType, int nPara = 0)
    {
        // Sums the cached values of every leaf in the link whose function type and parameter both
        // match; an unknown link logs and returns 0. Two matching leaves worth 0.05 and 0.07 give
        // 0.12.
        List<ScienceLeaf> leafList = null;
        if (!m_dicLeaf.TryGetValue(nLinkType, out leafList))
        {
            Debug.LogError(" error: GetValue");
            return 0;
        }

        float fValue = 0;
        for (int i = 0; i < leafList.Count; i++)
        {
            ScienceLeaf leaf = leafList[i];
            if (leaf.GetFuncType() == eFunType && leaf.GetParam() == nPara)
            {
                fValue += leaf.GetValue();
            }
        }
        return fValue;
    }
}
