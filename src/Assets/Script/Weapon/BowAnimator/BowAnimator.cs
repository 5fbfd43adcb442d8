/*
 * Aims the bow and fires arrows. Each frame, Update points the bow at the mouse, or, when the
 * "MouseDisabled" preference is non-zero, at the nearest object on the Enemy layer. The shared
 * direction vector is both the bow's aim and the flight direction each spawned arrow copies.
 * PlayAnimation only starts a shot from the idle state, and the arrow appears 0.34 s into the draw
 * animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BowAnimator : MonoBehaviour, IWeapon
{
    public Animator animator;
    [SerializeField] private GameObject arrow;
    [SerializeField] private WeaponStatsGenerator weaponStatsGenerator;
    private Transform cyrus;

    public Vector3 direction;

    /// <summary>
    /// A shot only starts from BowIdle, so repeated calls during a draw do not fire extra arrows.
    /// </summary>
    public void PlayAnimation()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("BowIdle"))
        {
            animator.CrossFade("BowDraw", 0f);
            StartCoroutine(SpawnArrow());
        }
    }

    private IEnumerator SpawnArrow() {
        yield return new WaitForSeconds(0.34f);
        // The arrow spawns half a unit ahead along the aim. It is wired to this bow's stats before
        // Arrow.Initialize copies the current direction.
        GameObject arrowObject = Instantiate(arrow, transform.position + direction * 0.5f, Quaternion.identity);
        WeaponDamage weaponDamage = arrowObject.GetComponent<WeaponDamage>();
        weaponDamage.weaponStatsGenerator = weaponStatsGenerator;
        weaponDamage.Initialize();
        arrowObject.GetComponent<Arrow>().Initialize(this);
    }

    void Start() {
        cyrus = GameObject.Find("Cyrus").transform;
    }

    void Update()
    {
        // If the preference key was never set, GetInt returns 0, so mouse aiming is the default.
        if (PlayerPrefs.GetInt("MouseDisabled") == 0)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0f;
            direction = (mousePos - transform.position).normalized;

            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            // When Cyrus is mirrored (x scale below 1) the sprite's angle turns by 180 degrees.
            // direction is left as it is, so arrows still fly toward the target.
            if (cyrus.localScale.x < 1) angle += 180f;  

            transform.rotation = Quaternion.Euler(0, 0, angle);
        }
        else
        {
            // This scans every object in the scene each frame and compares squared distances,
            // which avoids square roots. The smallest one wins, and on ties the first found is
            // kept.
            GameObject[] allObjects = GameObject.FindObjectsByType<GameObject>(FindObjectsSortMode.None);
            GameObject nearestEnemy = null;

            float nearestDistSqr = float.MaxValue;

            foreach (GameObject obj in allObjects)
            {
                if (obj.layer == LayerMask.NameToLayer("Enemy"))
                {
                    float distSqr = (obj.transform.position - transform.position).sqrMagnitude;
                    if (distSqr < nearestDistSqr)
                    {
                        nearestDistSqr = distSqr;
                        nearestEnemy = obj;
                    }
                }
            }

            if (nearestEnemy != null){
                direction = (nearestEnemy.transform.position - transform.position).normalized;
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

                if (cyrus.localScale.x < 1) angle += 180f;  

                transform.rotation = Quaternion.Euler(0, 0, angle);
            }
            else {
                // With no enemy present, the bow aims straight along Cyrus's facing, +1 or -1 on
                // x, and its rotation is reset.
                float s = Mathf.Sign(cyrus.localScale.x);
                direction = new Vector3(s, 0f, 0f);
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
        }
    }
}
