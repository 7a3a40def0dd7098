/*
 * Shows the details of one selected science leaf: the level label, the current value, the
 * next-level value or a fixed note, the upgrade button, the price and the currency icon. Show
 * binds the leaf and refreshes it, and ScienceTree's tree-changed event refreshes it again.
 * Upgrade asks ScienceTree to upgrade the bound leaf and sends a stats event on success. The
 * avatar comes from the main tree screen, fetched in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScienceTreeUpgradePanel : UIBase
{
    public Text _txtLevel;
    public Text _txtCurLevelValue;
    public Text _txtNextLevelValue;
    public GameObject _containerThisLevelInfo;
    public GameObject _containerNextLevelInfo;
    public Button _btnUpgrade;
    public Text _txtPrice;
    public Image _imgMoneyIcon;
    public Text _txtOperateType;
    public Image _imgCurSelectedLeafAvatar;
    public GameObject _containerLevel;
    ScienceLeaf m_CurSelectedLeaf;
    UIScienceTreeMain m_uiScienceTreeMain;
    private void Awake()
    {
        m_uiScienceTreeMain = UIManager.GetInstance().GetUI(UIManager.eUIId.science_tree_main) as UIScienceTreeMain;
    }

    void Start()
    {
        ScienceTree.GetInstance().eventOnTreeInfoChanged += Handle_EventOnTreeInfoChanged;
    }

    void Handle_EventOnTreeInfoChanged()
    {
        UpdateInfo();
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void Show( ScienceLeaf leaf)
    {
        SetVisible(true);
        SetAsLastSibling();
        m_CurSelectedLeaf = leaf;
        UpdateInfo();
    }

    public ScienceLeaf GetBoundScienceLeaf()
    {
        return m_CurSelectedLeaf;
    }

    public void Hide()
    {
        SetVisible(false);
    }

    public void UpdateInfo()
    {

        // Nothing to show until Show has bound a leaf.
        if (m_CurSelectedLeaf == null)
        {
            return;
        }
        int nCurLv = m_CurSelectedLeaf.GetLevel();
        // Levels below 1 get a separate label; otherwise it reads "label: level".
        if(nCurLv < 1)
        {
            _txtLevel.text = Configures.GetInfo(10070);
        }
        else
            _txtLevel.text = Configures.GetInfo(10004) + ": " + nCurLv.ToString();
        int nMaxlV = ScienceTree.GetInstance().GetMaxLevel(m_CurSelectedLeaf.GetId());
        // The button and next-level container start hidden; each switch case turns on what it
        // needs.
        _btnUpgrade.gameObject.SetActive(false);
        _containerNextLevelInfo.SetActive(false);
        var cfgCurLeaf = Configures.talent[m_CurSelectedLeaf.GetId()];
        var valueBefore = m_CurSelectedLeaf.GetValue();


        // Values are shown as percentages: 0.15 becomes "15" with "f0".
        valueBefore *= 100.0f;
        if (m_CurSelectedLeaf.GetId() == 308)
        {
            valueBefore = 2f;
        }
        _txtCurLevelValue.text = string.Format(cfgCurLeaf.desc, valueBefore.ToString("f0"));
       float  valueAfter  = m_CurSelectedLeaf.GetValueByLevel(m_CurSelectedLeaf.GetLevel() + 1);
        if (m_CurSelectedLeaf.GetId() == 308)
        {
            valueAfter = 2f;
        }
        valueAfter = valueAfter*100.0f;
        _txtOperateType.text = Configures.GetInfo(10024);
        // Cases 0 and 1 replace the current-value text with the next-level value, and case 1 also
        // shows the button with another operate label. Case 2 shows the button and a "label: N%"
        // next-level line. Case 3 shows the container with a fixed text. Any other value keeps the
        // defaults set above.
        switch (m_CurSelectedLeaf.GetCanOperateType())
        {
            case 0:
                _btnUpgrade.gameObject.SetActive(false);
                _txtCurLevelValue.text = string.Format(cfgCurLeaf.desc, valueAfter);
                break;
            case 1:
                _btnUpgrade.gameObject.SetActive(true);
                _txtCurLevelValue.text = string.Format(cfgCurLeaf.desc, valueAfter);
                _txtOperateType.text =Configures.GetInfo(10010);
                break;
            case 2:
                _btnUpgrade.gameObject.SetActive(true);
                _containerNextLevelInfo.SetActive(true);
                _txtNextLevelValue.text = Configures.GetInfo(10031)+": "+valueAfter.ToString("f0")+"%";
                break;
            case 3:
                _containerNextLevelInfo.SetActive(true);
                _txtNextLevelValue.text =Configures.GetInfo(10035);
                break;
        }


        // The price is keyed by the current level; a level missing from talentCommon leaves it 0.
        int nPrice = 0 ;
        Configures.sys.talentCommon.TryGetValue(nCurLv, out nPrice);
        _txtPrice.text = nPrice.ToString();
        // Currency icon per link, matching the per-link skill points.
        _imgMoneyIcon.sprite = ResourceManager.GetInstance().GetSkillPointSprite(  m_CurSelectedLeaf.GetLinkIndex());
        _imgCurSelectedLeafAvatar.sprite = m_uiScienceTreeMain.GetLeafAvatar(m_CurSelectedLeaf.GetId());
    }

    /// <summary>
    /// The stats id depends on the level read after TryUpgrade returns true: 19003 for level 0,
    /// otherwise 19004.
    /// </summary>
    public void Upgrade()
    {
        if (ScienceTree.GetInstance().TryUpgrade(m_CurSelectedLeaf))
        {
            if (m_CurSelectedLeaf.GetLevel() == 0)
            {
                //首级科技树升级的上报
                Controllers.stats.Event(19003, StatsActionType.Click, m_CurSelectedLeaf.GetId());
            }

            else
            {
                // 科技树升级的上报
                Controllers.stats.Event(19004, StatsActionType.Click, m_CurSelectedLeaf.GetId());
            }

        }
    }

    public Button GetButtonUpgrade()
    {
        return _btnUpgrade;
    }
}
