using UnityEngine;

/// <summary>
/// The online menu; ShowInApp opens the shop.
/// </summary>
public class PanelOnlineController : MonoBehaviour
{
    public GameObject panelShop;

    public void ShowInApp()
    {
        panelShop.SetActive(true);
    }
}
