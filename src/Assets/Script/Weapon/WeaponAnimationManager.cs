/*
 * Connects attack input to the weapon's animator and hitbox. Attack calls WeaponDamage.NewAttack,
 * sets isAttacking and plays the weapon's next animation step, unless a starting or transition
 * flag is set. The public enable and disable methods set those flags. Update keeps the
 * BoxCollider2D enabled only while isAttacking is true, so DisableDamage ends the hitbox on the
 * next frame.
 */
using UnityEngine;

public class WeaponAnimationManager : MonoBehaviour
{
    /// <summary>
    /// The Inspector field must hold a component that implements IWeapon. Awake casts it, and
    /// weapon stays null otherwise.
    /// </summary>
    public MonoBehaviour IWeaponReference;
    private IWeapon weapon;
    private BoxCollider2D weaponCollider;

    public bool isAttacking = false;
    public bool isTransitioningAnimation = false;
    public bool isStartingAnimation = false;
    /// <summary>
    /// Static, so every weapon instance shares one rotate lock.
    /// </summary>
    public static bool disableRotate = false;

    private WeaponDamage weaponDamage;

    void Awake()
    {
        weapon = IWeaponReference as IWeapon;
        weaponDamage = GetComponent<WeaponDamage>();
        weaponCollider = GetComponent<BoxCollider2D>();
    }

    public void DisableDamage()
    {
        isAttacking = false;
    }

    public void Attack()
    {
        // Attacks are dropped while either flag is set, which keeps inputs from cutting into a
        // swing's start or its return to idle.
        if (isStartingAnimation || isTransitioningAnimation) return;

        weaponDamage.NewAttack();

        isAttacking = true;
        weapon.PlayAnimation();
    }

    /// <summary>
    /// This flips the flag rather than setting it, so calls must come in pairs to start and end the
    /// blocked window.
    /// </summary>
    public void StartingSwingAnimation() {
        isStartingAnimation = !isStartingAnimation;
    }

    public void EnableTransitionToIdle()
    {
        isTransitioningAnimation = true;
    }

    public void DisableTransitionToIdle()
    {
        isTransitioningAnimation = false;
    }

    public void DisableRotate()
    {
        disableRotate = true;
    }

    public void EnableRotate()
    {
        disableRotate = false;
    }

    /// <summary>
    /// The collider follows isAttacking each frame. Objects without a BoxCollider2D are skipped.
    /// </summary>
    void Update() {
        if (weaponCollider == null) return;
        if (isAttacking)
        {
            weaponCollider.enabled = true;
            return;
        }
        weaponCollider.enabled = false;
    }
}
