using UnityEngine;

/// <summary>
/// The player's profile; avatarSprite holds the avatars by LWDataManager.IdAvatar.
/// </summary>
public class OL_PanelProfile : MonoBehaviour
{
    public Sprite[] avatarSprite;
}
