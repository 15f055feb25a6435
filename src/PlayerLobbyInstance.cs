/// <summary>
/// The name row of a player in the LAN lobby; LobbyPlayer holds the name.
/// </summary>
public class PlayerLobbyInstance : LobbyPlayer
{
}
