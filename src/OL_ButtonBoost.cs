using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how long its boost still runs, e.g. "+10% 23:59:59", or "Not active".
/// </summary>
public class OL_ButtonBoost : MonoBehaviour
{
    public OL_ItemBoost item;
    public Text textTime;

    void OnEnable()
    {
        RefreshInfo();
    }

    void Update()
    {
        RefreshInfo();
    }

    public void RefreshInfo()
    {
        TimeSpan left = LWDataManager.GetTimeEndBoost(item.itemName) - DateTime.Now;
        if (left > TimeSpan.Zero)
        {
            // Hours are counted in full, so two days show as 48:00:00.
            textTime.text = "+" + LWDataManager.GetPercentBoost(item.itemName) + "% " + (int)left.TotalHours + ":" + left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
        }
        else
        {
            textTime.text = "Not active";
        }
    }
}
