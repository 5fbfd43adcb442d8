/*
 * A one-shot empowered strike effect. Each enemy that enters its trigger takes three times the
 * current damage of Cyrus's weapon. The object removes itself once its animation is 90% done.
 */
using UnityEngine;

public class EmpoweredAttackAnimation : MonoBehaviour
{
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Enemy")) {
            EnemyHealth enemyHealth = other.GetComponent<EnemyHealth>();
            WeaponDamage weaponDamage = GameObject.Find("Cyrus").GetComponentInChildren<WeaponDamage>();
            // Damage is read at hit time from the first WeaponDamage under Cyrus, so it follows
            // whatever weapon is active then.
            enemyHealth.TakeDamage(weaponDamage.Damage * 3f, new Color32(219, 171, 14, 255));
        }
    }

    void Update()
    {
        if (animator != null)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f)
            {
                Destroy(gameObject);
            }
        }
    }
}
