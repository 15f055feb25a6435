/// <summary>
/// Action kinds, numbered 0 (mafiaOrder) to 10 (Alert) by declaration order.
/// </summary>
public enum Action
{
    mafiaOrder,
    mafiaTarget,
    RoleBlock,
    Heal,
    Witch,
    SheriffCheck,
    InformerCheck,
    Jest,
    Jail,
    SerialKill,
    Alert,
}
