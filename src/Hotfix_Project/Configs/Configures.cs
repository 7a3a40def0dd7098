/*
 * Loads every config table from Resources into static fields and serves localized text. Init reads
 * the info table first, because row constructors such as AdventureCfg call GetInfo. It then reads
 * the single-object system and iap files, and then each row table through LoadTable, which orders
 * the rows by key and stores them in a dictionary. GetInfo looks up a text id in the current
 * language, then in English, and formats it with any arguments. A missing or broken file is
 * logged; it gives null for system and iap and an empty table for the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

// 配置表：从 Resources/Configs/<name> 读取，每张表按 id 升序插入
public static class Configures
{
    public const string CONFIG_PATH = "Configs/";
    public const string DEFAULT_LANGUAGE = "English";
    public const string LANGUAGE_KEY = "set_language";  // 与 SettingsController.LANGUAGE_KEY 相同

    private static string s_szSystemLanguage = DEFAULT_LANGUAGE;

    public static Dictionary<string, InfoCfg> info = new Dictionary<string, InfoCfg>();
    public static SystemCfg sys;
    public static Dictionary<int, PlanetCfg> planet;
    public static Dictionary<int, TrackCfg> track;
    public static Dictionary<int, AutomobileCfg> automobile;
    public static Dictionary<int, ItemCfg> item;
    public static Dictionary<int, WorkerCfg> worker;
    public static IAPCfg iap;
    public static Dictionary<int, TriggerTipsCfg> triggerTips;
    public static Dictionary<int, UFOCfg> ufo;
    public static Dictionary<int, TalentCfg> talent;
    public static Dictionary<int, TaskCfg> task;
    public static Dictionary<AdventureType, AdventureCfg> adventure;
    public static Dictionary<int, AdsCfg> ads;
    public static Dictionary<int, AdsPointCfg> adsPoint;
    public static Dictionary<int, ViewOpenCfg> viewOpen;
    public static Dictionary<int, StatsItemCfg> stats;
    public static Dictionary<int, ResearchCfg> research;
    public static List<MallGroupCfg> mall;
    public static Dictionary<int, FreeUpgradeCfg> automobileFreeUpgrade;

    // 系统语言（Application.systemLanguage 的名字）；玩家选择的语言存在 PlayerPrefs "set_language"
    public static void SetLanguage(string szLanguage)
    {
        s_szSystemLanguage = szLanguage;
    }

    // 当前文本语言：玩家的选择，否则系统语言，都没有文本时用英文
    public static string GetInfoLanguage()
    {
        // Example: a stored choice of "French" with no French texts, and a system language of
        // "German" that is loaded, gives German; if German is missing too, the result is English.
        string szLanguage = PlayerPrefs.GetString(LANGUAGE_KEY, s_szSystemLanguage);
        if (info.ContainsKey(szLanguage))
        {
            return szLanguage;
        }
        return info.ContainsKey(s_szSystemLanguage) ? s_szSystemLanguage : DEFAULT_LANGUAGE;
    }

    // 读取全部配置；文本先读，其它表的构造函数会取文本
    public static void Init()
    {
        // Reset here so that a second Init does not call Add with language keys that are already
        // present.
        info = new Dictionary<string, InfoCfg>();
        JsonData infoJD = ParseConfigure("info");
        if (infoJD != null)
        {
            foreach (string szLanguage in infoJD.Keys)
            {
                info.Add(szLanguage, new InfoCfg(infoJD[szLanguage]));
            }
        }

        JsonData sysJD = ParseConfigure("system");
        sys = sysJD == null ? null : new SystemCfg(sysJD);
        JsonData iapJD = ParseConfigure("iap");
        iap = iapJD == null ? null : new IAPCfg(iapJD);

        planet = LoadTable("planet", jd => new PlanetCfg(jd), cfg => cfg.id);
        track = LoadTable("track", jd => new TrackCfg(jd), cfg => cfg.id);
        automobile = LoadTable("automobile", jd => new AutomobileCfg(jd), cfg => cfg.id);
        item = LoadTable("item", jd => new ItemCfg(jd), cfg => cfg.id);
        worker = LoadTable("worker", jd => new WorkerCfg(jd), cfg => cfg.id);
        triggerTips = LoadTable("triggerTips", jd => new TriggerTipsCfg(jd), cfg => cfg.id);
        ufo = LoadTable("ufo", jd => new UFOCfg(jd), cfg => cfg.id);
        talent = LoadTable("talent", jd => new TalentCfg(jd), cfg => cfg.id);
        task = LoadTable("task", jd => new TaskCfg(jd), cfg => cfg.id);
        // Keyed by quality, so two adventure rows of the same type make Dictionary.Add throw and
        // stop Init.
        adventure = LoadTable("adventure", jd => new AdventureCfg(jd), cfg => cfg.type);
        ads = LoadTable("ads", jd => new AdsCfg(jd), cfg => cfg.id);
        adsPoint = LoadTable("adsPoint", jd => new AdsPointCfg(jd), cfg => cfg.id);
        viewOpen = LoadTable("viewOpen", jd => new ViewOpenCfg(jd), cfg => cfg.id);
        stats = LoadTable("stats", jd => new StatsItemCfg(jd), cfg => cfg.id);
        research = LoadTable("research", jd => new ResearchCfg(jd), cfg => cfg.id);
        automobileFreeUpgrade = LoadTable("automobileFreeUpgrade", jd => new FreeUpgradeCfg(jd), cfg => cfg.id);
        // The mall keeps its rows as a list: the id order from LoadTable is replaced by the order
        // that MallGroupComparer defines.
        mall = LoadTable("mall", jd => new MallGroupCfg(jd), cfg => cfg.id).Values.ToList();
        mall.Sort(new MallGroupComparer());
    }

    // 表文件：一个数组（或对象），每个元素一行配置
    private static Dictionary<TKey, T> LoadTable<TKey, T>(string szName, Func<JsonData, T> create, Func<T, TKey> getKey)
    {
        List<T> lst = new List<T>();
        JsonData data = ParseConfigure(szName);
        // A missing file ends the loop at once, so the table is empty rather than null.
        for (int i = 0; data != null && i < data.Count; i++)
        {
            lst.Add(create(data[i]));
        }
        Dictionary<TKey, T> dic = new Dictionary<TKey, T>();
        // Dictionary.Add throws on a repeated key, so each table's keys must be unique, and the
        // exception escapes Init.
        foreach (T cfg in lst.OrderBy(getKey))
        {
            dic.Add(getKey(cfg), cfg);
        }
        return dic;
    }

    // 读取一个配置文件（文件名可带扩展名），失败返回 null
    public static JsonData ParseConfigure(string szFileName)
    {
        // Any folder and extension in the name are dropped: "planet.json" and "x/planet" both load
        // Configs/planet.
        string szPath = CONFIG_PATH + Path.GetFileNameWithoutExtension(szFileName);
        TextAsset asset = Resources.Load<TextAsset>(szPath);
        if (asset == null)
        {
            Debug.LogError("Configures => file not found :" + szPath);
            return null;
        }
        try
        {
            return JsonMapper.ToObject(asset.text);
        }
        catch (Exception e)
        {
            Debug.LogError("Configures => bad json :" + szPath + " " + e.Message);
            return null;
        }
    }

    public static string GetInfo(int nId, params object[] args)
    {
        string szText = null;
        InfoCfg cfg;
        // Falls back to English for each id separately, so a text missing in the chosen language
        // but present in English still shows.
        if ((info.TryGetValue(GetInfoLanguage(), out cfg) && cfg.tipInfos.TryGetValue(nId, out szText))
            || (info.TryGetValue(DEFAULT_LANGUAGE, out cfg) && cfg.tipInfos.TryGetValue(nId, out szText)))
        {
            // Without arguments the text is returned unformatted, so braces in it need no
            // escaping.
            if (args == null || args.Length == 0)
            {
                return szText;
            }
            try
            {
                // Example: the text "Level {0}" with args (5) gives "Level 5"; a placeholder
                // beyond the given args throws FormatException, which is caught below.
                return string.Format(szText, args);
            }
            catch (FormatException)
            {
                Debug.LogError("Configures => bad format of info :" + nId);
                return szText;
            }
        }
        // Unknown ids show as "#" plus the id, for example "#14301", so a missing text is visible
        // on screen.
        Debug.LogError("Configures => info not found :" + nId);
        return "#" + nId;
    }

    // 文本 id 写成字符串（配置表里的名字、描述）；不是数字的原样返回
    public static string GetInfo(string szKey, params object[] args)
    {
        int nId;
        // Example: "10033" becomes GetInfo(10033); "Hello" is not a number and is returned as it
        // is.
        if (int.TryParse(szKey, out nId))
        {
            return GetInfo(nId, args);
        }
        // A null key gives an empty string; a non-numeric key with args is used itself as the
        // format pattern.
        if (string.IsNullOrEmpty(szKey) || args == null || args.Length == 0)
        {
            return szKey ?? "";
        }
        return string.Format(szKey, args);
    }

    // 星球币道具：类型为星球币且 subType 为星球 id
    public static ItemCfg GetCoinItemCfgByPlanetId(int nPlanetId)
    {
        // Call only after Init, because item is null until then; the first matching item found is
        // returned.
        foreach (ItemCfg cfg in item.Values)
        {
            if (cfg.type == (int)ItemType.ITEM_SPECIAL_COIN && cfg.subType == nPlanetId)
            {
                return cfg;
            }
        }
        Debug.LogError("Configures => no coin item of planet :" + nPlanetId);
        return null;
    }
}
