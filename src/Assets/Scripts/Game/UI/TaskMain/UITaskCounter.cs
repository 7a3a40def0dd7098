/*
 * One row of the task list. SetInfo binds a task's runtime info and config and hides the row once
 * its reward has been received. It fills in the description, the reward icon and count, and a
 * progress bar of count against target, and it lights the collect button only when the two are
 * equal. Collecting marks the task received, grants the bonus items, plays the reward popup and
 * refreshes the whole list.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITaskCounter : MonoBehaviour {
    public UIProgressBar _progressbar;
    public Button _btnCollect;
    public Image _imgRewardIcon;
    public Text _txtDesc;
    public Text _txtRewardNum;

    public Image _imgCollectButtonBg;

    TaskInfo m_Info;
    TaskCfg m_Cfg;
    void Start () {
        _btnCollect.transform.GetComponentInChildren<Text>().text = Configures.GetInfo((int)ErrorDefine.Collect_1_lang);
    }
	
	void Update () {
		
	}

    public void SetInfo(TaskInfo info, TaskCfg cfg)
    {
        m_Info = info;
        m_Cfg = cfg;

        if (info.GetStatus(SystemTime.GetInstance().GetTimestamp()) == TaskStatus.Received)
        {
            gameObject.SetActive(false);
        }else
        {
            gameObject.SetActive(true);
        }


        _txtDesc.text = string.Format(cfg.desc, cfg.args);

        // Each pass overwrites the same icon and number, so with several bonus entries only the
        // last one enumerated stays on screen.
        foreach (var item in cfg.bonus)
        {
            _imgRewardIcon.sprite = ResourceManager.GetInstance().GetItemIconSpriteById(item.Key);
            _imgRewardIcon.SetNativeSize();
            _txtRewardNum.text = "x"+item.Value;
        }

        int nCount = info.GetCount(SystemTime.GetInstance().GetTimestamp());
        int nTarget = cfg.args;
        // With a count of 3 and a target of 10, the bar is set to 0.3 and labelled 3/10.
        float fPercent = (float)nCount / (float)nTarget;
        _progressbar.SetPercent(fPercent);
        string szContent = nCount + "/" + nTarget;
        _progressbar.SetTextContent(szContent);

        if (nCount== nTarget)
        {
            _imgCollectButtonBg.sprite = ResourceManager.GetInstance().m_sprButtonCash;
            _btnCollect.enabled = true;
        }else
        {
            _imgCollectButtonBg.sprite = ResourceManager.GetInstance().m_sprButtonGray;
            _btnCollect.enabled = false;
        }
    }

    public void OnClickButton_CollectReward()
    {
        Controllers.stats.Event(26003, StatsActionType.Click, m_Info.GetId(), 0, 0);
        m_Info.SetStatus(TaskStatus.Received);
        ItemSystem.GetInstance().AddItems(m_Cfg.bonus);
        UICommonReward.GetInstance().BeginCollectReward(m_Cfg.bonus);
        ((UITaskMain)UIManager.GetInstance().GetUI(UIManager.eUIId.task)).UpdateTaskList();

        int cash_value = 0;
        // Only the first cash entry is added, because the loop stops there; a positive total is
        // reported as task cash.
        foreach (var reward in m_Cfg.bonus)
        {
            if (reward.Key==ID_DEFINE.CASH)
            {
                cash_value += reward.Value;
                break;
            }
        }
        if (cash_value > 0)
        {
            Controllers.stats.TDRewardCash(cash_value, "Task");
        }

    }


}
