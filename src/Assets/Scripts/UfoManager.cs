/*
 * Singleton that sets up the UFO animation controller at start and routes UFO events. Come starts
 * the appear flight and logs a stat. Go either ends the flight at once or asks it to leave after
 * the current sweep. MainLoop runs the controller's check and then applies pending UFO rewards,
 * holding them while the UFO-gain effect is on screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class UfoManager : MonoBehaviour {
    public static UfoManager s_Instance = null;

    // temp
    UIEffectMain _uiEffectMain = null;

    void Awake()
    {
        s_Instance = this;
    }

    public static UfoManager GetInstance()
    {
        return s_Instance;
    }

    // Use this for initialization
    void Start () {
        // init UFO animation controller
        InitUfoAnimationController();
    }

    // init UFO animation controller
    void InitUfoAnimationController()
    {
        // pre load
        GameObject goLoad = Instantiate(Resources.Load("Prefabs/UfoPrefabs/UfoAnimationController") as GameObject);
        // Parented under AirlineManager at zero local offset and unit scale.
        goLoad.transform.SetParent(AirlineManager.GetInstance().transform);
        Vector3 vecPos = Vector3.zero;
        goLoad.transform.localPosition = vecPos;
        Vector3 vecScale = Vector3.zero;
        vecScale.x = 1.0f;
        vecScale.y = 1.0f;
        vecScale.z = 1.0f;
        goLoad.transform.localScale = vecScale;
    }

    // Update is called once per frame
    void Update () {
        
    }

    // control ufo show anim
    public void Come()
    {
        // 最简单的进入方式
        UfoAnimaitonController.GetInstance().Appear();

        // stat
        UFOController.AddEvent(13005, StatsActionType.Click);
    }

    public void Go(bool bImmediately)
    {
        if (bImmediately == true)
        {
            UfoAnimaitonController.GetInstance().EndAnimation();
            return;
        }

        // Only sets the leave flag; the UFO exits when its current sweep ends.
        UfoAnimaitonController.GetInstance().Leave();
    }

    // main loop
    public void MainLoop()
    {
        CheckLoop();
        UseRewardLoop();
    }

    // check
    void CheckLoop()
    {
        Controllers.ufo.Check();
    }

    public void UseRewardLoop()
    {
        // search
        if (_uiEffectMain == null)
        {
            // The lookup repeats on each call until the UI exists, then the result is cached.
            _uiEffectMain = UIManager.GetInstance().GetUI(UIManager.eUIId.ui_effect_main) as UIEffectMain;
        }

        // is using ufo gain at the moment?
        if (_uiEffectMain && _uiEffectMain.IsVisible() == true && _uiEffectMain.GetCurType() == Def.eUIEffectType.ufo_gain)
        {
            // Rewards wait while the effect UI is showing a UFO gain, and are retried on a later
            // call.
            return;
        }

        // 找到在用的ufo
        List<UFORewardInfo> lstUfoInfo = Models.GetInstance().GetUserInfo().GetUFO().GetRewards();
        // Walks from the last entry down, so removing the current entry doesn't shift the ones
        // still to be visited, as long as RemoveReward edits this same list.
        for (int i = lstUfoInfo.Count - 1; i >= 0; i--)
        {
            UFORewardInfo ufo = lstUfoInfo[i];
            // Reward types other than the four cases below are left in the list untouched.
            switch (ufo.type)
            {
                case UFOType.item:
                case UFOType.opprotunity:
                case UFOType.offline_time:
                    {
                        // The whole count is added, but UseItem runs once per reward.
                        ItemSystem.GetInstance().AddItem(ufo.id, ufo.count);
                        ItemSystem.GetInstance().UseItem(ufo.id);

                        // 清理
                        Models.GetInstance().GetUserInfo().GetUFO().RemoveReward(ufo);
                        break;
                    }
                // A count of 3 runs AddBox three times (j = 2, 1, 0); a count of zero or less adds
                // nothing but still removes the reward.
                case UFOType.FreeAutomobile:
                    {
                        // Car rewards apply only while their track is the current district; others
                        // stay in the list for a later pass.
                        if( ufo.trackId == MapManager.GetInstance().GetCurDistrict().GetId() )
                        {
                            // 消耗多少份
                            for(int j = ufo.count-1; j >=  0; j--)
                            {
                                // 创建赠送小汽车
                                MapManager.GetInstance().GetCurDistrict().AddBox( AddAutomobileSrcType.UFfo_Reward, ufo.param);
                            }
                            
                            // 清理
                            Models.GetInstance().GetUserInfo().GetUFO().RemoveReward(ufo);

                            // 立即检查抛光宝箱
                            BoxManager.GetInstance().ReallyDropBoxLoop();
                        }

                        break;
                    }
            }
        }
    }
}
