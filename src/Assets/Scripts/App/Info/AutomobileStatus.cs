// Saved state of a vehicle: on a lot, running round the track, or still in its box
public enum AutomobileStatus
{
    Idle = 0,
    Running = 1,
    Box = 2,
}
