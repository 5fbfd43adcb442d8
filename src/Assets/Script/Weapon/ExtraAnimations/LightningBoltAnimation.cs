/*
 * A homing lightning bolt that chases one enemy, hits only that enemy, and expires after a set
 * lifetime.
 */
using UnityEngine;

public class LightningBoltAnimation : MonoBehaviour
{
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private GameObject lightningHit;
    private GameObject targetEnemy;
    public float speed;
    public float lifetime;
    private float timer;
    private float damage;

    /// <summary>
    /// Call this right after Instantiate. lifetime must already be set, because the countdown
    /// starts from it here.
    /// </summary>
    public void Initialize(GameObject enemy, float Damage)
    {
        targetEnemy = enemy;
        timer = lifetime;
        damage = Damage;
    }

    void Update()
    {
        timer -= Time.deltaTime;

        // The bolt is removed when its time runs out or the target has been destroyed, so it never
        // flies on with no target.
        if (timer <= 0)
        {
            Destroy(gameObject);
            return;
        }

        if (targetEnemy == null)
        {
            Destroy(gameObject);
            return;
        }

        // Velocity is steered toward the target every frame and the sprite is turned to match. A
        // zero velocity skips the rotation update.
        Vector2 direction = (targetEnemy.transform.position - transform.position).normalized;
        rb.linearVelocity = direction * speed;

        if (rb.linearVelocity != Vector2.zero)
        {
            float angle = Mathf.Atan2(rb.linearVelocity.y, rb.linearVelocity.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Colliders other than the target's are ignored. On the target the bolt is always
        // destroyed, but the hit effect and damage only happen if the target has EnemyHealth.
        if (other.gameObject == targetEnemy)
        {
            if (other.TryGetComponent<EnemyHealth>(out EnemyHealth enemyHealth))
            {
                Instantiate(lightningHit, other.transform.position, Quaternion.identity);
                enemyHealth.TakeDamage(damage, new Color32(73, 255, 255, 255));
            }
            Destroy(gameObject);
        }
    }
}
