/// <summary>
/// Vote choices Abstain, Innocent and Guilty, numbered 0 to 2.
/// </summary>
public enum Vote
{
    Abstain,
    Innocent,
    Guilty
}
