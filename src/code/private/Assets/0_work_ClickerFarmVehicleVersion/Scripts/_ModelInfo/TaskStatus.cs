// State of a daily task
public enum TaskStatus
{
    Running = 0,
    Received = 1,
}
