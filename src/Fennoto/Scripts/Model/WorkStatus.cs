// State of an admin; same values as the unused AdministratorManager.eUisngAdminStatus
public enum WorkStatus
{
    Idle = 0,
    Casting = 1,
    Colddown = 2,
}
