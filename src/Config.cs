/// <summary>
/// Version numbers. Players only meet players of the same online version.
/// </summary>
public static class Config
{
    // Must stay a plain integer string: the lobby parses it into the player's properties.
    public static string _gameVersion = "1";
    // The Photon application version passed when connecting.
    public static int _onlineGameVersion = 1;
}
