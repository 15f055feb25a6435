/// <summary>
/// Alignment values, numbered 0 (None) to 6 (Draw) by declaration order.
/// </summary>
public enum Alingment
{
    None,
    Mafia,
    Town,
    SerialKiller,
    Witch,
    Arsonist,
    Draw
}
