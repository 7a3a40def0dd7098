/*
 * Manages the buttons at the bottom of the screen, mainly by deciding which prompt bubble to show
 * over them. FlagLoop runs on each track entry and checks four things: discount, free automobile,
 * operable research part and completable research part. It records each result in m_aryPopoStatus,
 * then shows the bubble, energy frame animation and discount badge for the highest-priority active
 * slot. It also stores a level in m_nSpecialLocateLevel, which others read through
 * GetSpecialLocateLevel. The button handlers log stats and forward to the admin, TanGeChe and
 * recommend-button objects.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
/*桌面下方 三个按钮：推荐购买建筑 &  开启管理员界面按钮 + 开启研究界面 */
public class UICPosButtonsContainer : UIBase
{
   
    public GameObject[] m_aryFrameAniEnergy;
    public Button _btnOpenTanGeChe;
    public UIAdminButton _adminButton;
    public UIRecommendButton _RecommendButton;
    public Text _txtBuyName;
    public Text _txtAdminName;
    public GameObject _goFree;
    public Text _txtFlagContent;
    public UIPopo _popo;

    public Text _txtDiscountFlagOnRecommendBtn;
    public GameObject _containerDiscountFlagOnRecommendBtn;

    /// <summary>
    /// Slots: 0 is a part that can be operated, 1 a part that can be completed, 2 a free automobile
    /// and 3 a discount. -1 marks a slot inactive; otherwise it holds the part index or 1. FlagLoop
    /// needs at least four entries, and values persist between calls.
    /// </summary>
    public int[] m_aryPopoStatus;//已经有点

    public Sprite m_sprEnergyCanOperate;
    public Sprite m_sprEnergyCanComplete;

    /// <summary>
    /// Level that FlagLoop asks the UI to locate; -1 means none. Research parts map to part index +
    /// 2.
    /// </summary>
    private int m_nSpecialLocateLevel = -1;

    TanGeChe.sTanGeCheAutomobileInfo info;

    void Awake()
    {
        
    }

    void Start()
    {
        // Registers with UIManager and subscribes to track entry, so the prompt is recomputed each
        // time a track is entered.
        UIManager.GetInstance().SetUI(UIManager.eUIId.cpos_container, this);
        _txtBuyName.text = Configures.GetInfo(10038);
        _txtFlagContent.text = Configures.GetInfo(10096);
        _txtAdminName.text=Configures.GetInfo(10042);

        MapManager.GetInstance().eventOnEnterTrack+=Handle_EventOnEnterTrack;
    }

    private void Handle_EventOnEnterTrack(int nTrackId)
    {
        MainLoop();
    }

    void Update()
    {

    }

    //外面驱动
    public void MainLoop()
    {
        FlagLoop();
    }

    public void FlagLoop()
    {
        m_nSpecialLocateLevel = -1;
        string szFlagInfo = Configures.GetInfo(10096);//品鉴一下
        District district = MapManager.GetInstance().GetCurDistrict();
        if(null == district)
        {
            return;
        }

        //折扣优先级
        _containerDiscountFlagOnRecommendBtn.SetActive(false);
        // The discount badge on the recommend button is hidden first. It is shown again only when
        // the district has a discount and the discount info string is non-empty.
        if (district.HasDiscount()) 
        {
            m_aryPopoStatus[3] = 1;

            m_nSpecialLocateLevel = -1;
            szFlagInfo = Configures.GetInfo(10112);
            string szDiscount = TanGeChe.GetInstance().GetDiscountInfo();
            if(szDiscount != string.Empty)
            {
                _containerDiscountFlagOnRecommendBtn.SetActive(true);
                _txtDiscountFlagOnRecommendBtn.text = szDiscount;
            }
        } 
        else 
        {
            m_aryPopoStatus[3] = -1;
        }

        //新免费自动建筑优先级
        if (TanGeChe.GetInstance().IfHasFreeAuto())
        {
            m_nSpecialLocateLevel = TanGeChe.GetInstance().GetFreeAutoLevel();
            // The status persists between calls, so this stats event fires only when the free
            // automobile first appears, not on every refresh.
            if( m_aryPopoStatus[2] != 1)
            {
                Controllers.stats.Event(
                    21004,
                    StatsActionType.Click,
                    TanGeChe.GetInstance().GenerateStatsInfo(m_nSpecialLocateLevel)
                    );
            }
            m_aryPopoStatus[2] = 1;
            szFlagInfo = Configures.GetInfo(10096);//品鉴一下
        } 
        else 
        {
            m_aryPopoStatus[2] = -1;
        }

        //部件可操作
        int nPartCanOperate = -1;
        // The checks run in the order discount, free auto, operate, complete. Each satisfied check
        // overwrites szFlagInfo and the locate level, so the bubble text comes from the last
        // satisfied check.
        if(ResearchManager.GetInstance().CheckIfHasCanOperate(ref nPartCanOperate, true))
        {
            m_aryPopoStatus[0] = nPartCanOperate;//还是记录到
            szFlagInfo = Configures.GetInfo(10092);//升级，快去升级吧
            m_nSpecialLocateLevel = nPartCanOperate + 2;
        } 
        else 
        {
            m_aryPopoStatus[0] = -1;
        }

        //部件可完成
        int nPartCanComplete = -1;
        if(ResearchManager.GetInstance().CheckIfHasCanComplete(ref nPartCanComplete))
        {
            m_nSpecialLocateLevel = nPartCanComplete + 2;
            m_aryPopoStatus[1] = nPartCanComplete;
            szFlagInfo = Configures.GetInfo(10109);//部件已完成
        } 
        else 
        {
            m_aryPopoStatus[1] = -1;
        }

        //优先级高的冲下覆盖就行了。
        int nPop = -1;
        //第一次出现的地方
        for (int i = 0; i < 4; ++i)
        {
            // nPop is the lowest active slot, so display priority is operate, complete, free auto,
            // discount. Example: with only a discount and a free auto active, nPop is 2.
            if (m_aryPopoStatus[i] != -1)
            {
                nPop = i;
                break;
            }
        }

        // All energy frame animations are switched off first. At most one is turned back on below:
        // index 0 for operate and index 2 for complete, so the array needs at least three entries
        // in the complete case.
        for(int i =0 ; i < m_aryFrameAniEnergy.Length;++i)
        {
            if(m_aryFrameAniEnergy[i])
            {
                m_aryFrameAniEnergy[i].SetActive(false);
            }
        }

        if (nPop >= 0)
        {
            _popo.SetTextContentVisible(false);
            _popo.SetImageContentVisible(false);
            _popo.SetContent(szFlagInfo);
            _popo.SetVisible(true);
            // For research prompts the text content stays hidden. The locate level is recomputed
            // from the winning slot's part index, because a later check may have overwritten it.
            if (nPop == 1 || nPop == 0)
            {
                if(nPop==1)//can complete
                {
                    m_nSpecialLocateLevel = nPartCanComplete + 2;
                }
                if(nPop == 0)//can operate
                {
                    m_nSpecialLocateLevel =nPartCanOperate + 2;
                }
                if (nPop == 0) 
                {
                    if(m_aryFrameAniEnergy[0])
                    {
                        m_aryFrameAniEnergy[0].SetActive(true);
                    }
                    else
                    {
                        Debug.LogError("frame_ani error");
                    }
                }
                else if(nPop == 1)
                {
                    if(m_aryFrameAniEnergy[2])
                    {
                        m_aryFrameAniEnergy[2].SetActive(true);
                    }
                    else
                    {
                        Debug.LogError("frame_ani error");
                    }
                }
            }
            else
            {
                // Free auto and discount prompts show the text content.
                _popo.SetTextContentVisible(true);
                //以下包含了nPop = 3(打折)，nPop = 2（包含免费的自动运输车），不包含 nPop=0/1，因为那个时候上方if语句已经满足了
                //nPop = 3的时候再次获取了折扣信息
                if (nPop == 3) 
                {
                    string szDiscount = TanGeChe.GetInstance().GetDiscountInfo();
                    if(szDiscount != string.Empty)
                    {
                        _containerDiscountFlagOnRecommendBtn.SetActive(true);
                        _txtDiscountFlagOnRecommendBtn.text = szDiscount;
                    }
                }

                if (nPop == 2)
                {
                    m_nSpecialLocateLevel = TanGeChe.GetInstance().GetFreeAutoLevel();
                } 
            }
        }
        else
        {
            // With no active slot, the bubble and the discount badge are both hidden.
            _popo.SetVisible(false);
            _containerDiscountFlagOnRecommendBtn.SetActive(false);
        }
    }

    //返回特殊定位建筑的等级。可能为-1.
    public int GetSpecialLocateLevel()
    {
        return m_nSpecialLocateLevel;
    }

    public UIRecommendButton GetRecommendButton()
    {
        return _RecommendButton;
    }

    public void OnClickButton_OpenAdminMain()
    {
        (UIManager.s_Instance.GetUI(UIManager.eUIId.admin_main) as UIAdminMain).OpenAdminMainPanel();
    }

    public UIAdminButton GetAdminButton()
    {
        return _adminButton;
    }

    public void OnClickButton_AdminCastSkill()
    {
        AdministratorManager.s_Instance.OnClickButton_CastSkill();
    }

    public void OnClickButton_OpenTanGeCheMain()
    {
        Controllers.stats.Event(22004, StatsActionType.Click);
        (UIManager.s_Instance.GetUI(UIManager.eUIId.tangeche_main) as UITanGeCheMain).OpenTanGeCheMain(-1);
    }

    public void OnClickButton_RecommendBuy()
    {
        Controllers.stats.Event(
            22001,
            StatsActionType.Click,
            TanGeChe.GetInstance().GenerateStatsInfo(info.nLevel)
            );
        DoRecommendBuy();
    }

    public void DoRecommendBuy()
    {
        // Fetches the recommended automobile from the button and buys it. It then runs the
        // button's MainLoop to refresh it after the purchase.
        _RecommendButton.GetInfo(ref info);
        
        TanGeChe.s_Instance.DoBuy(ref info, true, false);
        
        _RecommendButton.MainLoop();
    }

    public Button GetOpenTanGeCheButton()
    {
        return _btnOpenTanGeChe;
    }
}
