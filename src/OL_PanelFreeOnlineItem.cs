/*
 * Lets the player pick a free boost on entering multiplayer or challenge mode. Each Select method
 * grants one item's boost percentage for a day. Every OL_ButtonBoost in the scene then refreshes
 * its info.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OL_PanelFreeOnlineItem : MonoBehaviour
{    
    public Text textWelcome;
    public OL_ItemBoost itemBoostDamage;
    public OL_ItemBoost itemBoostFirerate;
    public OL_ItemBoost itemBoostCritical;
    
    void Start()
    {
        string mode = Context.idOnlineMode == 2 ? "Challenge mode" : "Multiplayer mode";
        textWelcome.text = "Welcome to " + mode;
    }

    void Update()
    {
    }

    public void SelectBoostDamage()
    {
        // Subtracting two Now readings gives one day, give or take the time between the calls.
        TimeSpan ts = DateTime.Now.AddDays(1) - DateTime.Now;
        LWDataManager.AddTimeEndBoost(itemBoostDamage.itemName, itemBoostDamage.percentBoost, ts);
        RefreshInfo();
    }

    public void SelectBoostCritical()
    {
        TimeSpan ts = DateTime.Now.AddDays(1) - DateTime.Now;
        LWDataManager.AddTimeEndBoost(itemBoostCritical.itemName, itemBoostCritical.percentBoost, ts);
        RefreshInfo();
    }

    public void SelectBoostFirerate()
    {
        TimeSpan ts = DateTime.Now.AddDays(1) - DateTime.Now;
        LWDataManager.AddTimeEndBoost(itemBoostFirerate.itemName, itemBoostFirerate.percentBoost, ts);
        RefreshInfo();
    }

    private void RefreshInfo()
    {
        // FindObjectsOfType returns only active boost buttons, so inactive ones keep their old
        // info.
        OL_ButtonBoost[] buttonBoosts = FindObjectsOfType<OL_ButtonBoost>();
        for (int i = 0; i < buttonBoosts.Length; i++)
        {
            buttonBoosts[i].RefreshInfo();
        }
    }
}
