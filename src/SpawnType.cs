/// <summary>
/// Byte-backed enum whose three values take 0, 1 and 2 in declared order.
/// </summary>
public enum SpawnType : byte
{
    Same,
    Increased,
    Randomly
}
