/*
 * Moves a fired arrow in a straight line and lowers its damage as it flies. It is destroyed when
 * it touches a wall or after five seconds.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    [SerializeField] private WeaponDamage weaponDamage;
    private float initialDamage;
    private float startTime;
    [SerializeField] private float speed;
    private Vector3 direction = Vector3.zero;

    /// <summary>
    /// BowAnimator calls this right after spawning the arrow. It normalises the aim and turns the
    /// sprite to face it; a zero direction leaves the arrow still and unrotated.
    /// </summary>
    public void Initialize(BowAnimator bowAnimator)
    {
        Vector2 direction2D = bowAnimator.direction.normalized;
        direction = new Vector3(direction2D.x, direction2D.y, 0);

        if (direction != Vector3.zero)
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }
    }

    /// <summary>
    /// Damage stays full for the first 0.15 s, then falls linearly to half over the next 0.75 s. At
    /// 0.525 s, t is 0.5 and the multiplier is 0.75. From 0.9 s on it stays at 0.5.
    /// </summary>
    void Update()
    {
        transform.position += speed * Time.deltaTime * direction;

        if (weaponDamage != null) {
        float elapsed = Time.time - startTime;

            if (elapsed < 0.15f)
            {
                weaponDamage.Damage = initialDamage;
            }
            else
            {
                float t = Mathf.Clamp01((elapsed - 0.15f) / 0.75f);
                float multiplier = Mathf.Lerp(1f, 0.5f, t);
                weaponDamage.Damage = initialDamage * multiplier;
            }
        }
    }

    void OnTriggerStay2D(Collider2D collider) {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Walls")) {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Start runs after the spawning code has returned, so it captures the Damage that
    /// WeaponDamage.Initialize set up. The drop-off is measured from this moment.
    /// </summary>
    void Start() {
        initialDamage = weaponDamage.Damage;
        startTime = Time.time;
        Destroy(this.gameObject, 5);
    }
}
