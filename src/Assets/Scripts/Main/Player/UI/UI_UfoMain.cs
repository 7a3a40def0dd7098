/*
 * Shows the UFO reward popup. Start loads the texts from config. UpdateInfo fills the description
 * and reward avatar from the current UFO config each time OpenUfoMain runs. UpdateButtonStatus
 * checks the cash button against the player's green cash on every frame. Button clicks are passed
 * to the UFO controller. The popup also listens to the UFO model's RewardUpdateEvent, subscribed
 * in Start, to play the gain effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIUfoMain : UIBase
{
    public Material m_matGray;
    /// <summary>
    /// Indexed by reward item type, where 0 means currency, so the array must be longer than the
    /// largest type the UFO config can award.
    /// </summary>
    public Sprite[] m_aryRewardAvatars;        // 奖励的头像，先通过对应起来填
    /// <summary>
    /// Passed to the effect UI as the total duration of the gain effect.
    /// </summary>
    public float m_fGainEffectTotalTime = 6f;

    public Text _txtTitle;
    public Text _txtDesc;
    public Text _txtBtnAds;
    public Text _txtTapToExit;
    public Text _txtBtnCash;

    public Image _imgAvatar;

    public Button _btnWatchAds;
    public Button _btnUseCash;          // Cash按钮何时取消置灰

    public Image _imgUseCashButtonBg;
    public Image _imgWatchAds;
    public Image _imgCashIcon;

    public GameObject _objGroupBottom;
    public GameObject _goGuideArrow;
    #region Unity 方法
    void Start()
    {
        // 初始化文本
        _txtTitle.text = Configures.GetInfo(10094);
        _txtDesc.text = Configures.GetInfo(10095);
        _txtBtnAds.text = Configures.GetInfo(10096);
        _txtTapToExit.text = Configures.GetInfo(10105);


        MatchScreen();

        Models.GetInstance().GetUserInfo().GetUFO().RewardUpdateEvent += Handle_RewardUpdateEvent;
    }

    void Handle_RewardUpdateEvent(System.Object sender, EventArgs e)
    {
        UFOInfo.EventData a = (UFOInfo.EventData)e;
        // Only rewards being added trigger the effect, and it shows whatever sprite UpdateInfo
        // last put on the avatar image.
        if (a.isAddReward)
        {
            UIEffectMain effect = UIManager.GetInstance().GetUI(UIManager.eUIId.ui_effect_main) as UIEffectMain;
            effect.PlayEffect(Def.eUIEffectType.ufo_gain, m_fGainEffectTotalTime, _imgAvatar.GetComponent<Image>().sprite);    // 播放没领取时候的效果
        }        
    }

    void Handle_AddCountEvent(System.Object sender, EventArgs e)
    {
        
    }

    void Update()
    {
        // Runs every frame so the cash button greys or ungreys as soon as the balance crosses the
        // price while the popup is open.
        UpdateButtonStatus();
    }
    #endregion

    #region 方法
    public void MatchScreen()
    {
        MatchScreenBottom(_objGroupBottom);
    }

    public void OpenUfoMain()
    {
        SetAsLastSibling();
        SetVisible(true);
        UpdateButtonStatus();
        UpdateInfo();

        Controllers.stats.Event(13101, StatsActionType.PV);
    }

    public void CloseUfoMain()
    {
        SetVisible(false, true);
    }

    void UpdateInfo()
    {
        int nCfgId = Models.GetInstance().GetUserInfo().GetUFO().GetCurCfgId();

        UFOCfg cfg = null;
        // If the current id has no config entry, the description, price text and avatar keep their
        // previous values.
        if (!Configures.ufo.TryGetValue(nCfgId, out cfg))
        {
            Debug.LogError("invalid cfg id: " + nCfgId);
            return;
        }
        _txtBtnCash.text = GetUfoCashPrice().ToString();

        // Only the first bonus entry is shown, so every UFO config needs at least one, and an item
        // id of 0 means a currency reward.
        int item_id = cfg.bonus[0].rewardId;
        int item_type = 0;

        // 描述赋值

        if (item_id == 0)
        {
            item_type = 0; // 0表示货币奖励
            _txtDesc.text = Configures.GetInfo(13904, cfg.bonus[0].num);
        }
        else
        {
            ItemCfg cfgItem = null;
            if (!Configures.item.TryGetValue(item_id, out cfgItem))
            {
                Debug.LogError("error : invalid item id");
            }
            else
            {
                item_type = cfgItem.type;
            }   
            // If the item lookup failed, item_type is still 0, so the switch falls to default and
            // cfgItem is never dereferenced; the avatar then uses index 0. Types 4 and 6 show para
            // + 1 (para 2 shows 3), and type 5 shows the formatted immediate income.
            switch (item_type)
            {
                case 4:
                    _txtDesc.text = Configures.GetInfo(13901, (cfgItem.para + 1));
                    break;
                case 5:
                    double dIncome = ItemSystem.GetInstance().GetImmediatelyGainByCfg(cfgItem);
                    _txtDesc.text = Configures.GetInfo(13903, GalsaRelMath.GetFormatMoney(dIncome));
                    break;
                case 6:
                    _txtDesc.text = Configures.GetInfo(13902, (cfgItem.para + 1));
                    break;
                default:
                    break;
            }
        }
        
        // 设置图片
        if (item_type < 0 || item_type >= m_aryRewardAvatars.Length)
        {
            Debug.LogError("error : invalid item type ");
        }
        else
        {
            // For example, an item of type 5 shows m_aryRewardAvatars[5], which needs at least six
            // sprites in the array; a type out of range only logs and keeps the old sprite.
            _imgAvatar.sprite = m_aryRewardAvatars[item_type];
            if (_imgAvatar.sprite == null)
            {
                Debug.LogError("error : sprite null");
            }
        }
        // Runs even after a failed lookup, resizing the image to whatever sprite it currently
        // holds.
        _imgAvatar.SetNativeSize();
    }
    public void OnClickButton_WatchAds(bool bNeedAds = true)
    {
        Controllers.ufo.ClickFinishedWithAds(bNeedAds);
    }

    public void OnClickButton_UseCash()
    {
        // Checked again on click so a short balance shows the message box and the guide arrow
        // instead of reaching the controller.
        if (AccountSystem.GetInstance().GetGreenCash() < GetUfoCashPrice())
        {
            NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(10033));
            _goGuideArrow.SetActive(true);
            return;
        }

        Controllers.ufo.ClickFinishedWithCash();
    }

    public void OnClickButton_Close()
    {
        // Cancels the pending reward through the controller, then logs a click and a close stats
        // event.
        Controllers.ufo.CancelUFOReward();

        UFOController.AddEvent(13004, StatsActionType.Click);
        Controllers.stats.Event(13101, StatsActionType.Close);
    }

    public Button GetButtonWatchAds()
    {
        return _btnWatchAds;
    }

    public int GetUfoCashPrice()
    {
        // The price is one system-wide config value, the same for every UFO config.
        return Configures.sys.ufoCashCost;
    }

    public void UpdateButtonStatus()
    {
        // Setting Button.enabled to false stops clicks but keeps the button drawn, so the grey
        // icon material and grey background sprite carry the visual state.
        if (AccountSystem.GetInstance().GetGreenCash() < GetUfoCashPrice())
        {
            _btnUseCash.enabled = false;
            _goGuideArrow.SetActive(true);
            _imgCashIcon.material = m_matGray;
            _imgUseCashButtonBg.sprite = ResourceManager.GetInstance().GetGrayButtonSpr();
        }
        else
        {
            _btnUseCash.enabled = true;
            _goGuideArrow.SetActive(false);
            _imgCashIcon.material = null;
            _imgUseCashButtonBg.sprite = ResourceManager.GetInstance().GetBlueButtonSpr();
        }

        // The ads button is re-enabled on every call, whatever the cash state.
        _btnWatchAds.enabled = true;
        _imgWatchAds.sprite = ResourceManager.GetInstance().GetPurpleButtonSpr();

        // 新手引导的情况
        UIFreshGuideMain uiFreshGuideMain = UIManager.GetInstance().GetUI(UIManager.eUIId.fresh_guide_main) as UIFreshGuideMain;
        // While the UFO guide step is running, the guide arrow is hidden even when cash is short,
        // overriding the branch above.
        if (uiFreshGuideMain != null && uiFreshGuideMain.IsDoing(Def.eGuideId.ufo))
        {
            _imgWatchAds.sprite = ResourceManager.GetInstance().GetPurpleButtonSpr();
            _goGuideArrow.SetActive(false);
        }
    }

    #endregion
}
