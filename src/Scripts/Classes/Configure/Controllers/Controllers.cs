/// <summary>
/// All fields are built on first access to Controllers. Constructing AdsController does not start
/// the ad SDK; its Init does.
/// </summary>
public class Controllers
{
    /// <summary>
    /// UFO 专用的控制器
    /// </summary>
    public static UFOController ufo = new UFOController();
    /// <summary>
    /// 统一广告控制器
    /// </summary>
    public static AdsController ads = new AdsController();
    /// <summary>
    /// 游戏设置 控制器
    /// </summary>
    public static SettingsController settings = new SettingsController();
    /// <summary>
    /// 商城 控制器
    /// </summary>
    public static MallController mall = new MallController();
    /// <summary>
    /// 任务事件控制器
    /// </summary>
    public static TriggerTipsController trigger = new TriggerTipsController();
    /// <summary>
    /// 用户行为统计事件
    /// </summary>
    public static StatsController stats = new StatsController();
}
