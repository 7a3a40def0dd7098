// Admin colour (WorkerCfg.color): 1 blue/rare, 2 purple/epic (UIAdministrator), 3 orange/legendary.
public enum eWorkerColor
{
    Orange = 3,
}
