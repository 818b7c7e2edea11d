/*
 * Drives one weapon slot in a weapon picker. SetData fills the slot and its level badge, and the
 * slot's toggle feeds ActiveGun. ActiveGun enlarges and highlights the chosen slot, records its id
 * as the online weapon and tells the owning panel. Deselecting only restores the scale and the
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class OL_ButtonSelectWeapon : MonoBehaviour
{
    public int id;
    public Image imagePanel;
    public Image imageGun;
    public Image gunLevelImage;
    public Sprite[] gunLevelSprite;
    public Toggle toggle;
    public Sprite spriteNormal;
    public Sprite spriteActive;
    public OL_PanelSelectWeapon panelSelectWeapon;

    void Awake()
    {
        // The toggle passes its new value, so both selecting and deselecting go through ActiveGun.
        toggle.onValueChanged.AddListener(e =>
        {
            ActiveGun(e);
        });
    }

    private void Update()
    {
    }

    public void DeActive()
    {
        toggle.interactable = false;
    }

    public void Active()
    {
        toggle.interactable = true;
    }

    public void SetData(int id, Sprite sprite, int level, bool isActive, bool isSelected)
    {
        this.imageGun.sprite = sprite;
        this.id = id;
        this.toggle.interactable = isActive;
        this.imageGun.gameObject.SetActive(isActive);

        // level indexes gunLevelSprite directly, so it must be between 0 and the array length
        // minus one.
        gunLevelImage.sprite = gunLevelSprite[level];

        // Setting isOn to true raises onValueChanged only when the toggle was off, so
        // ActiveGun(true) can run here and again on the call below.
        if (isSelected)
        {
            this.toggle.isOn = true;
        }

        ActiveGun(isSelected);
    }

    public void ActiveGun(bool isSelected)
    {
        if (isSelected)
        {
            transform.localScale = new Vector3(1.1f, 1.1f, 1f);
            imagePanel.sprite = spriteActive;

            // pvpWeaponID is written only when a slot is selected; deselecting leaves the last
            // chosen id in place.
            Context.pvpWeaponID = id;
            try
            {
                panelSelectWeapon.SelectWeapon(id);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
                throw;
            }
        }
        else
        {
            transform.localScale = Vector3.one;
            imagePanel.sprite = spriteNormal;
        }
    }
}
