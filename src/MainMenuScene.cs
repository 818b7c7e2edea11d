using UnityEngine;

/// <summary>
/// The main menu scene's shared panels.
/// </summary>
public class MainMenuScene : MonoBehaviour
{
    public OL_PanelPlayerInfo panelPlayerInfo;
}
