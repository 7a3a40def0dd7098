// State of the UFO
public enum UFOStatus
{
    Empty = 0,
    Waitting,
    Running,
}
