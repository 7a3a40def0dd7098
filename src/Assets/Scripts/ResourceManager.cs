/*
 * Acts as the central access point for assets through a static instance set in Awake. It hands out
 * sprites loaded from Resources by path strings built from ids, sprites and prefabs assigned in
 * the inspector, and new or reused game objects. Task counters, planes, coin objects, rich text
 * popups and flying coins are pooled in lists. A New call takes the first stored object,
 * reactivates it and removes it from the list, or instantiates the prefab when the list is empty;
 * the matching Delete call deactivates the object and appends it. Vehicle counters and trails are
 * destroyed instead of pooled, and only GetAutomobileSprite caches its loads; the other path-based
 * getters load again on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// time to cache effect and other stuff
///  I really dont know why unity dont allow us to set a sprite very quick when instantiating.
/// So we cache all sprite here.
/// If you guys find any performance issue,you can come to modify this class.
/// 
/// why use prefab instead of resource gen some object?
/// because some object include Gameobject graph,it would be better to user scene editor to layout them.
/// example:plane,plane_back etc...
/// 
/// if you guys want to modify sprite,make sure the Texture Type is sprite and max size is suitable
/// make sure texture format is 32-bit RGBA
/// </summary>
public class ResourceManager : MonoBehaviour
{

    //-----------------------
    public Material m_matBlackOrWhite;
    //-----------------------
    public int m_nCounterBgHeightNormal;                        // 素数矿机的高度
    public int m_nCounterBgHeightLong;                          // 有署名时的高度
    public Sprite m_sprCounterBgNormal;                         // 素数的CounterBg 大图
    public Sprite m_sprCounterBgLong;                           // 有署名的CounterBg 大图

    public GameObject _containerRecycledShoppinTypeContainer;
    public GameObject _containerRecycledItemCounters;
    public GameObject _containerRecycledTaskCounters;
    public Sprite m_sprWatchAds;                                // Videotobtain下方背景图
    public Sprite m_sprGreenCash;                               // 钞票购买背景图
    #region _New
    public Sprite[] m_aryCoinIcon_New;                            // 金币icon New
    public Sprite[] m_aryCoinIcon_Special_New;                    // 金币icon New Special金币影子
    public Sprite[] m_aryScienceIcon;                           // 科学设计图icon
    #endregion
    public Sprite m_sprButtonCoin;                              // 金币按钮背景
    public Sprite m_sprButtonCash;                              // 钞票按钮背景
    public Sprite m_sprButtonAds;                               // 广告按钮背景
    public Sprite m_sprButtonGray;                              // 灰色不可达按钮背景
    //-----------------------

    public static ResourceManager s_Instance = null;
    /// <summary>
    /// Returns null until this component's Awake has run.
    /// </summary>
    public static ResourceManager GetInstance()
    {
        return s_Instance;
    }
    void Awake()
    {
        s_Instance = this;
    }

    public static Vector3 vecTempScale = new Vector3();
    //-----------------------------
    void Start()
    {

    }

    void Update()
    {
    }


    #region 特效资源

    /// <summary>
    /// Each call instantiates a new copy from Resources, which the caller then owns;
    /// JTDHSceneManager creates it once and keeps it.
    /// </summary>
    public GameObject GetTrackEffect_SpeedUp()
    {
        return GameObject.Instantiate(Resources.Load("Effects/SceneEffect/preTrackEffect_SpeedUp") as GameObject);
    }

    public GameObject GetTrackEffect_CoinPromote()
    {
        return GameObject.Instantiate(Resources.Load("Effects/SceneEffect/preTrackEffect_CoinPromote") as GameObject);
    }

    #endregion






    #region UI元素
    #region UI元素-按钮
    public Sprite GetPurpleButtonSpr()
    {
        return Resources.Load<Sprite>("Res/Common/button_watch_ads_free");
    }
    public Sprite GetBlueButtonSpr()
    {
        return Resources.Load<Sprite>("Res/Common/blue_button_bg");
    }
    public Sprite GetGrayButtonSpr()
    {
        return Resources.Load<Sprite>("Res/Common/btn_gray");
    }
    #endregion


    public Font _font;
    public GameObject m_preEnviromentMask;

    public Sprite[] m_aryPlanetAvatar;
    public Sprite m_sprArrow;                                   //箭头
    public Sprite[] m_arySkillPointIcon;                        // 科学设计图icon
    public Sprite[] m_aryCoinIcon;                              // 金币icon
    public Sprite[] m_aryCoinIcon_Special;                      // 金币icon Special星星大图


    #region PlaneResources
    public GameObject m_goRecycledPlanes;
    /// <summary>
    /// Free list of deactivated planes, filled by DeletePlane and taken from the front by NewPlane.
    /// </summary>
    private List<Plane> m_lstRecycledPlanes = new List<Plane>();

    public Sprite[] m_aryPlaneSprites;                          // 飞机icon，出发到达的飞机不一样
    public Sprite[] m_aryParkingPlaneSprites;                   // 飞机icon，停机坪上的飞机
    public GameObject m_preZengShouCounter;

    public GameObject m_prePlane;
    public GameObject m_preJinBi;
    public GameObject m_preRichTiaoZi;
    public GameObject m_preVehicleCounter;
    public Color[] m_aryTrailColor;
    public GameObject m_preSkill;
    #endregion

    public GameObject m_preFlyingCoin;
    private List<UIFlyingCoin> m_lstRecycledFlyingCoin = new List<UIFlyingCoin>();


    // UI 元素
    public Sprite[] m_aryItemIcon;
    public Sprite[] m_aryCoinRaiseItemIcon;
    public Sprite[] m_aryCoinDiamondItemIcon;
    public Sprite m_sprWatchAdIcon;
    public GameObject m_preUiItem;

    public const int MAX_VEHICLE_NUM = 13;

    #region may reuse
    #region 转生计数器
    public GameObject m_goRecycedVehicleCounter;
    public GameObject m_goRecycedResearchCounter;
    #endregion


    public GameObject m_preTrail;
    Dictionary<int, Sprite[]> m_dicAutoSpritesRunning = new Dictionary<int, Sprite[]>();


    /// <summary>
    /// Free list for task counters. Each counter should be returned only once: a second
    /// DeleteTaskCounter for the same counter adds a second entry, and both entries would later be
    /// handed out.
    /// </summary>
    List<UITaskCounter> m_lstRecycledTaskCounter = new List<UITaskCounter>();
    /// <summary>
    /// get the component because its easy to change it.
    /// </summary>
    /// <returns></returns>
    public UITaskCounter NewTaskCounter()
    {
        UITaskCounter ret = null;
        if (m_lstRecycledTaskCounter.Count > 0)
        {
            // A reused counter gets back only its active state; it is still parented under the
            // recycled container and keeps the content it had when it was returned.
            ret = m_lstRecycledTaskCounter[0];
            ret.gameObject.SetActive(true);
            m_lstRecycledTaskCounter.RemoveAt(0);
        }
        else
        {
            // On a pool miss, the prefab is loaded from Resources and instantiated with no parent.
            ret = GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/Task/UI_Task_Counter") as GameObject).GetComponent<UITaskCounter>();
        }
        return ret;
    }

    /// <summary>
    /// Reparents under the recycled container so a returned counter leaves its old UI layout while
    /// it waits in the pool.
    /// </summary>
    public void DeleteTaskCounter(UITaskCounter counter)
    {
        counter.gameObject.SetActive(false);
        m_lstRecycledTaskCounter.Add(counter);
        counter.transform.SetParent(_containerRecycledTaskCounters.transform);
    }
    #endregion


    #region TalentLeaf
    //获取图片
    public Sprite GetTalentLeafSprite(int nLinkIndex, int nLeafIndex){
        // e.g. link 2 and leaf 5 load "Res/TalentLeaf/LeafIcon/2_5".
        return Resources.Load<Sprite>("Res/TalentLeaf/LeafIcon/" + nLinkIndex + "_" + nLeafIndex);
    }
 
    #endregion
    //////共用类
    #region AdventureCounter

    public Sprite GetAdventureCounterBgByQuality(int nQuality)
    {
        // The quality number is appended to the file name, e.g. quality 3 loads
        // "AdventureCounterBg3".
        return Resources.Load<Sprite>("Res/Adventure/AdventureCounterBg" + nQuality);
    }
    #endregion

    public Sprite GetTrackManagerCounterBg(int nPlanetId)
    {
        return Resources.Load<Sprite>("Res/TrackManage/TrackManage_" + nPlanetId);
    }

    public Sprite GetScienceIcon(int nLinkIndex)
    {
        // Indexes the inspector array directly, so nLinkIndex must lie within m_aryScienceIcon.
        return m_aryScienceIcon[nLinkIndex];
    }


    #region boxSpr
    public Sprite GetBoxSpr(int nIndex)
    {
        return Resources.Load<Sprite>("Res/Box/box" + nIndex);
    }
    #endregion

    #region BigMap
    public Sprite GetBigMapTrackSpr(int nTrackId)
    {
        // Loads the same asset as GetBlockSprite for the same track id.
        return Resources.Load<Sprite>("Res/BigMap/BigMapBlock/BigMapBlock_" + nTrackId);
    }
    #endregion

    #region SceneResources

    /// <summary>
    /// 获得停机坪图片
    /// </summary>
    /// <param name="szAutoType"></param>
    /// <param name="nPlanetId"></param>
    /// <returns></returns>
    public Sprite GetLotSprite(string szAutoType, int nPlanetId)
    {
        // e.g. type "boat" and planet 2 load "Res/Scene/ParkingLot/lot_boat_2"; JTDHSceneManager
        // calls this for every planet and track type.
        return Resources.Load<Sprite>("Res/Scene/ParkingLot/lot_" + szAutoType + "_" + nPlanetId);
    }
    public Sprite GetRunwaySprite(string szRunway)
    {
        return Resources.Load<Sprite>("Res/Scene/runway/runway_" + szRunway);
    }


    public Sprite GetTrackMainBg(int nTrackId)
    {
        // The file name is the bare track id, e.g. track 23 loads "Res/Scene/23".
        return Resources.Load<Sprite>("Res/Scene/" + nTrackId);
    }
    #endregion


    /// <summary>
    /// Unknown ids log an error and return null. An icon value of "0" means the file is named after
    /// the item id, so id 1005 with icon "0" loads "Res/ItemIcon/1005"; any other icon value is
    /// used as the file name.
    /// </summary>
    public Sprite GetItemIconSpriteById(int nItemId)
    {
        ItemCfg item;
        if(!Configures.item.TryGetValue(nItemId, out item))
        {
            Debug.LogError("item id not exist");
            return null;
        }
        var iconName = "Res/ItemIcon/";
        if(item.icon == "0")
        {
            iconName += nItemId;
        }
        else
        {
            iconName += item.icon;
        }

        return Resources.Load<Sprite>(iconName);
    }

    public Sprite GetSpriteByPathName(string pathName)
    {
        return Resources.Load<Sprite>("Res/" + pathName);
    }

    #region admin
    public GameObject NewAdminCounter()
    {
        return GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/preAdminCounter") as GameObject);
    }
    /// <summary>
    /// The enum's integer value forms the file name, e.g. a type whose value is 2 loads
    /// "admin_skill_icon_2".
    /// </summary>
    public Sprite GetAminSkillIcon(WorkerType eType)
    {
        return Resources.Load<Sprite>("Res/Administrator/SkillIcon/admin_skill_icon_" + (int)eType);
    }

    /// <summary>
    /// 获取头像图片
    /// </summary>
    /// <param name="eType"></param>
    /// <param name="nQuality"></param>
    /// <returns></returns>
    public Sprite GetAdminAvatar(WorkerType eType, int nQuality, bool bSmall = false)
    {
        // e.g. type value 2, quality 3 and bSmall set give
        // "Res/Administrator/avatars/admin_avatar_2_lv3_small"; without bSmall the suffix is left
        // off.
        string szPath = "Res/Administrator/avatars/admin_avatar_" + ((int)eType) + "_lv" + nQuality;
        if (bSmall)
        {
            szPath += "_small";
        }
        return Resources.Load<Sprite>(szPath);
    }
    /// <summary>
    /// Casting picks the "_casting" image and every other status falls to "_normal"; e.g. type
    /// value 1, colour 4 and Casting give "mainscene_avatar_1_color4_casting".
    /// </summary>
    public Sprite GetMainSceneAdminButtonAvatar(WorkerType eType, int nColor, WorkStatus eStatus)
    {
        string szPath = "Res/Administrator/admin_button/mainscene_avatar_" + ((int)eType) + "_color" + nColor;
        if (eStatus == WorkStatus.Casting)
        {
            szPath += "_casting";
        }
        else
        {
            szPath += "_normal";
        }
        return Resources.Load<Sprite>(szPath);
    }


    public Sprite GetMainSceneAdminButtonColorBg(int nColor)
    {
        return Resources.Load<Sprite>("Res/Administrator/admin_button/bg_color" + nColor);
    }
    #endregion

    /// <summary>
    /// Before the path is built, track ids 21–29 become 10 + id % 20 and ids above 30 become 10 +
    /// id % 30. The vehicle id keeps its offset from trackId*100 but takes the new track as its
    /// prefix. For example, track 23 with vehicle 2305 gives 2305 - 2300 = 5 and 23 % 20 = 3, so
    /// the result is track 13 and vehicle 1305. Track 32 with vehicle 3207 gives track 12 and
    /// vehicle 1207. Track ids up to 20, and exactly 30, are left as they are.
    /// </summary>
    public Sprite GetAutomobileSprite(int nTrackId,int nAutomobilId, int nStatus)
    {
        if(nTrackId > 20 && nTrackId < 30)
        {
            nAutomobilId -= nTrackId * 100;
            nTrackId %= 20;
            nTrackId = 10 + nTrackId;
            nAutomobilId = nTrackId * 100 + nAutomobilId;
        }
        else if(nTrackId > 30)
        {
            nAutomobilId -= nTrackId * 100;
            nTrackId %= 30;
            nTrackId = 10 + nTrackId;
            nAutomobilId = nTrackId * 100 + nAutomobilId;
        }
        var nIndex = nAutomobilId.ToString();

        // Only the last two digits of the vehicle id name the file: 1305 gives "05", so the path
        // becomes "Res/AutomobileSprite/13/auto_<status>_05". A one-digit id makes Substring
        // throw.
        nIndex = nIndex.Substring(nIndex.Length - 2);
        Sprite spr = null;

        var path = "Res/AutomobileSprite/" + nTrackId + "/auto_" + nStatus + "_" + nIndex;
        // Caches by full path, including null results for missing assets, so each path is loaded
        // at most once.
        if (!m_dicAutoSprites.TryGetValue(path, out spr))
        {
            spr = Resources.Load<Sprite>(path);
            m_dicAutoSprites[path] = spr;
        }

        return spr;
    }

    Dictionary<string, Sprite> m_dicAutoSprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// get a plane instance
    /// </summary>
    /// <returns></returns>
    public Plane NewPlane()
    {
        Plane ret = null;
        if (m_lstRecycledPlanes.Count > 0)
        {
            ret = m_lstRecycledPlanes[0];
            ret.gameObject.SetActive(true);
            // Only reused planes are Reset; a freshly instantiated plane starts from the prefab's
            // state. A reused plane comes back still parented under m_goRecycledPlanes.
            ret.Reset();
            m_lstRecycledPlanes.RemoveAt(0);
        }
        else
        {
            ret = GameObject.Instantiate(m_prePlane).GetComponent<Plane>();
        }
        return ret;
    }

    /// <summary>
    /// Deactivates the plane and parks it under m_goRecycledPlanes for NewPlane; it stays in the
    /// scene and is not destroyed.
    /// </summary>
    public void DeletePlane(Plane plane)
    {
        plane.transform.SetParent(m_goRecycledPlanes.transform);
        plane.gameObject.SetActive(false);
        m_lstRecycledPlanes.Add(plane);
    }


    /// <summary>
    /// Free list for coin objects. Unlike planes and task counters, returned objects keep their
    /// current parent and are not reset on reuse.
    /// </summary>
    List<GameObject> m_lstRecycledJinBi = new List<GameObject>();
    /// <summary>
    /// get a jinbi instance
    /// </summary>
    /// <returns></returns>
    public GameObject NewJinBi()
    {
        GameObject ret = null;
        if (m_lstRecycledJinBi.Count > 0)
        {
            ret = m_lstRecycledJinBi[0];
            m_lstRecycledJinBi.RemoveAt(0);
            ret.SetActive(true);
        }
        else
        {
            ret = GameObject.Instantiate(m_preJinBi);
        }
        return ret;
    }

    public void DeleteJinBi(GameObject goJinBi)
    {
        goJinBi.SetActive(false);
        m_lstRecycledJinBi.Add(goJinBi);
    }



    /// <summary>
    /// Works like the coin pool, with no reparenting and no reset.
    /// </summary>
    List<GameObject> m_lstRecycledRichTiaoZi = new List<GameObject>();
    /// <summary>
    /// get a rich tiaozi instance
    /// </summary>
    /// <returns></returns>
    public GameObject NewRichTiaoZi()
    {
        GameObject ret = null;
        if (m_lstRecycledRichTiaoZi.Count > 0)
        {
            ret = m_lstRecycledRichTiaoZi[0];
            m_lstRecycledRichTiaoZi.RemoveAt(0);
            ret.SetActive(true);
        }
        else
        {
            ret = GameObject.Instantiate(m_preRichTiaoZi);
        }
        return ret;
    }

    public void DeleteRichTiaoZi(GameObject tiaozi)
    {
        tiaozi.SetActive(false);
        m_lstRecycledRichTiaoZi.Add(tiaozi);
    }


    public UIVehicleCounter NewVehicleCounter()
    {
        return GameObject.Instantiate(m_preVehicleCounter).GetComponent<UIVehicleCounter>();
    }

    /// <summary>
    /// Reparents first, then destroys. Destroy takes effect at the end of the frame, so until then
    /// the counter sits under the recycled container instead of its old parent. These counters are
    /// not pooled; NewVehicleCounter instantiates a new one on each call.
    /// </summary>
    public void DeleteVehicleCounter(UIVehicleCounter counter)
    {
        counter.transform.SetParent(m_goRecycedVehicleCounter.transform);
        GameObject.Destroy(counter.gameObject);
    }





    /// <summary>
    /// get the component because its easy to change it.
    /// </summary>
    /// <returns></returns>
    public ResearchCounter NewResearchCounter()
    {
        // Not pooled; each call loads and instantiates the prefab.
        return GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/TanGeChe/preResearchCounter") as GameObject).GetComponent<ResearchCounter>();
    }


    /// <summary>
    /// Pools the same way as NewTaskCounter, but DeleteFlyingCoin does not reparent, so a reused
    /// coin keeps the parent it had when it was returned.
    /// </summary>
    public UIFlyingCoin NewFlyingCoin()
    {
        UIFlyingCoin ret = null;
        if (m_lstRecycledFlyingCoin.Count > 0)
        {
            ret = m_lstRecycledFlyingCoin[0];
            ret.gameObject.SetActive(true);
            m_lstRecycledFlyingCoin.RemoveAt(0);
        }
        else
        {
            ret = GameObject.Instantiate(m_preFlyingCoin).GetComponent<UIFlyingCoin>();
        }
        return ret;
    }

    /// <summary>
    /// 回收飞金币对象，一个对象只对应一个目标
    /// </summary>
    /// <param name="coin"></param>
    public void DeleteFlyingCoin(UIFlyingCoin coin)
    {
        coin.gameObject.SetActive(false);
        m_lstRecycledFlyingCoin.Add(coin);
    }

    // 从 0-->5
    public Sprite GetCoinSpriteByPlanetId_New(int nPlanetId, bool bSpecial = false)
    {
        // The planet id is used directly as the array index, so it must lie within the chosen
        // array; bSpecial switches to the parallel Special array.
        if (bSpecial)
            return m_aryCoinIcon_Special_New[nPlanetId];
        return m_aryCoinIcon_New[nPlanetId];
    }

    // 获得金币堆icon
    public Sprite GetPileOfCoinsSpriteByPlanetId(int nPlanetId)
    {
        // Works in two steps: ItemSystem maps the planet to its coin item id, and that item id
        // names the file, e.g. item 2001 loads "pile_of_coins_2001".
        int nItemId = ItemSystem.GetInstance().GetCoinItemIdByPlanetId(nPlanetId);
        return Resources.Load<Sprite>("Res/Common/pile_of_coins_" + nItemId);
    }

    // 从 0-->5
    public Sprite GetCoinSpriteByPlanetId(int nPlanetId, bool bSpecial = false)
    {
        // Same indexing as the _New variant, but over the older arrays.
        if (bSpecial)
            return m_aryCoinIcon_Special[nPlanetId];
        return m_aryCoinIcon[nPlanetId];
    }
    public Sprite GetGreenCashSprite()
    {
        return Resources.Load<Sprite>("Res/Common/button_cash_buy");
    }

    public GameObject NewZengShouCounter()
    {
        return GameObject.Instantiate(m_preZengShouCounter);
    }


    public Sprite GetPlanetAvatarByIndex(int nIndex)
    {
        return m_aryPlanetAvatar[nIndex];
    }

    //---------------暂时性
    public enum eItemIconType
    {
        /// <summary>
        /// Member order matters: GetItemIconByType uses the enum value as the index, so diamond
        /// reads m_aryItemIcon[0] and coin_raise reads m_aryItemIcon[1].
        /// </summary>
        diamond,
        coin_raise,
    }
    public Sprite GetItemIconByType(eItemIconType eType)
    {
        return m_aryItemIcon[(int)eType];
    }

    public Sprite GetSkillPointSprite(int nPlanetId)
    {
        // Reads m_aryScienceIcon, the same array as GetScienceIcon, indexed by planet id.
        return m_aryScienceIcon[nPlanetId];
    }

    public GameObject NewTrail()
    {
        return GameObject.Instantiate(m_preTrail);
    }
    /// <summary>
    /// Trails are destroyed, not pooled.
    /// </summary>
    public void DeleteTrail(GameObject trail)
    {
        GameObject.Destroy(trail);
    }

    public GameObject NewUIMainLand()
    {
        return GameObject.Instantiate(Resources.Load("Prefabs/UIPrefab/BigMap/preBigMapPlanet") as GameObject);
    }

    public GameObject NewPlanet()
    {
        return GameObject.Instantiate(Resources.Load("Prefabs/prefabPlanet") as GameObject);
    }
    public GameObject NewTrack()
    {
        return GameObject.Instantiate(Resources.Load("Prefabs/prefabDistrict") as GameObject);
    }

    public Sprite GetBlockSprite(int nTrackId)
    {
        return Resources.Load<Sprite>("Res/BigMap/BigMapBlock/BigMapBlock_"+nTrackId);
    }
    #endregion

}
