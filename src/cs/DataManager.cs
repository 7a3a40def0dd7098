/*
 * Gives the scene one access point for derived game numbers. Awake sets the static instance,
 * starts the configuration and the subsystems, and then precomputes per-track limits from the
 * config tables. Ids are built by arithmetic: a track is planet*10 + index and an auto is
 * track*100 + level. Lookups read Configures tables and keep base income per auto and max prestige
 * and auto counts per track in dictionaries. Each OneSecLoop call writes the save file.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    public int VALID_OFFLINE_TIME = 2;//这个数越大，广告奖励越大
    public int ADVENTURE_NUM = 3;

    public void OneSecLoop()
    {
        SaveLoop();
    }

    private void SaveLoop()
    {
        GameDataController.GetInstance().SaveToFile(false);
    }

    public static DataManager s_Instance;

    /// <summary>
    /// Members take values from coin = 0 upward in declaration order, so talent_point is 3.
    /// </summary>
    public enum eCostType
    { 
        coin = 0,
        cash, 
        ads, 
        talent_point, 
        
    }

    void Awake()
    {
        // Assigned before any initializer runs, so GetInstance already returns this object during
        // the calls below.
        s_Instance = this;
        ComponentMgr.GetInstance().Init();
        Configures.SetLanguage(GetSystemLanguage());
        Configures.Init();

        // Placed after Configures.Init because it reads Configures.track and Configures.automobile
        // to fill the dictionaries used by GetMaxPrestigeTimes and GetMaxAutomobileLevel.
        CalculateSomeConfig();

        BELNERENSdkHelper.GetInstance().Init();
        GameDataController.GetInstance().LoadSave();

        Controllers.stats.Start();
        Controllers.ads.Init();

        Controllers.settings.Init();

    }

    public static DataManager GetInstance()
    {
        return s_Instance;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private string GetSystemLanguage()
    {
        // Yields the name of Unity's SystemLanguage value, such as English, and Awake passes that
        // to Configures.SetLanguage.
        return Application.systemLanguage.ToString();
    }

    /// <summary>
    /// The result depends only on the prestige count: 0 gives 1, and any other count gives twice
    /// itself, so 3 gives 6.
    /// </summary>
    public int GetPrestigeGain(int nPlanetId, int nDistrictId, int nCurPrestigeTimes)
    {
        if (nCurPrestigeTimes == 0)
        { 
            return 1;
        }
        
        return nCurPrestigeTimes * 2;
    }
    

    public string GetPlanetNameById(int nPlanetId)
    {
        return Configures.planet[nPlanetId].name;
    }

    public double GetPlanetUnlockCostById(int nPlanetId)
    {
        return Configures.planet[nPlanetId].unlockCost;
    }

    public double GetPlanetInitCoin(int nPlanetId)
    {
        return Configures.planet[nPlanetId].initCoins;
    }

    public int GetAutoId(int nTrackId, int nAutoLevel)
    {
        // Uses the same formula as GenerateAutomobileId: track 12 with level 3 gives 1203. A level
        // of 100 or more would carry into the track digits.
        return nTrackId * 100 + nAutoLevel;
    }

    public AutomobileCfg GetAutomobileConfigure(int nPlanetId, int nTrackId, int nAutoLevel)
    {
        return Configures.automobile[GetAutoId(nTrackId, nAutoLevel)];
    }

    public AutomobileCfg GetAutomobileConfigure(int nAutomobileId)
    {
        return Configures.automobile[nAutomobileId];
    }

    public void ParseInfoFromAutomobileId(int nAutomobileId, ref int nPlanetId, ref int nTrackId, ref int nAutomobileLevel)
    {
        // Inverts the id formulas: 1203 gives planet 1203/1000 = 1, track 1203/100 = 12 and level
        // 1203 - 1200 = 3. This only holds while track indexes are below 10.
        nPlanetId = nAutomobileId / 1000;
        nTrackId = nAutomobileId / 100;
        nAutomobileLevel = nAutomobileId - nTrackId * 100;
    }

    public int GenerateAutomobileId(int nTrackId, int nLevel)
    {
        return  nTrackId * 100 + nLevel;
    }

    public static int GetTrackIdByPlanetId (int nPlanetId, int nTrackIndex)
    {
        // Planet 1 with index 2 gives track 12.
        return  nPlanetId * 10 + nTrackIndex;
    }

    /// <summary>
    /// Filled lazily by GetBaseCps and never cleared, so later changes to a config row are not
    /// reflected for ids already cached.
    /// </summary>
    Dictionary<int, double> m_dicAutoBaseCps = new Dictionary<int, double>();
    public static double CalculateOfflineCps(double dCps)
    {
        // The float literal 0.1F widens to a double slightly above one tenth, so 200 gives just
        // over 20.
        return dCps * 0.1F; 
    }

    /// <summary>
    /// Returns the cached value if present; otherwise it multiplies the config profit by the
    /// reciprocal of the config speed and stores the result under the auto id.
    /// </summary>
    public double GetBaseCps(int nAutoId)
    {
        double value = 0;
        if (m_dicAutoBaseCps.TryGetValue(nAutoId, out value))
        {
            return value;
        }

        double dProfit = Configures.automobile[nAutoId].profit;
        double dSpeed = 1 / Configures.automobile[nAutoId].speed;
        value = dProfit * dSpeed;
        m_dicAutoBaseCps[nAutoId] = value;
        return value;
    }

    public double GetAutoBaseSpeed(int nAutoId)
    {
        return Configures.automobile[nAutoId].speed;
    }


    public double GetOfflineCPS(double dCps)
    {
        return dCps * GetRealTimeOfflineRate();
    }

    public double GetRealTimeOfflineRate()
    {
        // The item promote only applies when above 1, so values of 1 or below never lower the
        // rate. For example, rate 0.1 with promote 1.5 gives 0.15.
        double rate = Configures.sys.offlineCommon_offlineRate;
        float fOfflinePromote = ItemSystem.GetInstance().GetOfflineCpsPromote();
        if (fOfflinePromote > 1)
        {
            rate *= fOfflinePromote;
        }

        return rate;
    }

    public double GetPrestigeCost(int nTrackId, int nPrestigeCount)
    {
        // A count of zero or less, or one above the track's rebuild entry count, returns a cost of
        // 0 instead of an error.
        int nMaxPrestige = this.GetMaxPrestigeTimes(nTrackId);
        if (nPrestigeCount <= 0 ||  nPrestigeCount > nMaxPrestige)
        {
            return 0;//超过上限了，按钮也会置灰，这儿就不返回错误了
        }

        double dCost = Configures.track[nTrackId].rebuild[nPrestigeCount].cost;
        // The science value is a fraction taken off the cost: cost 1000 with value 0.2 gives 800.
        float nValue = ScienceTree.GetInstance().GetValue((int)ScienceTree.PerkType.SkillPoint, SkillPointType.RebuildCost);
        return dCost * (1 - nValue);
    }

    public double GetPrestigeCost(int nTrackId)
    {
        District district = MapManager.GetInstance().GetTrackById(nTrackId);
        if (district == null)
        {
            Debug.LogError("error : track null");
            return 0;
        }

        // The cost is for the next prestige, so the current count is advanced by one before the
        // range check.
        int nPrestigeCount = district.GetPrestigeTimes();
        nPrestigeCount++;
        int nMaxPrestige = this.GetMaxPrestigeTimes(nTrackId);
        
        if (nPrestigeCount <= 0 ||  nPrestigeCount > nMaxPrestige)
        {
            return 0;//超过上限了，按钮也会置灰，这儿就不返回错误了
        }

        double dCost = Configures.track[nTrackId].rebuild[nPrestigeCount].cost;
        float nValue = ScienceTree.GetInstance().GetValue((int)ScienceTree.PerkType.SkillPoint, SkillPointType.RebuildCost);
        return dCost * (1 - nValue);
    }

    public float GetTrackPromote(int nTrackId, int nRebuild)
    {
        float fRes = 0;
        // Counts above the maximum are clamped to it, so the last rebuild entry's multiple keeps
        // applying.
        if (nRebuild > GetMaxPrestigeTimes(nTrackId))
        {
            nRebuild = GetMaxPrestigeTimes(nTrackId);
        }

        // A count of zero or less uses the track's base multiple. Either way 1 is added, so a
        // multiple of 0.5 gives 1.5.
        if (nRebuild > 0)
        {
            fRes = 1 + Configures.track[nTrackId].rebuild[nRebuild].multiple;            
        }
        else
        {
            fRes = 1 + Configures.track[nTrackId].multiple;
        }

        return fRes;
    }

    public int GetNewLevelCashBonus(int nTrackId, int nNewLevel)
    {
        int autoId = GetInstance().GetAutoId(nTrackId, nNewLevel);
        // Goes through the static instance rather than this; the two are the same object once
        // Awake has run.
        return Configures.automobile[autoId].diamondBonus;
    }

    public void CalculateSomeConfig()
    {
        CalculatePrestigeConfig();
        CalculateAutomobileConfig();
    }

    Dictionary<int, int> m_dicMaxPrestifeTime = new Dictionary<int ,int>();
    public void CalculatePrestigeConfig()
    {
        foreach (KeyValuePair<int, TrackCfg> reb in Configures.track)
        {
            // The maximum prestige count for a track equals the number of its rebuild entries.
            m_dicMaxPrestifeTime[reb.Key] = reb.Value.rebuild.Count;
        }
    }

    public int GetMaxPrestigeTimes(int nTrackId)
    {
        // A track missing from the table logs an error and falls back to 3.
        int nRes = 3;
        if (!m_dicMaxPrestifeTime.TryGetValue(nTrackId, out nRes))
        {
            nRes = 3;
            Debug.LogError("error: prestige times not found by this track id !!!!!:" + nTrackId);
        }

        return nRes;
    }


    Dictionary<int, int> m_dicMaxAutomobileLevel = new Dictionary<int ,int>();

    /// <summary>
    /// Each call adds one to the track's counter, starting from 0 for an unseen track.
    /// </summary>
    public void IncMaxAutomobileLevelOfTrack(int nTrackId)
    { 
        int nRes = 0;
        if (!m_dicMaxAutomobileLevel.TryGetValue(nTrackId, out nRes))
        {
            nRes = 0;
        }
        nRes++;
        m_dicMaxAutomobileLevel[nTrackId] = nRes;
    }
    public void CalculateAutomobileConfig()
    {
        foreach (KeyValuePair<int, AutomobileCfg> reb in Configures.automobile)
        {
            int nPlanetId = 0;
            int nTrackId = 0;
            int nAutomobileLevel = 0;
            ParseInfoFromAutomobileId(reb.Key, ref nPlanetId, ref nTrackId, ref nAutomobileLevel);
            // Counts one per automobile row, so a track's max level is the number of autos
            // configured for it. Nothing clears the dictionary, so this must run only once.
            IncMaxAutomobileLevelOfTrack(nTrackId);
        }
    }

    public int GetMaxAutomobileLevel(int nTrackId)
    {
        // A track missing from the table logs an error and falls back to 30.
        int nRes = 30;
        if (!m_dicMaxAutomobileLevel.TryGetValue(nTrackId, out nRes))
        {
            nRes = 30;
            Debug.LogError("erorr: max auto level not found");
        }
        return nRes;
    }
}
