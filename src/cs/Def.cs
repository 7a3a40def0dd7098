/*
 * Collects shared constants, enums and small data structs: notification timing, smart-recommend
 * parameters, and ids for guides, tasks, ads, stats and text entries. The class is a MonoBehaviour
 * with empty Start and Update, and its members are used through the type as constants, nested
 * enums and structs. IsInfoIdValid treats only positive ids as valid message ids.
 */
using UnityEngine;

public class  Def : MonoBehaviour
{
    public const int SMART_RECOMMEND_LOW_LEVEL_OFFSET = 1;//低等级点位偏差 >=；    1-9 09-19 21-29
    public const int SMART_RECOMMEND_ODD_COUNT = 3;//3 6 9
    public const int SMART_RECOMMEND_EVEN_COUNT = 4;//4 7
    /// <summary>
    /// Equals 24 * 3600.
    /// </summary>
    public const int SEC_OF_ONE_DAY = 86400;
    public const int MAX_NOTIFY_ONE_DAY = 2;
    /// <summary>
    /// Evaluates to 28800 seconds, which is eight hours.
    /// </summary>
    public const int INTERVAL_BETWEEN_NOTIFY = 8 * 3600;
    /// <summary>
    /// Read as hour and minute pairs, START gives 8:30 and END gives 22:30.
    /// </summary>
    public const int START_TIME_HOUR = 8;
    public const int START_TIME_MIN = 30;
    public const int END_TIME_HOUR = 22;
    public const int END_TIME_MIN = 30;
    public const int INVALID_POPO_VALUE = -1;
    
    /// <summary>
    /// Implicit values are coin 0, speed 1 and off 2.
    /// </summary>
    public enum eBuffType
    { 
        coin = 0,
        speed,
        off,
    }

    public enum eUfoStatus
    { 
        none = 0,
        appear,
        move,
        leave,
    }

    /// <summary>
    /// Members after none take 1 through 7 in order, ending with admin_speed = 7.
    /// </summary>
    public enum ePromoteType
    { 
        none = 0,
        item_coin,
        item_speed,
        ads,
        track,
        science,
        admin_coin,
        admin_speed,
    }

    public enum eAutoBaseScaleType
    {
        recommend_buy = 0,//推荐赛车
        merge_succeeded = 1, //合成成功
    }

    public struct  PromoteBuffDetail
    {
        public ePromoteType eType;
        public float fPromote;
        public double dLeftTime;
    }

    public struct UseCashData
    {
        public int num;
    }

    public struct sPromoteDetail
    {
        public float fPromote;
        public string szIdList;
    }

    /// <summary>
    /// IsInfoIdValid treats this value as invalid.
    /// </summary>
    public const int INVALID_INFO_ID = 0;//0表示无有效的消息id， > 0表示id

    /// <summary>
    /// Zero and every negative id return false.
    /// </summary>
    static public bool IsInfoIdValid(int nId)
    {
        return nId > 0;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Declared as a mutable static field rather than a const, so its value can change at run time.
    /// </summary>
    static public int Pre_Group_Item_Number = 3;

    public struct sTimeStamp
    {
        public ePromoteType type;
        public int id;
        public System.DateTime dt;
        public string desc;
    }

    public struct sSmartRecommendNode
    {
        public int nAutoId;
        public double dCostForUpgradeToTheHighLevel;
        public int nLevel;
        public double dCurPrice;
    };

    /// <summary>
    /// count is 3, the number of box kinds declared before it.
    /// </summary>
    public enum eBoxType
    {
        drop_box = 0,//广告掉落宝箱
        buy_box,//购买宝箱
        diamond_box, //钻石宝箱
        count
    }

    /// <summary>
    /// count is 4, the number of bubble kinds declared before it.
    /// </summary>
    public enum ePopoType
    {
        energy_unlock_can_operate = 0,//1801 可解锁
        energy_unlock_can_complete, //1801 可生成
        free_auto, //601 可购买赛车
        discount, //门店优惠
        count, 
    }

    public struct NotifyNode
    {
        public eNotifyType type;
        public System.DateTime time;
        public int nParam;
    }
    /// <summary>
    /// Implicit values run from energy_completed 0 to long_time_no_login 3.
    /// </summary>
    public enum eNotifyType
    {
        energy_completed,//能量池生成完毕
        adventure_completed, //探险完成
        mainland_ads_end, //主城广告结束
        long_time_no_login, //长时间未登录
    }
    public enum eCoinFlyType
    {
        admin_interval_gain_coin,//干员领取金币动画（图标）
        collect_offline_profit, //领取离线收益（飞进文字） ,
    }
    public enum eUIEffectType
    {
        none = 0,
        speed_up,
        collect_coins,
        ufo_gain,
    }
    /// <summary>
    /// none is already 0, so the explicit 1 on the next member continues the sequence and
    /// buy_talent_point becomes 2.
    /// </summary>
    public enum eUseCashType
    {
        none,
        collect_cur_track_offline = 1,//领取离线收益 
        buy_talent_point,//购买天赋点
    }

    /// <summary>
    /// Members follow 101 in order: watch_ads 102, finish_adventure 103 and use_admin_skill 104.
    /// </summary>
    public enum eTaskId
    {
        merge_auto = 101,//合成自动售货机
        watch_ads,//观看广告
        finish_adventure,//完成探险
        use_admin_skill,//使用干员技能
    }

    public enum eScaleEndType
    { 
        none = 0,
        adventure_reward_show,//探险结束，可领取奖励
        common_reward, // 统一的奖励弹出口, 传gamedef.eRewardShowType
        fresh_guide_finger_click, //新手点击赛道, 转动手指
        special_scale, //咨询界面特殊出发缩放结束
    }
    /// <summary>
    /// Implicit values are locked 0, unocked 1 and cur 2.
    /// </summary>
    public enum eBigMapTrackStatus
    {
        locked,
        unocked,
        cur,
    }

    public enum eGuideId
    { 
        none = 0,
        first_in = 101,
        free_auto = 401,
        ufo = 601,
        merge_and_drag = 1501,
        energy_unlock = 1801,
    }

    public enum eTrackEffectType
    {
        none = 0,
        coin,
        speed,
    }

    /// <summary>
    /// After the two explicit values the rest follow on: collect_cur_track_offline 2,
    /// collect_all_tracks_offline 3, reduce_adventure_time 4 and promote_cur_planet 5.
    /// </summary>
    public enum eAdsType
    { 
        promote_one_planet = 0,//按星球数计算广告，然后随机一个星球添加buff
        promote_all_planets = 1,//按星球数计算广告，然后给所有星球加速
        collect_cur_track_offline, //收集当前赛道离线收益
        collect_all_tracks_offline, //收集所有赛道离线收益
        reduce_adventure_time, //减少探险时间
        promote_cur_planet, //给当前星球加速
    }

    // Text ids (Configures.GetInfo) of the planet and track operations
    public enum eInfo
    {
        planet_op_1 = 14101,//赛道解锁成功
        planet_op_2 = 14102,//已在该赛道
        planet_op_3 = 14103,//赛道已解锁
        planet_op_4 = 14104,//未解锁
        planet_op_5 = 14105,//{0}不足
        planet_op_7 = 14107,//先解锁{0}的所有赛道
        planet_op_8 = 14108,//星球未解锁
        planet_op_10 = 14110,//先解锁{0}
        common_102 = 14202,//在线中
        common_103 = 14203,//总计
    }

    // Stats ids (Configures.stats) of unlocks
    public static class StatsType
    {
        public const int planet_unlock = 17001;
        public const int track_unlock = 17002;
    }

    // Parameter of AdsManager.WatchAds(AdsData, callback)
    public struct AdsData
    {
    }
}
