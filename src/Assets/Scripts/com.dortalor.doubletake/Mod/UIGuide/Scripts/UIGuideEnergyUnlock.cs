/*
 * Runs a step-by-step tutorial that guides the player through unlocking an energy lock, checked
 * again on every frame. Start loads the configured levels, dialog ids and ad counts into a
 * dictionary keyed by lock level. Each Update, MainLoop checks whether the guide applies, picks
 * one lock through CheckIfShowThisGuide, and either highlights the button that opens the main UI
 * or hands off by lock status to ProcessCanUnlock, ProcessUnlocking or ProcessCanComplete. Three
 * maps of per-level state stop repeats across frames: dialogs already shown, whether the list was
 * already scrolled to the lock, and ad clicks made through the guide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGuideEnergyUnlock : UIGuideBase
{
    /// <summary>
    /// Keyed by lock level and filled in LoadConfig. Only levels present here are ever guided, as
    /// IsLockLevelValid checks.
    /// </summary>
    Dictionary<int, sEnergyLockParam> m_dicEnergyLockGuideInfo = new Dictionary<int, sEnergyLockParam>();// energy lock guide info
    Dictionary<int, int> m_dicTrackId = new Dictionary<int, int>();

    /// <summary>
    /// The numeric values are indexes into sEnergyLockParam.lstInfos, which GetDialogInfoId reads
    /// by casting: enter_tangeche_main_ui is 0 and complete_unlock is 3.
    /// </summary>
    public enum eDialogId
    {
        enter_tangeche_main_ui=0,
        begin_unlock,
        watch_ads_to_reduce_time,
        complete_unlock,
    }
    /// <summary>
    /// lstInfos holds one dialog info id per eDialogId position. If nAdsTimes is zero or negative,
    /// IsSkipPlayAds returns true for that level.
    /// </summary>
    public struct sEnergyLockParam
    {
        public List<int> lstInfos;
        public int nAdsTimes;
    };
    /// <summary>
    /// These three arrays are parallel by index, so the other two must be at least as long as this
    /// one. The stats branches also read indexes 0 and 1 of this array.
    /// </summary>
    public int[] m_aryNeedGuideEnegryLevel;
    public int[] m_aryAdsTimes;
    public string[] m_aryDialogInfo;

    private UICPosButtonsContainer _uiCPos;
    private UITanGeCheMain _uiTanGeChe;
    private Vector2 vecPos = Vector2.zero;
    private Vector2 vecSize = Vector2.zero;
    /// <summary>
    /// Keys combine the level with the enum name, for example "5_begin_unlock". Only whether a key
    /// exists matters.
    /// </summary>
    private Dictionary<string, int> m_dicDialogShowed = new Dictionary<string, int>();
    /// <summary>
    /// Records, per status and level, that the list has already been scrolled to the lock. Once
    /// set, later frames skip the scroll and show the single-step dialog.
    /// </summary>
    private Dictionary<EnergyLockStatus, Dictionary<int, bool>> m_dicLocated = new Dictionary<EnergyLockStatus, Dictionary<int, bool>>();
    /// <summary>
    /// Counts ad-button clicks made through the guide per level. A nonzero count stops
    /// CheckIfShowThisGuide from picking that lock while it is unlocking.
    /// </summary>
    private Dictionary<int, int> m_dicAdsWatched = new Dictionary<int, int>();
    /// <summary>
    /// Scratch lists reused by the ShowDialog overloads. m_lstTmp is the list passed to
    /// BeginDialog.
    /// </summary>
    private List<int> m_lstTmp = new List<int>();
    private List<eDialogId> m_lstTmpDialogIds = new List<eDialogId>();

    /// <summary>
    /// Set only in ProcessCanComplete when a press starts inside the legal click area, so
    /// completing needs both a press and a release.
    /// </summary>
    bool m_bMouseDown = false;
    public override void Start()
    {
        base.Start();
        LoadConfig();
    }

    void LoadConfig()
    {
        // For each level, m_aryDialogInfo[i] is split on commas: "3,4,,7" gives [3,4,0,7], since a
        // blank or non-numeric entry becomes 0. A repeated level overwrites the earlier entry.
        for (int i = 0; i < m_aryNeedGuideEnegryLevel.Length; i++)
        {
            int nNeedGuideEnegryLevel = m_aryNeedGuideEnegryLevel[i];
            string[] arrInfo = m_aryDialogInfo[i].Split(',');
            sEnergyLockParam sParam;
            sParam.nAdsTimes = m_aryAdsTimes[i];
            sParam.lstInfos = new List<int>();
            for (int j = 0; j < arrInfo.Length; j++)
            {
                int nInfo = 0;
                if(!int.TryParse(arrInfo[j],out nInfo))
                {
                    nInfo = 0;
                }
                sParam.lstInfos.Add(nInfo);
            }
            m_dicEnergyLockGuideInfo[nNeedGuideEnegryLevel] = sParam;
        }
    }

    public override void Update()
    {
        base.Update();
        MainLoop();
        
        // This runs after MainLoop, so the release frame still sees m_bMouseDown as true before it
        // is cleared.
        if (Input.GetMouseButtonUp(0))
        {
            m_bMouseDown = false;
        }
    }
    public override void EndGuide()
    {
        base.EndGuide();
    }
    void MainLoop()
    {
        // Every check still runs after one fails, so the UI references keep getting cached and
        // lock_info is always looked up.
        bool bValid = true;

        if (DoNotShowThisGuide(m_lstExclusive))
        {
            bValid = false;
        }

        if(_uiTanGeChe == null)
        {
            _uiTanGeChe = UIManager.GetInstance().GetUI(UIManager.eUIId.tangeche_main) as UITanGeCheMain;
        }

        if (_uiCPos == null)
        {
            _uiCPos = UIManager.GetInstance().GetUI(UIManager.eUIId.cpos_container) as UICPosButtonsContainer;
        }

        if (_uiTanGeChe == null || _uiCPos == null )
        {
            bValid = false;
        }
        EnergyLockInfo lock_info = null;
        if (!CheckIfShowThisGuide(ref lock_info))
        {
            bValid = false;
        }

        if (!bValid)
        {
            // If the guide stops applying partway through, such as when the lock is no longer
            // eligible, its doing state is ended.
            if (IsDoing())
                EndDoing();
            return;
        }
        SetIsDoing();

        _uiFreshGuideMain.SetBgMaskEnable(m_bBlackMask);
        _uiFreshGuideMain.SetPopWindowExclusive(ref m_lstExclusive);

        // When the main UI is hidden, the guide points at the button that opens it. When it is
        // shown, the lock's status picks the step.
        if (_uiTanGeChe.IsVisible())
        {
           
            if (lock_info.GetStaus() == EnergyLockStatus.can_operate)
            {
                ProcessCanUnlock(lock_info);
            }
            else if (lock_info.GetStaus() == EnergyLockStatus.unlocking)
            {
                ProcessUnlocking(lock_info);
            }
            else if (lock_info.GetStaus() == EnergyLockStatus.can_complete)
            {
                ProcessCanComplete(lock_info);
            }
        }
        else
        {
            Button btn = _uiCPos.GetOpenTanGeCheButton();
            if (lock_info.GetStaus() == EnergyLockStatus.can_operate)
            {
                // The enter dialog is only offered for can_operate. Other statuses just get the
                // button highlighted.
                ShowDialog(lock_info, eDialogId.enter_tangeche_main_ui);
            }

            // While a dialog is open, the highlights are cleared so the dialog takes the clicks.
            if (!IsDialogVisible())
            {
                FocusOnObj(btn.gameObject);
            }
            else
            {
                _uiFreshGuideMain.ClearAll();
            }

            // Opening through the guide scrolls to the lock and marks it located, so
            // ProcessCanUnlock later shows begin_unlock on its own instead of the combined dialog.
            if (Input.GetMouseButtonUp(0) && _uiFreshGuideMain.CheckIfMouseInLegalUIClickArea())
            {
                _uiTanGeChe.OpenTanGeCheMain();
                _uiTanGeChe.SetScrollPosition(lock_info.GetLv() + 2);
                SetLocated(lock_info.GetStaus(), lock_info.GetLv(), true);
                if (lock_info.GetLv() == m_aryNeedGuideEnegryLevel[0])
                {
                    Controllers.stats.Event(10009, StatsActionType.Click);
                }
                else if (lock_info.GetLv() == m_aryNeedGuideEnegryLevel[1])
                {
                    Controllers.stats.Event(10017, StatsActionType.Click);
                }
            }
        }
    }
    public void ProcessCanUnlock(EnergyLockInfo lock_info)
    {
        // The message box's total time is set to 36000 and its Yes button is focused. A legal
        // click confirms it on the player's behalf.
        if (UIMsgBox.GetInstance().IsVisible())
        {
            UIMsgBox.GetInstance().SetTotalTime(36000);
            Button btn = UIMsgBox.GetInstance().GetButtonYes();
            FocusOnObj(btn.gameObject, true);

            if (Input.GetMouseButtonUp(0) && _uiFreshGuideMain.CheckIfMouseInLegalUIClickArea())
            {
                UIMsgBox.GetInstance().OnClickButton_Ok();
            }
        }
        else
        {
            ResearchCounter counter = _uiTanGeChe.GetEnergyLockCounter(lock_info);
            if (counter == null)
            {
                return;
            }
            bool bLocated = GetLocated(lock_info.GetStaus(), lock_info.GetLv());
            Button btn = counter.GetButtonBeginUnlocking();
            // On the first frame for this lock, manual scrolling is disabled and the list is moved
            // to the lock, with the same level plus 2 offset used when opening.
            if (!bLocated)
            {
                _uiTanGeChe._scrollRect.enabled = false;
                _uiTanGeChe.SetScrollPosition(lock_info.GetLv() + 2);
            }
            FocusOnObj( btn.gameObject, true);
            if (lock_info.GetStaus() == EnergyLockStatus.can_operate)
            {
                if (bLocated)
                {
                    ShowDialog(lock_info, eDialogId.begin_unlock);
                }
                else
                {
                    m_lstTmpDialogIds.Clear();
                    m_lstTmp.Clear();
                    m_lstTmpDialogIds.Add(eDialogId.enter_tangeche_main_ui);
                    m_lstTmpDialogIds.Add(eDialogId.begin_unlock);

                    for (int i = 0; i < m_lstTmpDialogIds.Count; i++)
                    {
                        int info_id = GetDialogInfoId(lock_info.GetLv(), m_lstTmpDialogIds[i]);
                        if (Def.IsInfoIdValid(info_id))
                        {
                            m_lstTmp.Add(info_id);
                        }
                    }

                    ShowDialog(lock_info);//ignore the onshow type param
                }
            }
            
            // Set after the first frame, so the next frame skips the scroll and takes the bLocated
            // path.
            SetLocated(lock_info.GetStaus(), lock_info.GetLv(), true);
            // Clicks are ignored while a dialog is open, so dismissing the dialog doesn't also
            // start the unlock.
            if (Input.GetMouseButtonUp(0) && !IsDialogVisible() && _uiFreshGuideMain.CheckIfMouseInLegalUIClickArea())
            {
                counter.OnClickButton_BeginUnlock();
                if (lock_info.GetLv() == m_aryNeedGuideEnegryLevel[0])
                {
                    Controllers.stats.Event(10010, StatsActionType.Click);
                }
                else if (lock_info.GetLv() == m_aryNeedGuideEnegryLevel[1])
                {
                    Controllers.stats.Event(10018, StatsActionType.Click);
                }
            }
        }
    }
    public void ProcessUnlocking(EnergyLockInfo lock_info)
    {
        ResearchCounter counter = _uiTanGeChe.GetEnergyLockCounter(lock_info);
        if (counter == null)
        {
            return;
        }
        Button btnWatchAds = counter.GetButtonWatchAds();
        Button btnUseCash = counter.GetButtonUseCash();
        // Watching an ad is the default. Cash is chosen only for the first configured level and
        // only when green cash covers the current price, for example 50 cash against a price of
        // 40.
        Button btnFocused = btnWatchAds;
        double crash = AccountSystem.GetInstance().GetGreenCash();
        int realtimeCash = counter.GetRealtimeCashPrice();
        if (crash >= realtimeCash && lock_info.GetLv() == m_aryNeedGuideEnegryLevel[0])
        {
            btnFocused = btnUseCash;
        }

        if (lock_info.GetStaus() == EnergyLockStatus.unlocking)
        {
            ShowDialog(lock_info, eDialogId.watch_ads_to_reduce_time);
        }

        if(!IsDialogVisible())
        {
            FocusOnObj(btnFocused.gameObject, true);
        }
        else
        {
            _uiFreshGuideMain.ClearAll();
        }

        if (Input.GetMouseButtonUp(0) && _uiFreshGuideMain.CheckIfMouseInLegalUIClickArea() && !IsDialogVisible())
        {
            if (btnFocused == btnWatchAds)
            {
                // The count is raised before the click handler runs. On the next frame
                // CheckIfShowThisGuide skips this unlocking lock, which ends the step.
                IncAdsWatched(lock_info.GetLv());
                counter.OnClickButton_WatchAdsToReduceTime(IsSkipPlayAds(lock_info));
                if (lock_info.GetLv() == m_aryNeedGuideEnegryLevel[0])
                {
                    // The third argument tells the two choices apart: 2 for ads and 1 for cash.
                    Controllers.stats.Event(10011, StatsActionType.Click, 2);
                }
                else if (lock_info.GetLv() == m_aryNeedGuideEnegryLevel[1])
                {
                    Controllers.stats.Event(10019, StatsActionType.Click, 2);
                }
            }
            else if (btnFocused == btnUseCash)
            {
                counter.OnClickButton_UseCashToDirectlyUnlock();
                if (lock_info.GetLv() == m_aryNeedGuideEnegryLevel[0])
                {
                    Controllers.stats.Event(10011, StatsActionType.Click, 1);
                }
                else if (lock_info.GetLv() == m_aryNeedGuideEnegryLevel[1])
                {
                    Controllers.stats.Event(10019, StatsActionType.Click, 1);
                }
            }
            else
            {
                Debug.LogError("error: neighter btnUseCash nor btnWatchAds");
            }

        }
    }
    public void ProcessCanComplete(EnergyLockInfo lock_info)
    {
        ResearchCounter counter = _uiTanGeChe.GetEnergyLockCounter(lock_info);
        if (counter == null)
        {
            return;
        }
        Button btn = counter.GetButtonFinallyCompleted();
        bool bLocated = GetLocated(lock_info.GetStaus(), lock_info.GetLv());
        // Same locate pattern as ProcessCanUnlock. The complete dialog only appears from the
        // second frame, after the scroll.
        if (!bLocated)
        {
            _uiTanGeChe._scrollRect.enabled = false;
            _uiTanGeChe.SetScrollPosition(lock_info.GetLv() + 2);
        }

        FocusOnObj(btn.gameObject, true);
        if (lock_info.GetStaus() == EnergyLockStatus.can_complete)
        {
            if (bLocated)
            {
                ShowDialog(lock_info, eDialogId.complete_unlock);
            }
        }
        
        SetLocated(lock_info.GetStaus(), lock_info.GetLv(), true);
        // The press must start inside the legal area and the release must happen there too. A
        // release left over from an earlier click, with no press, does nothing.
        if (_uiFreshGuideMain.CheckIfMouseInLegalUIClickArea() && Input.GetMouseButtonDown(0))
            m_bMouseDown = true;
        if (!IsDialogVisible() && _uiFreshGuideMain.CheckIfMouseInLegalUIClickArea() && m_bMouseDown && Input.GetMouseButtonUp(0))
        {
            // The doing state is ended before the completion click is forwarded.
            EndDoing();
            counter.OnClickButton_Complete();
            if (lock_info.GetLv() == m_aryNeedGuideEnegryLevel[0])
            {
                Controllers.stats.Event(10012, StatsActionType.Click);
            }
            else if (lock_info.GetLv() == m_aryNeedGuideEnegryLevel[1])
            {
                Controllers.stats.Event(10020, StatsActionType.Click);
            }
        }
    }
    public bool IsDialogVisible()
    {
        UIDialogMain ui = UIManager.GetInstance().GetUI(UIManager.eUIId.dialog_main) as UIDialogMain;
        // Unity's bool conversion on the object treats a destroyed UI as missing.
        if (ui && ui.IsVisible())
        {
            return true;
        }
        return false;
    }
    public bool IsLockLevelValid(int nLockLevel)
    {
        sEnergyLockParam sParam;
        return m_dicEnergyLockGuideInfo.TryGetValue( nLockLevel,out sParam);
    }
    public bool CheckIfGuideEnd()
    {
        return false;
    }
    /// <summary>
    /// Applies only when the district reports the first track and has no prestige. Locks are
    /// visited in the dictionary's enumeration order and the first configured level that matches
    /// wins.
    /// </summary>
    public bool CheckIfShowThisGuide(ref EnergyLockInfo lock_info)
    {
        District district = MapManager.GetInstance().GetCurDistrict();
        TrackInfo track_info = district.GetModelTrackInfo();
        if (!district.IsTheFirstTrackOfGame())
        {
            return false;
        }
        if (district.GetPrestigeTimes() > 0)
        {
            return false;
        }

        double fCoin = AccountSystem.GetInstance().GetCoin(MapManager.GetInstance().GetCurPlanet().GetId());
        lock_info = null;
        foreach (var it in track_info.GetEnergyLockInfos())
        {
            int nLockLevel = it.Key;
            if (IsLockLevelValid(nLockLevel))
            {
                ResearchUnlockInfoCfg cfg = ResearchManager.s_Instance.GetResearchConfig(it.Value.GetId(), it.Value.GetLv());
                double realtimeUnlockCoin = ResearchManager.GetInstance().GetrealTimeUnlockCoin(cfg);
                // Since && binds tighter than ||, these are three alternatives. can_operate needs
                // enough coin for the current unlock cost. unlocking needs no ad watched in either
                // ResearchManager or this guide. can_complete always qualifies.
                if (it.Value.GetStaus() == EnergyLockStatus.can_operate && fCoin >= realtimeUnlockCoin
                    || it.Value.GetStaus() == EnergyLockStatus.unlocking && !ResearchManager.GetInstance().GetAdsWatched(it.Value) && GetAdsWatched( it.Key)==0
                    || it.Value.GetStaus() == EnergyLockStatus.can_complete)
                {
                    lock_info = it.Value;
                    break;
                }
            }
        }
        if (lock_info == null)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns 0 and logs an error for an unknown level or a short list. For example, "3,4" has no
    /// index 2, so watch_ads_to_reduce_time gives 0.
    /// </summary>
    public int GetDialogInfoId(int nLockLevel, eDialogId eId)
    {
        sEnergyLockParam sParam;
        if (!m_dicEnergyLockGuideInfo.TryGetValue(nLockLevel, out sParam))
        {
            Debug.LogError("error!");
            return 0;
        }
        int nIndex = (int)eId;
        if (nIndex < 0 || nIndex >= sParam.lstInfos.Count)
        {
            Debug.LogError("error!");
            return 0;
        }
        return sParam.lstInfos[nIndex];
    }
    public void SetDialogShowed(int nLockLevel, eDialogId eId)
    {
        string strKey = nLockLevel + "_" + eId;
        m_dicDialogShowed[strKey] = 1;
    }
    public bool IsDialogShowed(int nLockLevel, eDialogId eId)
    {
        string strKey = nLockLevel + "_" + eId;
        int nTmp = 0;
        if (!m_dicDialogShowed.TryGetValue(strKey, out nTmp))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Checks the collected ids in order and stops at the first one already shown. If enter was
    /// already shown, it returns before marking begin, so nothing appears and the next frame (now
    /// located) shows begin alone. Otherwise it marks all of them and shows m_lstTmp.
    /// </summary>
    public void ShowDialog(EnergyLockInfo lock_info)// 忽略当前onshow，先显示所有识别到的
    {
        int nLockLevel = lock_info.GetLv();
        for (int i=0;i< m_lstTmpDialogIds.Count;i++)
        {
            if(IsDialogShowed(nLockLevel, m_lstTmpDialogIds[i]))
            {
                return;
            }

            SetDialogShowed(nLockLevel, m_lstTmpDialogIds[i]);
        }
        
        UIDialogMain ui = UIManager.GetInstance().GetUI(UIManager.eUIId.dialog_main) as UIDialogMain;
        ui.BeginDialog(m_lstTmp);
    }
    /// <summary>
    /// Called every frame. The shown flag limits each dialog to one display per level, and it is
    /// only set for ids that pass Def.IsInfoIdValid.
    /// </summary>
    public void ShowDialog(EnergyLockInfo lock_info,eDialogId dialog_id)
    {
        int nLockLevel = lock_info.GetLv();
        int nInfo=GetDialogInfoId(nLockLevel,dialog_id);
        m_lstTmp.Clear();
        m_lstTmp.Add(nInfo);
        if (Def.IsInfoIdValid(nInfo) && !IsDialogShowed(nLockLevel, dialog_id))
        {
            UIDialogMain ui = UIManager.GetInstance().GetUI(UIManager.eUIId.dialog_main) as UIDialogMain;
            ui.BeginDialog(m_lstTmp);
            SetDialogShowed(nLockLevel, dialog_id);
        }
    }
    /// <summary>
    /// A level with no config never skips the ad.
    /// </summary>
    public  bool IsSkipPlayAds(EnergyLockInfo lock_info)
    {
        sEnergyLockParam sParam;
        if (!m_dicEnergyLockGuideInfo.TryGetValue(lock_info.GetLv(), out sParam))
        {
            return false;
        }
        return sParam.nAdsTimes <= 0;
    }
    /// <summary>
    /// The inner per-status map is created the first time a status is used.
    /// </summary>
    public void SetLocated(EnergyLockStatus eStatus, int nEnergyLockLevel, bool bLocated)
    {
        Dictionary<int, bool> dicTmp = null;
        if (!m_dicLocated.TryGetValue(eStatus, out dicTmp))
        {
            dicTmp = new Dictionary<int, bool>();
            m_dicLocated[eStatus] = dicTmp;
        }
        dicTmp[nEnergyLockLevel] = bLocated;
    }
    /// <summary>
    /// Returns false when either the status or the level has never been recorded.
    /// </summary>
    public bool GetLocated(EnergyLockStatus eStatus, int nEnergyLockLevel)
    {
        bool bValid = false;
        Dictionary<int, bool> dicTmp = null;
        if (!m_dicLocated.TryGetValue(eStatus, out dicTmp))
        {
            return false ;
        }
        if (!dicTmp.TryGetValue(nEnergyLockLevel, out bValid) )
        {
            return false;
        }
        return bValid;
    }
    public int GetAdsWatched(int nEnergyLockLevel)
    {
        int nTimes = 0;
        if (!m_dicAdsWatched.TryGetValue(nEnergyLockLevel, out nTimes))
        {
            return 0;
        }
        return nTimes;
    }
    /// <summary>
    /// The count starts at 0 for an unseen level, so the first call stores 1.
    /// </summary>
    public void IncAdsWatched(int nEnergyLockLevel)
    {
        int nTimes = 0;
        if (!m_dicAdsWatched.TryGetValue(nEnergyLockLevel, out nTimes))
        {
            nTimes = 0;
        }
        nTimes++;
        m_dicAdsWatched[nEnergyLockLevel]= nTimes;
    }
}
