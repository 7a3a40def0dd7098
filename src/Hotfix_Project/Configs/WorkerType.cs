// 主管效果类型（与 AdministratorManager.eAdminFuncType 同序；值与天赋 WorkerEffectAdd 的 para 一致）
public enum WorkerType
{
    AutomobileAccelerate = 1,   // 提速
    CoinAdd = 2,                // 金币加成
    CoinTimeAdd = 3,            // 瞬时金币
    Discount = 4,               // 买车折扣
}
