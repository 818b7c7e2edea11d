using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's medal count.
/// </summary>
public class OL_PanelMedalController : MonoBehaviour
{
    public Text textMedal;

    public void SetNumberMedal(int number)
    {
        textMedal.text = number + string.Empty;
    }
}
