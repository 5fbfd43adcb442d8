/*
 * Swaps a weapon between its card icon and its held, active form each time Switch is called.
 * Equipping sets the player's evade chance from the weapon. Unequipping resets the weapon's
 * animation flags so a later equip can attack right away.
 */
using UnityEngine;

public class SwitchWeaponManager : MonoBehaviour
{
    [SerializeField] private WeaponStatsGenerator weaponStatsGenerator;
    [SerializeField] private GameObject weapon;
    public GameObject sprite;

    private bool isHeld = false;

    public void Switch()
    {
        // Calls alternate between equip and unequip, so they must stay paired with the player's
        // actions.
        isHeld = !isHeld;
        if (isHeld)
        {
            PlayerHealth.evadeChance = weaponStatsGenerator.evadeChance;
        }
        // Any switch, in either direction, marks the weapon as purchased.
        weaponStatsGenerator.purchased = true;
        
        if (!isHeld)
        {   
            // Sets the vertical scale back to 1 and clears WeaponAnimationManager's flags. Without
            // this, Attack() could stay blocked by a flag left set when the weapon was put away
            // mid-swing.
            weapon.transform.localScale = new Vector3(weapon.transform.localScale.x, 1f, weapon.transform.localScale.z);
            WeaponAnimationManager weaponAnimationManager = weapon.GetComponent<WeaponAnimationManager>();
            weaponAnimationManager.isAttacking = false;
            weaponAnimationManager.isTransitioningAnimation = false;
            weaponAnimationManager.isStartingAnimation = false;
        }

        // The card sprite and the weapon object are always in opposite active states.
        sprite.SetActive(!isHeld);
        weapon.SetActive(isHeld);
    }
}
