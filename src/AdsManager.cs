/*
 * Plays video ads and works out ad values. MainLoop visits every district of every planet and
 * calls AdsLoop on each, not just the current one. Both WatchAds overloads play the movie, then
 * report completion and advance task counter 102. Ad length, maximum and coin boost come from the
 * ADS_ID config scaled by science tree values.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AdsManager : MonoBehaviour
{
    public static AdsManager s_Instance;

    public event delegateOnWatchAdsCompleted eventOnWatchAdsCompleted;
    public const int ADS_ID = 160101;

    private int m_nParam = 0;

    void Awake()
    {
        s_Instance = this;
    }
    public static AdsManager GetInstance()
    {
        return s_Instance;
    }
    void Start()
    {
    }

    //倒数计时
    public void MainLoop()
    {
        //广告cd
        foreach (KeyValuePair<int, Planet> item in MapManager.GetInstance().GetPlanetDic())
        {
            foreach (KeyValuePair<int, District> track in item.Value.GetTrackDic())
            {
                track.Value.AdsLoop();
            }
        }
    }

    void Update()
    {
    }

    public void PlayAds()
    {
        //播放视频广告
        Handheld.PlayFullScreenMovie("ads0.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
    }

    /// <summary>
    /// The stored parameter goes into the completion event; nothing checks whether playback ended
    /// or was cancelled by input.
    /// </summary>
    public void WatchAds(Def.eAdsType eType, int nParam = 0)
    {
        m_nParam = nParam;

        // 放广告
        PlayAds();

        if (eventOnWatchAdsCompleted != null)
        {
            eventOnWatchAdsCompleted.Invoke(eType, m_nParam);
        }

        // 任务逻辑
        TaskManager.GetInstance().TriggerTaskCountAdd(102);
    }

    public delegate void delegateOnWatchAdsCompleted(Def.eAdsType eType, int nParam);

    /// <summary>
    /// Adds the ad end time as an ads-type stamp through the sorted insert; an invalid end time
    /// adds nothing.
    /// </summary>
    public void SelectTimeStamps(ref List<Def.sTimeStamp> lstTimeStamps, District track)
    {
        if (!track.IsAdsEndTimeValid())
        {
            return;
        }
        Def.sTimeStamp ts;
        ts.id = 0;
        ts.desc = "";
        ts.type = Def.ePromoteType.ads;
        ts.dt = track.GetAdsEndTime();
        MainController.GetInstance().InsertSortTimeStampToList(ref lstTimeStamps, ts);
    }

    public int GetAdsTimeMax()
    {
        int nValue = Configures.ads[ADS_ID].maxTime;

        float _skillAdsPromote = ScienceTree.GetInstance().GetValue(2, SkillPointType.AdsEffectQuantityAdd, 0);
        // The cast truncates: 5 × 1.3 = 6.5 becomes 6.
        return (int)(nValue * (1 + _skillAdsPromote));
    }

    public int GetAdsEffectTime()
    {
        int nValue = Configures.ads[ADS_ID].effectTime;
        float _skillAdsPromote = ScienceTree.GetInstance().GetValue(2, SkillPointType.AdsEffectDurationAdd, 0);
        return (int)(nValue * (1 + _skillAdsPromote));
    }

    public float GetAdsPromote()
    {
        AdsCfg cfg = Configures.ads[ADS_ID];
        float fResult = (1 + cfg.effect);

        float _skillAdsPromote = ScienceTree.GetInstance().GetValue(2, SkillPointType.AdsEffectCoinAdd, 0);

        // The bonus compounds: effect 1 and bonus 0.5 give 2 × 1.5 = 3.
        return fResult * (1 + _skillAdsPromote);
    }

    public void WatchAds(Def.AdsData ads_data, Action<int> callback)
    {
        PlayAds();
        TaskManager.GetInstance().TriggerTaskCountAdd(102);
        // The callback always receives 0, right after playback.
        callback(0);
    }
}
