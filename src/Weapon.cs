/*
 * Abstract base driven by WeaponManager: subclasses fire in Shot, handle per-frame input in
 * WeaponUpdate, report IsAvailable and restore ammo in RefillWeapon.
 */
using UnityEngine;

public abstract class Weapon : MonoBehaviour
{
    public enum WeaponType
    {
        Pistol = 0,
        Gun = 1,
        Shotgun = 2,
        GrenadeLauncher = 3,
        Minigun = 4
    }

    public WeaponType Type;

    #region Properties
    public int MaxAmmo;
    public int currentAmmo;

    public bool InfiniteAmmo;

    public abstract bool IsAvailable { get; }
    #endregion

    #region Methods
    public abstract void Shot();
    public abstract void WeaponUpdate();

    public abstract void RefillWeapon();
    #endregion
}
