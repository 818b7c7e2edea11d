using UnityEngine;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Shows both players of a room before the match, from their Photon player properties (keys as
/// OL_PanelJoinRoom writes them), and records the opponent in Context.
/// </summary>
public class OL_PanelPlayerInfo : MonoBehaviour
{
    public Hashtable playerProperties;
    public Hashtable opponentProperties;

    public Text textPlayerName;
    public Text textPlayerMedal;
    public Text textPlayerHero;
    public Image imagePlayerAvatar;
    public Text textOpponentName;
    public Text textOpponentMedal;
    public Text textOpponentHero;
    public Image imageOpponentAvatar;

    // Avatars by idAvatar, hero names by idHero.
    public Sprite[] avatarSprites;
    public string[] heroNames;

    public void SetupInfo()
    {
        Show(playerProperties, textPlayerName, textPlayerMedal, textPlayerHero);
        Show(opponentProperties, textOpponentName, textOpponentMedal, textOpponentHero);
        imagePlayerAvatar.sprite = Context.pvpPlayerAvatar;

        Context.pvpOpponentName = (string)opponentProperties["name"];
        Context.pvpOpponentAvatar = avatarSprites[(int)opponentProperties["idAvatar"]];
        Context.pvpOpponentHeroId = (int)opponentProperties["idHero"];
        Context.pvpOpponentWeaponId = (int)opponentProperties["idWeapon"];
        imageOpponentAvatar.sprite = Context.pvpOpponentAvatar;
    }

    void Show(Hashtable properties, Text textName, Text textMedal, Text textHero)
    {
        textName.text = ((string)properties["name"]).ToUpper();
        textMedal.text = properties["medal"] + string.Empty;
        textHero.text = heroNames[(int)properties["idHero"]];
    }
}
