/*
 * Runs the coin point that planes pass. Each valid pass credits the plane's per-round gain to the
 * current planet, queues small coin sprites, pops a large value label, fires eventOnTriggerMoney,
 * vibrates and plays a sound. Update releases the coin queue at most one sprite per 0.05 seconds
 * and advances a small state machine that drives the dps panel's coin scaling. BeiginSpecialScale
 * arms that machine with a count of five, and TriggerSpecailScale counts it down, telling the
 * panel to continue or end.
 */
using UnityEngine;


public class MoneyTrigger : MonoBehaviour {

    public SpriteRenderer _srMain;

    public delegate void delegateOnTriggerMoney();
    public event delegateOnTriggerMoney eventOnTriggerMoney;

    ////////////// 基础缩放控制 - 无论点击与否都大小不改变 //////////////
    public BaseScale _baseScale;      // 用于自身点击缩放控制
    public BaseScale _baseScaleCointCounter; // 用于UI上计数动画文本缩放控制
    public BaseScale _basescaleSpecial; // 特殊缩放模式 -- 不能和BaseScale同时使用（执行时注意关闭普通模式）
    int m_nSpecialScaleStatus = 0;  // 状态--当为0时不执行动作（游戏省电），为1时执行
    int m_nSpecialScaleCount = 0;   // 执行次数
    float m_fSpecialScaleTimeElapse = 0.0f; // 用于辅助事件控制

    // Use this for initialization
    void Start () {
		
	}

    ///////////////// 生成内容 /////////////////////
    public GameObject _goContainerJinBi;    // 存放金币的容器
    public GameObject _goContainerRichJinBi;    // 存放大块金币的容器
    int m_nJinBiNumToGenerate = 0;

    public Vector2 m_vecTiaoZiPos;
    float m_fTimeElapse = 0.0f;
    // Update is called once per frame
    void Update () {
        GenerateJinBi();
        SpecialScaleLoop();
    }

    public float GetBoundSize()
    {
        return _srMain.bounds.size.y;
    }

    /// <summary>
    /// Each call uses up one of the five counts set by BeiginSpecialScale. Calls one to four ask
    /// the panel to begin again; the fifth brings the count to 0 and ends it.
    /// </summary>
    public void TriggerSpecailScale()
    {
        m_nSpecialScaleCount--;
        
        if(m_nSpecialScaleCount <= 0)
        {
            // 结束
            { UIDpsMain ui = UIManager.GetInstance().GetUI(UIManager.eUIId.dps_panel) as UIDpsMain; ui.EndCoinSpecialScale(); };
        }
        else
        {
            // 继续
            { UIDpsMain ui = UIManager.GetInstance().GetUI(UIManager.eUIId.dps_panel) as UIDpsMain; ui.BeginCoinSpecialScale(); };
        }

    }

    public Vector3 GetTriggerPointAbsolutePos()
    {
        return transform.position;
    }

    /// <summary>
    /// Scratch vector reused to give each spawned coin a scale of (4, 4, 1).
    /// </summary>
    static Vector3 vecTempScale;

    public void TriggerMoney(Plane plane)
    {
        // 如果不是正常状态则返回
        if (plane.GetPlaneStatus() != Main.ePlaneStatus.running_on_airline) return;
        // Only planes running on the airline get this far. The scale pulse, track shake and coin
        // queue start before the gain is known, so they run even when the gain turns out to be
        // zero.
        _baseScale.BeginScale(false, 0.0f);
        // 同时触发TrackEffect里的震动
        TrackEffectManager.GetInstance().TriggerScale();

        // 金币数目追加
        {
            // Tops up the queue by 10 only while it is under 10, so it never exceeds 19; e.g. 0
            // becomes 10, 7 becomes 17, and 12 stays 12.
            if (m_nJinBiNumToGenerate < 10)
            {
                m_nJinBiNumToGenerate += 10;
                
            }
        }

        // 金币计算 - 当点击触发时计算      
        double dGain = plane.GetRealtimeGainPerRound();

        if(dGain <= 0.0f)
        {
            return;
        }

        // 计算当前轨道签入中的所有财富
        AccountSystem.GetInstance().IncCoin(MapManager.GetInstance().GetCurPlanet().GetId(), dGain);
        // 大块金币显示 - 当点击触发时获得
        if (dGain > 0.0)
        {
            RichTiaoZi _richTZ = ResourceManager.s_Instance.NewRichTiaoZi().GetComponent<RichTiaoZi>();
            // Parents the label to the singleton's container, which is not necessarily this
            // instance's.
            _richTZ.transform.SetParent(s_Instance._goContainerRichJinBi.transform);
            _richTZ.SetInitScale(8.0f);
            _richTZ.SetMaxScale(12.0f);
            _richTZ.SetPos(m_vecTiaoZiPos);
            _richTZ.SetStartPos(m_vecTiaoZiPos);
            _richTZ.Begin();
            _richTZ.SetValue(dGain);
            _richTZ.SetIcon(ResourceManager.s_Instance.GetCoinSpriteByPlanetId(MapManager.s_Instance.GetCurPlanet().GetId()));
        }

        // 回调
        if (eventOnTriggerMoney != null)
        {
            eventOnTriggerMoney();
        }

        // 手机震动
        IntenseVibration.Instance.Vibrate(2);

        //音效
        AudioManager.s_Instance.PlaySE(AudioManager.eSE.e_trigger_money);
    }

    void GenerateJinBi()
    {
        // Spawns at most one coin per frame and resets the timer instead of carrying leftover
        // time. At 30 fps (about 0.033 s per frame) a coin appears every second frame, about 15
        // per second, so 10 queued coins take roughly two thirds of a second.
        if (this.m_nJinBiNumToGenerate <= 0.0f) return;

        m_fTimeElapse += Time.deltaTime;
        if (m_fTimeElapse < 0.05) return;
        m_fTimeElapse = 0.0f;

        // 创建金币精灵
        TiaoZiJinBi _TZJB = ResourceManager.s_Instance.NewJinBi().GetComponent<TiaoZiJinBi>();

        _TZJB.transform.SetParent(s_Instance._goContainerJinBi.transform);

        vecTempScale.x = vecTempScale.y = 4.0f;
        vecTempScale.z = 1.0f;
        _TZJB.transform.localScale = vecTempScale;
        _TZJB.Begin(6.0f, 9.0f, 0.2f);
        _TZJB.SetSpr(ResourceManager.s_Instance.GetCoinSpriteByPlanetId(MapManager.s_Instance.GetCurPlanet().GetId()));
        _TZJB.SetPos(m_vecTiaoZiPos);

        m_nJinBiNumToGenerate--;
    }

    // --------- 特殊缩放----------------------

    void SpecialScaleLoop()
    {
        // Status 0 is idle. Status 1 waits 0.5 seconds after BeiginSpecialScale and then asks the
        // panel to begin; status 2 only accumulates time here.
        if (m_nSpecialScaleStatus == 0) return;
        m_fSpecialScaleTimeElapse += Time.deltaTime;
        // 间隔0.5s触发
        if(m_nSpecialScaleStatus == 1)
        {
            if(m_fSpecialScaleTimeElapse >= 0.5f)
            {
                m_fSpecialScaleTimeElapse = 0.0f;
                m_nSpecialScaleStatus = 2;
                { UIDpsMain ui = UIManager.GetInstance().GetUI(UIManager.eUIId.dps_panel) as UIDpsMain; ui.BeginCoinSpecialScale(); };
            }
        } 
    }

    void EndSpecialScale()
    {
        m_nSpecialScaleStatus = 0;
        { UIDpsMain ui = UIManager.GetInstance().GetUI(UIManager.eUIId.dps_panel) as UIDpsMain; ui.SetCoinSpecialScale(false); };
    }

    private bool IsSpecialScale()
    {
        return (m_nSpecialScaleStatus > 0);
    }

    /// <summary>
    /// Resets the timer and the count and switches the panel into special-scale mode. The first
    /// begin request follows 0.5 seconds later from SpecialScaleLoop.
    /// </summary>
    public void BeiginSpecialScale()
    {
        // 初始化参数
        m_fSpecialScaleTimeElapse = 0.0f;
        m_nSpecialScaleCount = 5;
        m_nSpecialScaleStatus = 1;
        { UIDpsMain ui = UIManager.GetInstance().GetUI(UIManager.eUIId.dps_panel) as UIDpsMain; ui.SetCoinSpecialScale(true); };
    }


    // 实例本身
    public static MoneyTrigger s_Instance = null;

    private void Awake()
    {
        s_Instance = this;
    }

    public static MoneyTrigger GetInstance()
    {
        return s_Instance;
    }

}
