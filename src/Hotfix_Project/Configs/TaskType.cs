// 任务类型，值即任务 id（Def.eTaskId）
public enum TaskType
{
    /// <summary>
    /// Each value is a task id, so changing one changes which task it names.
    /// </summary>
    MERGE_AUTO = 101,
    WATCH_ADS = 102,
    RESET_ADV = 103,
    USE_ADMIN_SKILL = 104,
}
