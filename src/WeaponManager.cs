/*
 * Holds the player's weapons and their UI. Each frame it runs only the selected weapon's
 * WeaponUpdate, then refreshes each button's interactable state and ammo bar. WeaponButtons,
 * WeaponIcons, WeaponsLoaderGui and both sprite lists share WeaponList's indexes, so each needs an
 * entry for every weapon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponManager : MonoBehaviour
{
    public Weapon[] WeaponList;
    public Weapon CurrentWeapon
    {
        get { return WeaponList[currentWeapon]; }
    }

    //GUI stuff
    public Image[] WeaponsLoaderGui;
    public Button[] WeaponButtons;
    public Image[] WeaponIcons;
    public List<Sprite> WeaponIconSource;
    public List<Sprite> WeaponIconSelected;
    /// <summary>
    /// Starts at 0, so slot 0 is selected at start.
    /// </summary>
    private int currentWeapon;
    void Start()
    {
        transform.root.GetComponentInChildren<IKManager>().enabled = true;
    }

    public void UnlimitedAmmo()
    {
        for (int i = 0; i < WeaponList.Length; i++)
        {
            WeaponList[i].InfiniteAmmo = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        WeaponList[currentWeapon].WeaponUpdate();
        RefreshGui();
    }

    public void EquipWeapon(int index)
    {
        // Choosing the current slot or an unavailable weapon changes nothing.
        if (currentWeapon == index) return;

        if(WeaponList[index].IsAvailable)
        {
            WeaponList[currentWeapon].gameObject.SetActive(false);
            WeaponIcons[currentWeapon].sprite = WeaponIconSource[currentWeapon];
            WeaponButtons[currentWeapon].transform.localScale = Vector3.one;

            currentWeapon = index;
            WeaponList[currentWeapon].gameObject.SetActive(true);
            WeaponIcons[currentWeapon].sprite = WeaponIconSelected[currentWeapon];
            WeaponButtons[currentWeapon].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }
    }

    private void RefreshGui()
    {
        for (int i = 0; i < WeaponList.Length; i++)
        {
            WeaponButtons[i].interactable = WeaponList[i].IsAvailable;
            if (WeaponList[i].MaxAmmo != 0 && WeaponList[i].currentAmmo != 0)
            {
                // This equals currentAmmo/MaxAmmo, so 4 of 10 rounds fills 0.4 of the bar. A zero
                // on either side shows an empty bar.
                WeaponsLoaderGui[i].fillAmount = 1 / ((float)WeaponList[i].MaxAmmo / (float)WeaponList[i].currentAmmo); 
            }
            else
            {
                WeaponsLoaderGui[i].fillAmount = 0;
            }
        }
    }

    public void UnlockWeapon(int index)
    {
        // Unlocking only refills ammo, which also makes a limited weapon available again.
        WeaponList[index].RefillWeapon();
    }
}
