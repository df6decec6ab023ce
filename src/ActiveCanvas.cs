/// <summary>
/// Byte-backed canvas states; UITouch starts the game only while GameManager.activeCanvas equals
/// Start.
/// </summary>
public enum ActiveCanvas : byte
{
    None,
    Start,
    ReStart
}
