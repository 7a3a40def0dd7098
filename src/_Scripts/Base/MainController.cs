/*
 * Drives the game's per-frame work from one scene object. At start it loads the science tree, the
 * scene resources and the map, and the map load ends by calling ResumeApplication. Each frame it
 * measures FPS and, once a second while online, ticks the other managers' MainLoop in a fixed
 * order. Application pause and resume go through PauseApplication and ResumeApplication. The first
 * saves and stamps when focus was lost. The second turns the time away into offline gain and
 * decides whether to offer the accelerate-gain ad.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;


public class MainController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so GetInstance returns null to any caller that runs before this object has
    /// awoken.
    /// </summary>
    public static MainController s_Instance;
    public static int IDLE_TIME = 60;      //60秒定时器循环

    public float updateInterval = 0.5f;     //用来更新FPS 
    private double lastInterval;                //时间戳，上一次的时间
    private int frames;                     //当前累计帧数
    private float fps;                      //计算的fps值

    /// <summary>
    /// Starts far above 1, so the first online frame runs the one-second loop at once instead of
    /// waiting a full second.
    /// </summary>
    private float m_fOneSecLoopTimeElapse = 100;            //相应循环函数

    private int m_nInitStatus = 0;

    private float m_fSmartCoinPromote = 1;

    /// <summary>
    /// Starts true, so One_Sec_Loop does nothing until ResumeApplication has run once.
    /// </summary>
    private bool m_bOffline = true;

    private DateTime m_dtLostFocusTime;
    /// <summary>
    /// Scratch set of popup ids to keep open; ResumeApplication clears and refills it each time it
    /// is used.
    /// </summary>
    private Dictionary<UIManager.eUIId, int> dicTemp = new Dictionary<UIManager.eUIId, int>();

    private void Awake()
    {
        s_Instance = this;
    }
    public static MainController GetInstance()
    {
        return s_Instance;
    }

    void Start()
    {
        //加载科技树
        ScienceTree.GetInstance().InitScienceTree();

        //加载加速贴资源
        JTDHSceneManager.GetInstance().LoadResources();

        //初始化星球和赛道，加载否存档数据
        MapManager.GetInstance().InitPlanetsAndTracks();
    }

    // Update is called once per frame
    void Update()
    {
        One_Sec_Loop();
        CalculateFPS();
    }

    public float GetFps()
    {
        return this.fps;
    }

    private void CalculateFPS()
    {
        //帧数更新
        frames++;
        float timeNow = Time.realtimeSinceStartup;

        // Averages over at least updateInterval seconds of real time: 30 frames counted over 0.5 s
        // gives fps = 60. Real time since startup is used, so Time.timeScale does not change the
        // reading.
        if (timeNow > lastInterval + updateInterval)
        {
            fps = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
        }
    }
    private void One_Sec_Loop()
    {
        if (m_bOffline)
        {
            return;
        }
        m_fOneSecLoopTimeElapse += Time.deltaTime;
        if (m_fOneSecLoopTimeElapse < 1)
        {
            return;
        }
        // Reset to zero rather than reduced by 1, so leftover time is dropped and ticks are at
        // least one second apart.
        m_fOneSecLoopTimeElapse = 0;

        // Each manager is skipped when GetInstance yields nothing, and the rest of the tick still
        // runs.
        if (ItemSystem.GetInstance())
        {
            ItemSystem.GetInstance().MainLoop();
        }

        if (TanGeChe.GetInstance())
        {
            TanGeChe.GetInstance().MainLoop();
        }

        if (MapManager.GetInstance())
        {
            MapManager.GetInstance().MainLoop();
        }
            
        if (AdsManager.GetInstance())
        {
            AdsManager.GetInstance().MainLoop();
        }

        if (AdministratorManager.GetInstance())
        {
            AdministratorManager.GetInstance().MainLoop();
        }

        if (UfoManager.GetInstance())
        {
            UfoManager.GetInstance().MainLoop();
        }

        if(ResearchManager.GetInstance())
        {
            ResearchManager.GetInstance().MainLoop();
        }

        if (BoxManager.GetInstance())
        {
            BoxManager.GetInstance().MainLoop();
        }
    }

    public float GetSmartCoinPromote()
    {
        return m_fSmartCoinPromote;
    }

    public void SelectTimeStamps(ref List<Def.sTimeStamp> lstTimeStamps, District track)
    {
        ItemSystem.GetInstance().SelectTimeStamps(ref lstTimeStamps);
        AdsManager.GetInstance().SelectTimeStamps(ref lstTimeStamps, track);
    }

    public void InsertSortTimeStampToList(ref List<Def.sTimeStamp> lst, Def.sTimeStamp time_stamp)
    {
        // Inserts before the first entry with a strictly later dt, keeping the list ascending and
        // placing ties after existing equals. Inserting 3 into [1,3,3,5] lands at index 3, just
        // before 5. If no entry is later, the item is appended.
        for (int i = 0; i < lst.Count; i++)
        {
            if (time_stamp.dt < lst[i].dt)
            {
                lst.Insert(i, time_stamp);
                return;
            }
        }
        lst.Add(time_stamp);
    }

    //我自己补充的进程消息回调
    private void OnApplicationPause(bool pause)
    {
        // Until the map has entered a district there is nothing to save or resume, so pause events
        // are ignored.
        if (MapManager.s_Instance.GetCurDistrict() == null)
        {
            return;
        }

        Controllers.ads.OnApplicationPause(pause);

        if (pause)
        {
            PauseApplication();
        }
        else
        {
            ResumeApplication();
        }
    }

    private void OnApplicationFocus(bool focus)
    {
    }

    public void ResumeApplication()
    {
        bool bShortOffline = false;

        long curTimeStamp = SystemTime.GetInstance().GetTimestamp();
        long preTimeStamp = MTUtils.DateTime2Timestamp(m_dtLostFocusTime);
        // A return sooner than offlineBonus_offlineTime seconds after PauseApplication counts as a
        // short absence.
        if ((curTimeStamp - preTimeStamp) < Configures.sys.offlineBonus_offlineTime)
        {
            bShortOffline = true;
        }

        //时间判，在线离线
        double offline_t = (Main.GetSystemTime() - MapManager.GetInstance().GetCurDistrict().GetLastTime()).TotalSeconds;

        //算启动时间与挂机的时间，是否出加速广告
        MapManager.GetInstance().CalculateHardOfflineGain();

        bool bPopUpAdsToAccelerateGain = true;
        // The single | evaluates both operands; either no gain to collect or a short absence
        // suppresses the ad.
        if ((MapManager.s_Instance.GetCurDistrict().GetCurGainToCollect() <= 0)  | bShortOffline)
        {
            //离线收益为0或短暂离线时，不弹加速广告
            bPopUpAdsToAccelerateGain = false;
        }

        if (bPopUpAdsToAccelerateGain)
        {
            // Only when the ad will be offered are popups closed, and the fresh-guide and exit
            // windows are kept open.
            dicTemp.Clear();
            dicTemp[UIManager.eUIId.fresh_guide_main] = 1;
            dicTemp[UIManager.eUIId.exit_game] = 1;
            UIManager.GetInstance().CloseAllPopupWindows(dicTemp);
        }
        MapManager.s_Instance.GetCurDistrict().DoOnLine(bPopUpAdsToAccelerateGain, offline_t);
        // Restamps every track's last calculate time after DoOnLine has used the offline span.
        MapManager.s_Instance.RefreshLastCalculateTime();

        m_bOffline = false;
    }

    public void PauseApplication()
    {
        // A forced save writes even when nothing is marked dirty. The lost-focus time taken next
        // is what ResumeApplication measures the absence from.
        GameDataController.GetInstance().SaveToFile(true);
        m_dtLostFocusTime = SystemTime.GetInstance().GetDateTime();

        //离开的时候记录收益
        MapManager.GetInstance().RecordHardOfflineStartTime();    //硬离线时记录已接单时间
        MapManager.s_Instance.GetCurDistrict().DoOffLine();
    }
}
