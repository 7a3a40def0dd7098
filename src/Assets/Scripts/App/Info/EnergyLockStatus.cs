// State of an energy lock (research); the value indexes the status icons
public enum EnergyLockStatus
{
    none = 0,
    can_not_operate,
    can_operate,
    locked,
    unlocking,
    can_complete,
    completed,
}
