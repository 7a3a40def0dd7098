/*
 * Attaches tutorial guidance to one UI object: it registers with UIViewGuide in Start, forwards
 * its Button clicks there, and lets the guide show or hide the object and an arrow marker. The
 * trigger-tips entry whose functionBtn equals this object's name supplies GroupID, and the tips
 * step set through SetTipsInfo picks which arrow from _guideType is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewGuideScript : MonoBehaviour
{

    /// <summary>
    /// Null when the object has no Button, in which case clicks are never forwarded.
    /// </summary>
    private Button _theButton;

    //特殊界面完成引导,改为气泡
    public GameObject _guideGroup;

    private GameObject _theArrow;

    /// <summary>
    /// Arrow objects indexed by the configured tips type, so the list must cover every type the
    /// configuration uses.
    /// </summary>
    public List<GameObject> _guideType = new List<GameObject>();

    private ViewGuideStatusType _openStatus = ViewGuideStatusType.Show;
    /// <summary>
    /// Starts hidden to match InitArrow, which turns every arrow off.
    /// </summary>
    private ViewGuideStatusType _arrowStatus = ViewGuideStatusType.Hidden;

    //点击后用来生成下一步或完成条件的所需模型数据
    private TriggerTipsStepInfo _tipsInfo = null;


    //需要根据不同的界面来获取对应的模型数据
    public UIAdministratorCounter AdminCounter;
    public UIAdventureCounter AdventureCounter;
    public UIBigMapTrackInfo BigMapTrackInfo;
    public UIVehicleCounter VehicleCounter;
    public UIZengShouCounter ZengShouCounter;
    public ResearchCounter UIResearchCounter;
    public UIMainLand MainLand;

    public PreSkillPointCounter SkillPointCounter;

    public int GroupID;

    public bool IsShowedUnlockPanel { get; set; }
    // Start is called before the first frame update
    void Start()
    {
        UIViewGuide.GetInstance().AddOpenViewObject(this);
        UIViewGuide.GetInstance().AddGuideViewObject(this);
        InitButton();
        InitArrow();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public TriggerTipsStepInfo GetTipsInfo()
    {
        return _tipsInfo;
    }

    public void SetTipsInfo(TriggerTipsStepInfo stepInfo)
    {
        _tipsInfo = stepInfo;
    }

    private void InitButton()
    {
        _theButton = transform.GetComponent<Button>();
        if (_theButton != null)
        {
            _theButton.onClick.AddListener(OnClickedButton);
        }
    }

    public void InitArrow()
    {
        //在界面执行的时候关闭所有的箭头类型,解决界面间来回切换的BUG
        for (int i = 0; i < _guideType.Count; i++)
        {
            _guideType[i].SetActive(false);
        }
        _arrowStatus = ViewGuideStatusType.Hidden;

        // Only the first entry whose functionBtn equals this object's name sets GroupID; with no
        // match the inspector value stays.
        foreach (var key in Configures.triggerTips.Keys)
        {
            TriggerTipsCfg tips = Configures.triggerTips[key];
            if (tips.functionBtn == gameObject.name)
            {
                GroupID = tips.group;
                break;
            }
        }
    }

    public void SetViewOpenStatus(ViewGuideStatusType type)
    {
        _openStatus = type;

        // Statuses other than Show and Hidden are only recorded.
        if (type == ViewGuideStatusType.Show)
        {
            //不知道par是否被隐藏了,需谨慎开启
            gameObject.SetActive(true);
        }
        else if (type == ViewGuideStatusType.Hidden)
        {
            //不知道par是否被隐藏了,需谨慎隐藏
            gameObject.SetActive(false);
        }
    }

    public ViewGuideStatusType GetOpenStatus()
    {
        return _openStatus;
    }

    public ViewGuideStatusType GetArrowStatus()
    {
        return _arrowStatus;
    }

    public void SetArrowStatus(ViewGuideStatusType type)
    {
        if (_tipsInfo != null)
        {
            // The arrow follows the current tips step on every call; with no step the previous
            // arrow is kept, and with no arrow nothing happens.
            _theArrow = _guideType[_tipsInfo.GetConfigure().type];
        }

        if (_guideGroup == null)
            return;

        if (_theArrow == null)
            return;

        // A call repeating the current status is ignored, so the group and arrow are not toggled
        // again.
        if (_arrowStatus == type)
            return;

        if (type == ViewGuideStatusType.Show)
        {
            _guideGroup.SetActive(true);
            _theArrow.SetActive(true);
        }
        else if (type == ViewGuideStatusType.Hidden)
        {
            _guideGroup.SetActive(false);
            _theArrow.SetActive(false);
        }
        _arrowStatus = type;
        Debug.Log("btn: " + name + " arrow status set to: " + type);
    }

    //点击按钮后的相应,往新手引导UIViewGuide模块传递过去,以及告诉viewGuide自身的类型
    private void OnClickedButton()
    {
        if (_tipsInfo != null)
        {
            Debug.Log("You clicked the button: =========== " + gameObject.name + " =========== " + _tipsInfo.GetId());
        }
        // Passes itself so UIViewGuide can read its tips step and GroupID.
        UIViewGuide.GetInstance().OnClickedByButton(this);
    }
}
