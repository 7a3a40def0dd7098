/*
 * Plays a full-screen celebration when a track levels up. A subscribed level-up event calls Begin,
 * which puts the old and new vehicle textures on the Spine skeletons, plays their animation and
 * sounds, lays out the reward counters and fills the speed and profit bars from the new level's
 * config. An outside caller must drive MainLoop, which measures time since Begin and moves
 * m_nStatus from 1 (animating) to 2 (tap allowed), then calls End after the total time. Update
 * ends the panel early on a held mouse button once status is 2. End hides the panel, turns box
 * drops back on after Begin turned them off, and hands control to the unlock panel's animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using System;

public class UIUnlockNewLevel : UIBase
{
    /// <summary>
    /// These values index m_aryNewLevelGainCouters directly, so the inspector array order must be
    /// airline, lot, cash. The value count sizes the position array.
    /// </summary>
    public enum eNewLevelGainSpriteId
    {
        airline,
        lot,
        cash,
        count,
    }

    /// <summary>
    /// Indexed by eNewLevelGainSpriteId and read at indices 0 to 2, so it needs at least three
    /// entries.
    /// </summary>
    public UINewLevelGain[] m_aryNewLevelGainCouters;
    /// <summary>
    /// Holds only the visible counters, in array order, and is rebuilt on each UpdateNewLevelGain.
    /// A counter's index here picks its slot in m_fCounterPos.
    /// </summary>
    List<UINewLevelGain> m_lstNewLevelGainCouters = new List<UINewLevelGain>();
    float[] m_fCounterPos = new float[(int)eNewLevelGainSpriteId.count];
    public float m_fNewLevelGainGap = 200.0f;
    public SkeletonGraphic _skeOld;
    public SkeletonGraphic _skeNew;
    public SkeletonGraphic _skeEffect1;
    public SkeletonGraphic _skeEffect2;
    public GameObject _objGroupTop;
    public GameObject _objGroupBottom;
    public Text _txtTapToExit;
    public Text _txtTitle;
    public Text _txtGetNew;
    public Text _txtSpeedTitle;
    public Text _txtGainTitle;
    public UIProgressBar _pbSpeedShow;
    public UIProgressBar _pbProfitShow;

    public float m_fCanNotExitSessionTime = 3.0f;       //can not exit in the first 3 sec
    /// <summary>
    /// Seconds after Begin at which MainLoop calls End. With the defaults, tapping can exit the
    /// panel from 3 to 5 seconds.
    /// </summary>
    public float m_fTotalTime = 5.0f;
    DateTime m_dtStartTime;
    int m_nStatus = 0;              //0:close, 1:animation, 2:can exit

    // Use this for initialization
    void Start()
    {
        // Stays subscribed for the object's lifetime, so any track level-up opens this panel.
        MapManager.GetInstance().eventOnTrackLevelUp += Handle_EventOnTrackLevelUp;
        MatchScreen();

        _txtTitle.text = Configures.GetInfo(10084);
        _txtTapToExit.text = Configures.GetInfo(11021);         //"Tap to exit";
        _txtGetNew.text = Configures.GetInfo(10113);            //Get new.
        _txtSpeedTitle.text = Configures.GetInfo(10093);        //Speed
        _txtGainTitle.text = Configures.GetInfo(10026);            //Gain
    }

    void Handle_EventOnTrackLevelUp(int nTrackId, int nOldLevel)
    {
        // Each event is treated as a one-level step, so old level 4 shows a move to level 5.
        Begin(nTrackId, nOldLevel, nOldLevel + 1);
    }

    public void MatchScreen()
    {
        MatchScreenTop(_objGroupTop, 0.0f);
        MatchScreenBottom(_objGroupBottom, 0.0f);
    }

    void Update()
    {
        //exit type1 : increase this session
        if (Input.GetMouseButton(0) && m_nStatus == 2)
        {
            // End sets m_nStatus to 0, so a button held over several frames ends the panel only
            // once.
            End();
        }
    }

    public void MainLoop()
    {
        // Status 0 means closed, so no timing runs until Begin.
        if (m_nStatus == 0)
        {
            return;
        }

        // Both ends of the interval come from Main.GetSystemTime, matching the start time stored
        // in Begin.
        double dSeconds = (Main.GetSystemTime() - m_dtStartTime).TotalSeconds;

        //exit type2 : after several seconds
        if (dSeconds >= m_fCanNotExitSessionTime)
        {
            // After the lock time, each call sets status 2 again and shows the hint. Update then
            // lets a held mouse button end the panel.
            m_nStatus = 2;
            _txtTapToExit.gameObject.SetActive(true);
        }
        // This check is separate from the one above, so both can fire in one call if MainLoop runs
        // rarely. End then resets status to 0.
        if (dSeconds >= m_fTotalTime)
        {
            End();
        }
    }

    public void Begin(int nTrackId, int nOldLevel, int nNewLevel)
    {
        SetVisible(true, false);

        // The start time and status 1 mark the animation phase. The tap hint stays hidden until
        // MainLoop reaches m_fCanNotExitSessionTime.
        m_dtStartTime = Main.GetSystemTime();
        m_nStatus = 1;

        // Vehicle ids come from track plus level. Each sprite's texture is written into the first
        // material of that skeleton's atlas, so one Spine rig can show whichever vehicles are
        // involved.
        int nOldId = DataManager.GetInstance().GetAutoId(nTrackId, nOldLevel);
        int nNewId = DataManager.GetInstance().GetAutoId(nTrackId, nNewLevel);
        _skeOld.skeletonDataAsset.atlasAssets[0].materials[0].SetTexture("_MainTex", ResourceManager.s_Instance.GetAutomobileSprite(nTrackId, nOldId, 0).texture);
        _skeNew.skeletonDataAsset.atlasAssets[0].materials[0].SetTexture("_MainTex", ResourceManager.s_Instance.GetAutomobileSprite(nTrackId, nNewId, 0).texture);
        // All four skeletons restart animation "xhc" on track 0 without looping.
        _skeOld.AnimationState.SetAnimation(0, "xhc", false);
        _skeNew.AnimationState.SetAnimation(0, "xhc", false);
        _skeEffect1.AnimationState.SetAnimation(0, "xhc", false);
        _skeEffect2.AnimationState.SetAnimation(0, "xhc", false);
        _txtTapToExit.gameObject.SetActive(false);
        AudioManager.s_Instance.PlaySE(AudioManager.eSE.e_congratulations);
        AudioManager.s_Instance.PlaySE_New(AudioManager.eSe_New.Great_Merge);

        UpdateNewLevelGain(nNewLevel);
        UpdateBarInfo(nNewLevel);

        // Drops stay off until End turns them back on.
        BoxManager.GetInstance().SetDropEnabled(false);
    }

    void UpdateBarInfo(int nNewLevel)
    {
        // Looks up the vehicle with the current district's id, not the track id that Begin
        // received.
        int nNewId = DataManager.GetInstance().GetAutoId(MapManager.GetInstance().GetCurDistrict().GetId(), nNewLevel);
        AutomobileCfg cfgNew = Configures.automobile[nNewId];
      

        // speedShow and profitShow are read as percentages: speedShow 75 gives a 0.75 fill.
        float fSpeedPercent = cfgNew.speedShow / 100.0f;
        float fProfitPercent = cfgNew.profitShow / 100.0f;

        _pbSpeedShow.SetPercent(fSpeedPercent);
        _pbProfitShow.SetPercent(fProfitPercent);

    }

    void UpdateNewLevelGain(int nNewLevel)
    {
        bool bHasNewLot = ParkingLotManager.GetInstance().CheckIfHasNewLot();
        m_aryNewLevelGainCouters[(int)eNewLevelGainSpriteId.lot].SetVisible(bHasNewLot);

        bool bHasNewAirline = StartBelt.GetInstance().CheckIfHasNewAirline();
        m_aryNewLevelGainCouters[(int)eNewLevelGainSpriteId.airline].SetVisible(bHasNewAirline);

        int nCashbonus = DataManager.GetInstance().GetNewLevelCashBonus(MapManager.GetInstance().GetCurDistrict().GetId(), nNewLevel);
        // A bonus of zero or less hides the cash counter, though SetNum still receives the value.
        bool bHasCashBonus = nCashbonus > 0;
        m_aryNewLevelGainCouters[(int)eNewLevelGainSpriteId.cash].SetVisible(bHasCashBonus);
        m_aryNewLevelGainCouters[(int)eNewLevelGainSpriteId.cash].SetNum(nCashbonus);

        m_lstNewLevelGainCouters.Clear();
        // Collects the visible counters in array order: airline, lot, cash.
        for (int i = 0; i < 3; i++)
        {
            if (m_aryNewLevelGainCouters[i].IsVisible())
            {
                m_lstNewLevelGainCouters.Add(m_aryNewLevelGainCouters[i]);
            }
        }
        //calc pos
        if (m_lstNewLevelGainCouters.Count == 1)
        {
            // Positions centre the visible counters on x = 0. One sits at 0, two at ±gap/2 (±100
            // with gap 200), three at -gap, 0 and +gap.
            m_fCounterPos[0] = 0.0f;
        }
        else if (m_lstNewLevelGainCouters.Count == 2)
        {
            m_fCounterPos[0] = -m_fNewLevelGainGap * 0.5f;
            m_fCounterPos[1] = m_fNewLevelGainGap * 0.5f;
        }
        else if (m_lstNewLevelGainCouters.Count == 3)
        {
            m_fCounterPos[0] = -m_fNewLevelGainGap;
            m_fCounterPos[1] = 0.0f;
            m_fCounterPos[2] = m_fNewLevelGainGap;
        }

        //set pos
        for (int i = 0; i < m_lstNewLevelGainCouters.Count; i++)
        {
            // Only x changes; y and z keep their scene values. With no visible counters the loop
            // does nothing.
            Transform trans = m_lstNewLevelGainCouters[i].transform;
            Vector3 localPos = trans.localPosition;
            localPos.x = m_fCounterPos[i];
            trans.localPosition = localPos;
        }
    }

    public void End()
    {
        // Status goes to 0 first, so MainLoop and Update stop acting as soon as End starts.
        m_nStatus = 0;

        SetVisible(false, true);
        // Asks the parking lot manager to show its new-lot animation as the panel closes.
        ParkingLotManager.GetInstance().ShowNewLotAnimation();

        BoxManager.GetInstance().SetDropEnabled(true);
        // The cast expects the unlock_main UI to be a UIUnlockMain. Its ShowUnlockAnimation
        // returns at once when nothing is queued.
        UIUnlockMain uiUnlockMain = UIManager.GetInstance().GetUI(UIManager.eUIId.unlock_main) as UIUnlockMain;
        uiUnlockMain.ShowUnlockAnimation();
    }



}
