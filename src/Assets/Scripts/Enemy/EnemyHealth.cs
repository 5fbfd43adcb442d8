/*
 * Tracks an enemy's health and reacts to hits: each hit shows its rounded damage in the hit's
 * colour, and the hit that brings health to zero or below counts one kill in RoomManager and
 * destroys the enemy. It also records status effects by name, sends lightning bolts from this
 * enemy to the nearest others and drops poison clouds where it stands.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    public float health;
    public bool isImmune;
    public string enemyType = "";
    public List<string> enemyEffects = new List<string>();

    [SerializeField] private GameObject lightningBolt;
    [SerializeField] private GameObject poisonCloud;
    [SerializeField] private TextMeshProUGUI damageText;

    private bool isDead = false;

    public void TakeDamage(float damage, Color32 color)
    {
        // Destroy takes effect later, so without this flag further hits before then would count
        // the kill again.
        if (isDead) return;

        health -= damage;
        // Colour (255, 128, 0) with damage 12.6 shows "<color=#FF8000>13</color>".
        damageText.text = $"<color=#{color.r:X2}{color.g:X2}{color.b:X2}>{Mathf.RoundToInt(damage)}</color>";

        if (health <= 0)
        {
            isDead = true;
            RoomManager.enemiesKilled++;
            Destroy(gameObject);
        }
    }

    // Affixes name an effect ("bleed"); the enemy records the status it is in ("bleeding").
    public void ApplyEffects(List<string> effects)
    {
        foreach (string effect in effects)
        {
            string status = effect switch
            {
                "bleed" => "bleeding",
                "chill" => "chilled",
                "burn" => "burning",
                "poison" => "poisoned",
                _ => effect
            };
            if (!enemyEffects.Contains(status)) enemyEffects.Add(status);
        }
    }

    public void ChainLightning(float damage, float count)
    {
        // count is truncated, so 2.9 sends bolts to the two nearest other enemies; with fewer
        // enemies left, fewer bolts go out.
        IEnumerable<EnemyHealth> nearest = FindObjectsByType<EnemyHealth>(FindObjectsSortMode.None)
            .Where(enemy => enemy != this)
            .OrderBy(enemy => (enemy.transform.position - transform.position).sqrMagnitude)
            .Take((int)count);

        foreach (EnemyHealth enemy in nearest)
        {
            GameObject bolt = Instantiate(lightningBolt, transform.position, Quaternion.identity);
            bolt.GetComponent<LightningBoltAnimation>().Initialize(enemy.gameObject, damage);
        }
    }

    public void SpawnPoisonCloud()
    {
        Instantiate(poisonCloud, transform.position, Quaternion.identity);
    }
}
