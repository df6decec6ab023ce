/// <summary>
/// Backed by byte, so the values run 0 to 3 in declared order.
/// </summary>
public enum LevelStatus : byte
{
    WaweStarted,
    WaweDone,
    LastElementDone,
    Stopped
}
