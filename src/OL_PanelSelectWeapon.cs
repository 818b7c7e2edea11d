using UnityEngine;

/// <summary>
/// The online weapon choice. Button i stands for weapon id i of the current hero.
/// </summary>
public class OL_PanelSelectWeapon : MonoBehaviour
{
    public OL_ButtonSelectWeapon[] buttons;
    // Gun pictures by weapon id.
    public Sprite[] gunSprites;

    void OnEnable()
    {
        int hero = LWDataManager.currentCharacter;
        int selected = Context.pvpWeaponID;
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].panelSelectWeapon = this;
            int level = LWDataManager.WeaponLevel(hero, i + string.Empty);
            // Weapon 0 is every hero's own gun and always usable; another weapon needs a level
            // above 0.
            buttons[i].SetData(i, gunSprites[i], level, i == 0 || level > 0, i == selected);
        }
    }

    /// <summary>Turns every other button's toggle off (button i is weapon i).</summary>
    public void SelectWeapon(int id)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (i != id)
            {
                buttons[i].toggle.isOn = false;
            }
        }
    }
}
