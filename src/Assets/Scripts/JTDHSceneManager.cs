/*
 * Sets up and switches the main scene's look. On Awake it registers a static instance and scales
 * the camera and key scene objects to the screen width. LoadResources then fills sprite tables
 * from ResourceManager and the Configures track and planet maps, and ChangeScene uses those tables
 * to swap the background, runway and parking-lot sprites for a planet and track pair. The last
 * digit of a track id, through TrackId2Index, picks a slot in m_aryAutoOrder. That same slot
 * indexes the runway sprites, each planet's lot-sprite list and the track type used for colours
 * and the ocean-or-air test. The class also creates the speed-up and coin-promote track effects on
 * first use and shows or hides them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JTDHSceneManager : MonoBehaviour
{
    #region 色相
    // 轨道色相
    public Color[] m_aryEnvironmentColor;
    // 停机坪色相
    public string[] m_aryAutoOrder;
    /// <summary>
    /// Colour tables picked by track type in GetLotBlendEnviromentColor; each is indexed directly
    /// by planet id, so it needs an entry for every planet id in use.
    /// </summary>
    public Color[] m_aryCar;
    public Color[] m_aryBoat;
    public Color[] m_aryPlane;
    /// <summary>
    /// Runway sprites in m_aryAutoOrder order, filled by LoadResources and null until that call.
    /// </summary>
    private Sprite[] m_aryRunwaySpr;
    #endregion

    public SpriteRenderer _srMainBg;
    public SpriteRenderer _srAirline;

    #region 获得地图图片
    /// <summary>
    /// Maps a planet id to its lot sprites, one per m_aryAutoOrder entry in the same order, so a
    /// track index from TrackId2Index selects the lot sprite.
    /// </summary>
    private Dictionary<int, List<Sprite>> m_dicLotSpr = new Dictionary<int, List<Sprite>>();
    /// <summary>
    /// Maps a track id to its main background sprite, filled for every key of Configures.track.
    /// </summary>
    private Dictionary<int, Sprite> m_dicTrackMainBg = new Dictionary<int, Sprite>();
    #endregion

    #region static parameter
    /// <summary>
    /// Reference resolution; in this class only STANDARD_WIDTH is used, as the divisor for
    /// m_fAdjustShit.
    /// </summary>
    public const float STANDARD_HEIGHT = 2248;
    public const float STANDARD_WIDTH = 1080;

    #endregion

    /// <summary>
    /// Set in Awake; GetInstance returns null before that.
    /// </summary>
    public static JTDHSceneManager s_Instance;

    public GameObject _containerParkingLot;
    public GameObject _goRecycleBox;

    private GameObject _effectSpeed;
    private GameObject _effectCoin;
    private BaseScale _basescaleEffectCoin;

    /// <summary>
    /// 屏幕宽度相对标准宽度的缩放比例。
    /// </summary>
    public float m_fAdjustShit;

    /// <summary>
    /// Static scratch vectors reused by ReAdjust, DoAdjust and DoScaleAdjust; each call overwrites
    /// them before use, so their values mean nothing between calls.
    /// </summary>
    private static Vector3 vecTempPos;
    private static Vector3 vecTempScale;

    /// <summary>
    /// Copied from MoneyTrigger's x scale when the coin effect is first created, and passed on to
    /// that effect's BaseScale.
    /// </summary>
    private float m_fEffectCoinBaseScale = 1;

    public const string TRACK_TYPE_BOAT = "boat";
    public const string TRACK_TYPE_PLANE = "plane";
    #region 伸缩效果
    public static JTDHSceneManager GetInstance()
    {
        return s_Instance;
    }
    /// <summary>
    /// Runs ReAdjust at once, so Main.s_Instance and the serialized renderers and containers must
    /// already be set when this Awake runs, or AdjustSomePosition and the scale writes throw.
    /// </summary>
    void Awake()
    {
        s_Instance = this;
        ReAdjust(); 
    }
    /// <summary>
    /// Must run before ChangeScene, GetRunwaySpr or GetLotSpr, which read the tables filled here,
    /// and needs ResourceManager's instance to exist. A missing asset is stored as null rather than
    /// skipped, because Resources.Load returns null for it.
    /// </summary>
    public void LoadResources()
    {
        m_aryRunwaySpr = new Sprite[m_aryAutoOrder.Length];
        for (int i = 0; i < m_aryAutoOrder.Length; i++)
        {
            m_aryRunwaySpr[i] = ResourceManager.GetInstance().GetRunwaySprite(m_aryAutoOrder[i]);
        }

        // 园区的背景图片
        foreach (var item in Configures.track)
        {
            int nTrackId = item.Key;
            Sprite spr = ResourceManager.GetInstance().GetTrackMainBg(nTrackId);
            m_dicTrackMainBg[nTrackId] = spr;
        }


        // 根据星球来的停机坪
        foreach (var item in Configures.planet)
        {
            // One list per planet in m_aryAutoOrder order; e.g. with the order car, boat, plane,
            // the list holds that planet's car, boat and plane lot sprites at indexes 0, 1 and 2.
            List<Sprite> listSpr = new List<Sprite>();
            int nPlanetId = item.Key;
            for (int i = 0; i < m_aryAutoOrder.Length; i++)
            {
                string szAutoOrder = m_aryAutoOrder[i];
                Sprite spr = ResourceManager.GetInstance().GetLotSprite(szAutoOrder, nPlanetId);
                listSpr.Add(spr);
            }
            m_dicLotSpr[nPlanetId] = listSpr;
        }
    }
    void Start()
    {
    }
    /// <summary>
    /// Fits the camera to the screen and scales the fixed scene objects by the width ratio, then
    /// has Main reposition its objects and forces exclusive fullscreen. Scales are assigned rather
    /// than multiplied, so calling it again does not compound them.
    /// </summary>
    public void ReAdjust()
    {
        // orthographicSize is half the visible height in world units, and WIDTH / (2 *
        // width/height) simplifies to Screen.height / 200. The view therefore spans
        // Screen.width/100 by Screen.height/100 units; e.g. a 1080x2248 screen gives WIDTH 10.8
        // and a size of 11.24.
        float WIDTH = Screen.width / 100f;
        float nScreenHW = (float)Screen.width / (float)Screen.height;
        Camera.main.orthographicSize = WIDTH / (2 * nScreenHW);


        // Ratio of the screen width to the 1080 reference, e.g. 1080 px gives 1 and 720 px gives
        // about 0.667. Height is ignored, so both axes scale by width alone.
        m_fAdjustShit = Screen.width / STANDARD_WIDTH;
        vecTempScale.x = m_fAdjustShit;
        vecTempScale.y = m_fAdjustShit;
        vecTempScale.z = 1;
        _srMainBg.transform.localScale = vecTempScale;
        _srAirline.transform.localScale = vecTempScale;
        _containerParkingLot.transform.localScale = vecTempScale;
        _goRecycleBox.transform.localScale = vecTempScale;
        // Called after m_fAdjustShit is updated, so any DoAdjust or GetAdjustScale call made from
        // it uses the new ratio.
        Main.s_Instance.AdjustSomePosition();

        Screen.fullScreen = true;
        Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
    }

    public void DoAdjust(Vector3 pos)
    {
        pos *= m_fAdjustShit;
    }
    /// <summary>
    /// Multiplies the object's current local x and y position and x and y scale by the ratio,
    /// leaving z alone; e.g. ratio 0.5 turns position (200, 100) into (100, 50). Calling it twice
    /// on one object applies the ratio twice.
    /// </summary>
    public void DoAdjust(GameObject obj)
    {
        vecTempPos = obj.transform.localPosition;
        vecTempPos.x *= m_fAdjustShit;
        vecTempPos.y *= m_fAdjustShit;
        obj.transform.localPosition = vecTempPos;

        vecTempScale = obj.transform.localScale;
        vecTempScale.x *= m_fAdjustShit;
        vecTempScale.y *= m_fAdjustShit;
        obj.transform.localScale = vecTempScale;
    }
    public float GetAdjustScale()
    {
        return m_fAdjustShit;
    }
    /// <summary>
    /// Same multiplication as DoAdjust, but for scale only; position is untouched.
    /// </summary>
    public void DoScaleAdjust(GameObject obj)
    {
        vecTempScale = obj.transform.localScale;
        vecTempScale.x *= m_fAdjustShit;
        vecTempScale.y *= m_fAdjustShit;
        obj.transform.localScale = vecTempScale;
    }
    #endregion


    void Update()
    {


    }//------------------------

    void FixedUpdate()
    {
    }
    #region 获得background图片

    public Color GetEnviromentMaskColor(int nPlanetId, int nTrackId)
    {
        return GetLotBlendEnviromentColor(nPlanetId, nTrackId);
    }

    /// <summary>
    /// Returns null and logs an error for a track id that was not among the Configures.track keys
    /// when LoadResources ran.
    /// </summary>
    public Sprite GetSceneMainBg(int nTrackId)
    {
        Sprite spr = null;
        if (!m_dicTrackMainBg.TryGetValue(nTrackId, out spr))
        {
            Debug.LogError("error: GetSceneMainBg");
            return null;
        }
        return spr;
    }
    #endregion

    #region 获得aireline的图片
    /// <summary>
    /// The index is used without a range check, so an index outside m_aryRunwaySpr, such as -1 from
    /// a track id ending in 0, throws IndexOutOfRangeException.
    /// </summary>
    public Sprite GetRunwaySpr(int nTrackId)
    {
        return m_aryRunwaySpr[TrackId2Index(nTrackId)];
    }

    /// <summary>
    /// Uses only the last decimal digit of the id, minus one: 23 gives "3" and then 2, and 101
    /// gives 0. A last digit of 0 gives -1.
    /// </summary>
    public int TrackId2Index(int nTrackId)
    {
        string szTmp = nTrackId.ToString();
        return int.Parse(szTmp.Substring(szTmp.Length - 1, 1)) - 1;
    }

    //----lot
    public Sprite GetLotSpr(int nPlanetId, int nTrackId)
    {
        List<Sprite> listSpr = null;
        if (!m_dicLotSpr.TryGetValue(nPlanetId, out listSpr))
        {
            Debug.LogError("error 1!");
            return null;
        }
        int nTrackIndex = TrackId2Index(nTrackId);
        // Rejects a null list and any track index outside the list, e.g. -1 from an id ending in
        // 0, by logging an error and returning null.
        if (listSpr == null || nTrackIndex < 0 || nTrackIndex >= listSpr.Count)
        {
            Debug.LogError("error 2!");
            return null;
        }
        return listSpr[nTrackIndex];
    }
    #endregion



    /// <summary>
    /// Requires LoadResources to have run first. Every lot in Main.m_aryLots gets the same lot
    /// sprite for this planet and track pair. The arrow background is shown only when the track
    /// type is neither boat nor plane.
    /// </summary>
    public void ChangeScene(int nPlanetId, int nTrackId)
    {
        _srMainBg.sprite = GetSceneMainBg(nTrackId);
        _srAirline.sprite = GetRunwaySpr(nTrackId);

        for (int i = 0; i < Main.s_Instance.m_aryLots.Length; i++)
        {
            Main.s_Instance.m_aryLots[i].SetMainSpr(GetLotSpr(nPlanetId, nTrackId));
        }


        // 箭头背景
        StartBelt.GetInstance().SetArrowBgVisible(!IsOceanOrAir(TrackId2Index(nTrackId)));
    }


    /// <summary>
    /// Finds the track type from the id's last digit, then indexes that type's colour array by
    /// planet id; e.g. track 22 with the order car, boat, plane gives index 1, type "boat" and the
    /// colour m_aryBoat[nPlanetId].
    /// </summary>
    public Color GetLotBlendEnviromentColor(int nPlanetId, int nTrackId)
    {
        int index = TrackId2Index(nTrackId);
        var szTrackType = m_aryAutoOrder[index];
        Color[] aryColor = null;
        switch (szTrackType)
        {
            case "car":
                aryColor = m_aryCar;
                break;
            case TRACK_TYPE_BOAT:
                aryColor = m_aryBoat;
                break;
            case TRACK_TYPE_PLANE:
                aryColor = m_aryPlane;
                break;
        }
        return aryColor[nPlanetId];
    }


    #region 判断是否在海上、云上行驶
    /// <summary>
    /// Takes a track index, such as one from TrackId2Index, not a track id. An out-of-range index
    /// logs an error and returns false, so it is treated like a land track.
    /// </summary>
    public bool IsOceanOrAir(int nTrackIndex)
    {
        if (nTrackIndex < 0 || nTrackIndex >= m_aryAutoOrder.Length)
        {
            Debug.LogError("nTrackIndex ERROR");
            return false;
        }
        var szTrackType = m_aryAutoOrder[nTrackIndex];
        if (szTrackType.Equals(TRACK_TYPE_BOAT) || szTrackType.Equals(TRACK_TYPE_PLANE))
        {
            return true;
        }
        return false;
    }
    #endregion


    /// <summary>
    /// On first use, instantiates the speed-up effect under the airline renderer with a local scale
    /// of 1, so it inherits that renderer's screen scale. It then shows or hides the effect and
    /// records the requested state.
    /// </summary>
    public void SetSpeedEffectVisible(bool bVisible)
    {
        if (_effectSpeed == null)
        {
            _effectSpeed = ResourceManager.GetInstance().GetTrackEffect_SpeedUp();
            _effectSpeed.transform.SetParent(_srAirline.transform);
            Vector3 vecScale = Vector3.zero;
            vecScale.x = 1;
            vecScale.y = 1;
            vecScale.z = 1;
            _effectSpeed.transform.localScale = vecScale;
        }
        if (_effectSpeed)
        {
            _effectSpeed.SetActive(bVisible);
        }
        else
        {
            Debug.LogError("speedup effect error");
        }
        m_bSpeeUp = bVisible;
    }

    /// <summary>
    /// Restarts the coin effect's scale animation, but only while SetCoinEffectVisible has marked
    /// the effect visible; before the effect has been created the flag is false, so nothing
    /// happens.
    /// </summary>
    public void TriggerEffectCoinBaseScale()
    {
        if (!m_bCoinPromote) return;
        if (_basescaleEffectCoin)
        {
            _basescaleEffectCoin.BeginScale(false, 0);
        }
    }
    /// <summary>
    /// On first use, creates the coin-promote effect under AirlineManager and copies MoneyTrigger's
    /// scale. It places the effect below MoneyTrigger: x and z follow MoneyTrigger's world
    /// position, and y is set to -1 and then lowered by 0.48 of its bound size, so a bound size of
    /// 2 gives y = -1.96. MoneyTrigger's x scale becomes the initial scale of the effect's
    /// BaseScale, so the prefab must carry a BaseScale component.
    /// </summary>
    public void SetCoinEffectVisible(bool bVisible)
    {
        if (_effectCoin == null)
        {
            _effectCoin = ResourceManager.GetInstance().GetTrackEffect_CoinPromote();
            _effectCoin.transform.SetParent(AirlineManager.GetInstance().transform);
            _effectCoin.transform.localScale = MoneyTrigger.GetInstance().transform.localScale;
            Vector3 vecPos = MoneyTrigger.GetInstance().transform.position;
            vecPos.y = -1;
            vecPos.y -= MoneyTrigger.GetInstance().GetBoundSize() * 0.48f;
            _effectCoin.transform.position = vecPos;

            m_fEffectCoinBaseScale = MoneyTrigger.GetInstance().transform.localScale.x;
            _basescaleEffectCoin = _effectCoin.gameObject.GetComponent<BaseScale>();
            _basescaleEffectCoin.m_fInitScale = m_fEffectCoinBaseScale;
        }
        if (_effectCoin)
        {
            _effectCoin.SetActive(bVisible);
        }
        else
        {
            Debug.LogError("coin-promote effect error");
        }
        m_bCoinPromote = bVisible;
    }
    private bool m_bSpeeUp;
    private bool m_bCoinPromote;
}
