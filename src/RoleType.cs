/// <summary>
/// Role kinds with explicit numbers 0 to 19; AddRole sends these numbers to the server, and
/// OnUpdateRoleList skips None entries.
/// </summary>
public enum RoleType
{
    None, //required by the setrole
    //mafia
    Godfather = 1,
    Mafioso = 2,
    Barman = 3,
    Informer = 4,
    //Town
    Sheriff = 5,
    Doctor = 6,
    Jailor = 7,
    Escort = 8,
    Civillian = 9,
    Jester = 10,
    Witch = 11,
    RandomTown = 12,
    RandomMafia = 13,
    NeutralEvil = 14,
    NeutralInnocent = 15,
    SerialKiller = 16,
    Arsonist = 17,
    Veteran = 18,
    Guard = 19
}
