// State of an energy lock (research); the value indexes the status icons
public enum EnergyLockStatus
{
    none = 0,
    locked,
    can_not_operate,
    can_operate,
    unlocking,
    can_complete,
    completed,
}
