// 任务表现形式
public enum TaskEffectType
{
    None = 0,
    Daily = 1,  // 每日计数任务
}
