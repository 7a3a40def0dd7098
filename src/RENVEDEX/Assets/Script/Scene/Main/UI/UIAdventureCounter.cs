/*
 * Drives one adventure card. Init fills the name, colour, duration, background and reward slots
 * from an AdventureCfg and reward info. SetStatus shows one of three buttons, and
 * UpdateMainCounting refreshes the remaining time. Begin and collect clicks go to the adventure
 * main panel found at Start; begin also logs a stats event and plays a sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAdventureCounter : MonoBehaviour
{
  public UIAdventureRewardCounter[] m_aryRewardCounters;

  public Text _txtTitle;
  public Text _txtTotalTime;

  public Text _txtName;


  public Text _txtBtnCollect;
  public Text _txtGoto;

  public Text _txtReduceTime;
  public Text _txtReduceTime_ColdDown;

  public GameObject _containerPlay;

  public Image _imgQualityBg;
  public Button _btnBeginAdventure;

  public Button _btnWatchAds;

  public Button _btnCollectRewards;

  public Dictionary<int, Color> _nameColor = new Dictionary<int, Color>();

  public int m_nCounterIndex = 0;

  public UIAdventureMain _uiAdventureMain;

  public AdventureCfg m_Cfg;

  private void Awake()
  {
    // Keyed by cfg.type, so Init throws unless the type is 1, 2 or 3.
    _nameColor.Add(1, new Color(0.133f, 1f, 0f, 1f));
    _nameColor.Add(2, new Color(0f, 0.643f, 255f, 255f));
    _nameColor.Add(3, new Color(0.878f, 0f, 255f, 255f));
  }

  private void Start()
  {
    _uiAdventureMain = UIManager.GetInstance().GetUI(UIManager.eUIId.adventure_main) as UIAdventureMain;

    _txtGoto.text = Configures.GetInfo(10055);
    _txtBtnCollect.text = Configures.GetInfo(10107);
  }

  private void Update()
  {

  }

  public void OnClick_Begin()
  {
    Controllers.stats.Event(15003, StatsActionType.Click, _uiAdventureMain.GetCurTypes());

    AudioManager.s_Instance.PlaySE_New(AudioManager.eSe_New.KaiShiTanXianAnNiu);
    _uiAdventureMain.BeginAdventure(m_nCounterIndex);
  }

  public void OnClick_Collect()
  {
    _uiAdventureMain.BeginCollect();
  }

  public void Init(AdventureRewardInfo info, AdventureCfg cfg, int nStatus = 0)
  {
    m_Cfg = cfg;
    _txtTitle.gameObject.SetActive(false);

    _txtName.text = cfg.desc;

    _txtName.color = _nameColor[(int)cfg.type];

    _txtTotalTime.text = GalsaRelMath.FormatTime(cfg.time, false);

    _imgQualityBg.sprite = ResourceManager.GetInstance().GetAdventureCounterBgByQuality((int)cfg.type);

    // All slots are hidden first, so slots left over from an earlier Init stay hidden. Slot 0
    // takes the main reward and later slots take the sub rewards; any sub rewards beyond the slot
    // count are logged and skipped.
    for (int i = 0; i < m_aryRewardCounters.Length; i++)
    {
      m_aryRewardCounters[i].gameObject.SetActive(false);
    }

    m_aryRewardCounters[0].Init(info.mainRewardId, info.mainRewardCount);
    
    int nIndex = 1;
    foreach (KeyValuePair<int, int> kvp in info.subReward)
    {
      if (nIndex >= m_aryRewardCounters.Length)
      {
        Debug.LogError("nIndex >= m_aryRewardCounters.Length");
        continue;
      }
      m_aryRewardCounters[nIndex++].Init(kvp.Key, kvp.Value, true);
    }

    SetStatus(nStatus);
  }

  public void UpdateMainCounting(double dLeftTime)
  {
    // Zero or less shows a configured text instead of a time; otherwise the seconds are truncated
    // to an int before formatting.
    if (dLeftTime <= 0)
    {
      _txtTotalTime.text = Configures.GetInfo(10059);
      return;
    }
    _txtTotalTime.text = GalsaRelMath.FormatTime((int)dLeftTime, false);
  }
  
  public void SetStatus(int nStatus)
  {
    _btnWatchAds.gameObject.SetActive(false);
    _btnBeginAdventure.gameObject.SetActive(false);
    _btnCollectRewards.gameObject.SetActive(false);

    // 0 shows begin, 1 shows the ads button and 2 shows collect; any other value leaves all three
    // hidden.
    switch (nStatus)
    {
      case 0:
        _btnBeginAdventure.gameObject.SetActive(true);
        break;
      case 1:
        _btnWatchAds.gameObject.SetActive(true);
        break;
      case 2:
        _btnCollectRewards.gameObject.SetActive(true);
        break;
      default:
        break;
    }
  }

  public Button GetButtonBegin()
  {
    return _btnBeginAdventure;
  }
}
