/// <summary>
/// Finding values Mafia, Unsuspicious, SerialKiller and NotASheriff, numbered 0 to 3.
/// </summary>
public enum SheriffFinding
{
    Mafia,
    Unsuspicious,
    SerialKiller,
    NotASheriff
}
