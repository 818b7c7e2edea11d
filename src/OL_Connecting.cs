using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// The connecting screen shown while a match is sought; carries the player's properties to the
/// room.
/// </summary>
public class OL_Connecting : MonoBehaviour
{
    public OL_PanelPlayerInfo panelHeroInfo;

    /// <summary>
    /// Puts the player's values on the Photon player under the keys the opponent reads (those of
    /// OL_PanelJoinRoom, plus "url" for the avatar picture) and hands them to panelHeroInfo.
    /// </summary>
    public void SetPlayerProperties(int idHero, int heroLife, int idWeapon, int weaponLevel, string name, string idFB, int idAvatar, string url, int numberMedal, int onlineVersion, string map, int boostDamage, int boostFirerate, int boostCritical)
    {
        Hashtable properties = new Hashtable()
        {
            {"idHero", idHero},
            {"heroLife", heroLife},
            {"idWeapon", idWeapon},
            {"weaponLevel", weaponLevel},
            {"name", name},
            {"idFB", idFB},
            {"idAvatar", idAvatar},
            {"url", url},
            {"medal", numberMedal},
            {"online_version", onlineVersion},
            {"map", map},
            {Context.BOOST_DAMAGE, boostDamage},
            {Context.BOOST_CRITICAL, boostCritical},
            {Context.BOOST_FIRERATE, boostFirerate}
        };
        PhotonNetwork.player.SetCustomProperties(properties);
        panelHeroInfo.playerProperties = properties;
    }
}
