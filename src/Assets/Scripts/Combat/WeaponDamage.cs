/*
 * Applies a weapon's hits to enemies, using the stats and affixes of a WeaponStatsGenerator. The
 * generator calls Initialize after it recomputes damage, which copies per-hit damage and attack
 * length here, and each swing must begin with NewAttack. While the animation manager reports an
 * attack, each overlap with an enemy-layer collider is handled once per swing. That hit becomes a
 * damage multiplier, rolled effects, chain lightning and a hit color, which are passed to
 * EnemyHealth. Empowerment is a flag that an affix roll raises and the next hit consumes through
 * two coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponDamage : MonoBehaviour
{
    public float Damage { get; set; }

    public float AttackDuration { get; private set; }

    // Tracks if enemy has been hit this attack
    public HashSet<EnemyHealth> enemiesHitThisAttack = new HashSet<EnemyHealth>();
    public WeaponStatsGenerator weaponStatsGenerator;

    public bool SpeedBoost { get; private set; }
    public bool BelowHalfHealthBoost { get; private set; }

    private bool empowered;
    private bool empowerCooldown;
    private GameObject empoweredIcon;

    public Animator animator;
    private WeaponAnimationManager animationManager;
    private PlayerMovement playerMovement;

    private void Start()
    {
        playerMovement = GameObject.Find("Cyrus").GetComponent<PlayerMovement>();
        animationManager = GetComponent<WeaponAnimationManager>();
    }

    public void Initialize()
    {
        Damage = weaponStatsGenerator.trueDamage;
        // Frames are counted at 60 per second, so 30 attack frames give 0.5 seconds.
        AttackDuration = weaponStatsGenerator.attackFrames / 60;
        SpeedBoost = false;
        BelowHalfHealthBoost = false;

        // Only these two affix types set flags here; all other affixes are read on each hit in
        // OnTriggerStay2D.
        foreach (var affix in weaponStatsGenerator.affixes)
        {
            if (affix.type == AffixType.OnKillSpeedBoost) SpeedBoost = true;
            else if (affix.type == AffixType.BelowHalfHealthBoost) BelowHalfHealthBoost = true;
        }
    }

    // Call this when new attack starts
    public void NewAttack()
    {
        // Without this clear, an enemy hit in one swing could not be damaged again in later
        // swings.
        enemiesHitThisAttack.Clear();
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        // OnTriggerStay2D runs on every physics step while colliders overlap, so this gate and the
        // hit set below limit damage to one hit per enemy per swing.
        if (!animationManager.isAttacking) return;

        if (other.gameObject.layer != LayerMask.NameToLayer("Enemy")) return;

        var enemyHealth = other.GetComponent<EnemyHealth>();
        if (enemyHealth == null || enemyHealth.isImmune || enemiesHitThisAttack.Contains(enemyHealth)) return;

        // Recorded before the damage math, so later overlap callbacks in the same swing return
        // early.
        enemiesHitThisAttack.Add(enemyHealth);

        float damageMultiplier = 0f;
        float chainLightningCount = 0;

        List<string> appliedEffects = new();

        // The cooldown starts first, so empowerCooldown is already true when the affix loop runs
        // and EmpowerAttack cannot re-roll on the hit that spends the empowerment. It stays true
        // until the attack ends.
        if (empowered) StartCoroutine(EmpowerCooldown());
        // Empower runs synchronously up to its first yield, so empowered is false again before
        // hitColor is chosen below.
        if (empowered) StartCoroutine(Empower());

        foreach (var affix in weaponStatsGenerator.affixes)
        {
            // An affix aimed at this enemy type adds its value and skips all the type checks
            // below.
            if (affix.targetEnemy == enemyHealth.enemyType)
            {
                damageMultiplier += affix.value;
                continue;
            }

            if (affix.type == AffixType.DamageVsEffect)
            {
                foreach (var effect in enemyHealth.enemyEffects)
                    if (effect == affix.targetEffect)
                    {
                        damageMultiplier += affix.value;
                        break;
                    }
            }
            else if (affix.type == AffixType.ApplyEffect && Random.value <= affix.value / 100f)
            {
                // The value is a percent chance, so 20 gives a 20% roll per hit.
                appliedEffects.Add(affix.targetEffect);
            }
            else if (affix.type == AffixType.BelowHalfHealthBoost && PlayerHealth.health <= PlayerHealth.baseHealth / 2f)
            {
                // Counts only while player health is at or below half of base health.
                damageMultiplier += affix.value;
            }
            else if (affix.type == AffixType.EmpowerAttack && !empowerCooldown && Random.value <= affix.value / 100f)
            {
                // The value is a percent chance. The icon is parented to the player and stays
                // until Empower destroys it after the next hit.
                empowered = true;
                empoweredIcon = Instantiate(playerMovement.empowerIcon,
                    playerMovement.transform.position + new Vector3(-0.003f, 0.4325f, 0),
                    Quaternion.identity, playerMovement.transform);
            }
            else if (affix.type == AffixType.ChainLightning && Random.value <= 0.5f)
            {
                // The affix value is stored as the number of chain targets; when not rolled, zero
                // is still passed to ChainLightning.
                chainLightningCount = affix.value;
            }
            else if (affix.type == AffixType.LifeSteal)
            {
                // Heals a percentage of base health per hit, capped at base health; value 0.5 with
                // base health 100 restores 0.5.
                PlayerHealth.health += PlayerHealth.baseHealth * (affix.value / 100f);
                if (PlayerHealth.health > PlayerHealth.baseHealth) PlayerHealth.health = PlayerHealth.baseHealth;
            }
        }

        // Random.Range with ints yields 0–99, so criticalHitChance 5 gives a 5% chance of the red
        // color. The hit that just gained empowerment also gets it, and damage itself is not
        // scaled here.
        Color32 hitColor = Random.Range(0, 100) < weaponStatsGenerator.criticalHitChance || empowered
            ? new Color32(229, 55, 53, 255)
            : new Color32(219, 171, 14, 255);

        // Special weapon behaviors
        if (weaponStatsGenerator.type == WeaponStatsGenerator.DamageType.Scimitar)
        {
            // Adds 10 points only while animator layer 0 is in the ScimitarDraw state.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("ScimitarDraw")) damageMultiplier += 10;
        }
        else if (weaponStatsGenerator.type == WeaponStatsGenerator.DamageType.Sai &&
                 hitColor.Equals(new Color32(229, 55, 53, 255)))
        {
            // The red color test means bleed also applies on the hit that gains empowerment.
            enemyHealth.ApplyEffects(new List<string> { "bleed" });
        }
        else if (weaponStatsGenerator.type == WeaponStatsGenerator.DamageType.Mace &&
                 enemyHealth.enemyEffects.Count > 0)
        {
            damageMultiplier += 20;
        }
        else if (weaponStatsGenerator.type == WeaponStatsGenerator.DamageType.Dagger)
        {
            // speedState 2, 3 and 4 add 11, 30 and 55 points; any other state adds none.
            damageMultiplier += playerMovement.speedState == 2 ? 11
                : playerMovement.speedState == 3 ? 30
                : playerMovement.speedState == 4 ? 55
                : 0;
        }

        // Chain lightning receives the unmultiplied Damage, not finalDamage.
        enemyHealth.ChainLightning(Damage, chainLightningCount);
        // Multiplier points are summed percentages: Damage 20 with +20 from Mace and +15 from
        // DamageVsEffect gives 20 × 1.35 = 27.
        float finalDamage = Damage * (1 + damageMultiplier / 100);
        enemyHealth.TakeDamage(finalDamage, hitColor);
        enemyHealth.ApplyEffects(appliedEffects);

        foreach (var effect in appliedEffects)
            if (effect == "poison")
                enemyHealth.SpawnPoisonCloud();
    }

    /// <summary>
    /// Consumes the empowerment: the player's EmpowerAttack runs at once, and the icon is removed a
    /// quarter second later.
    /// </summary>
    private IEnumerator Empower()
    {
        PlayerHealth playerHealth = GameObject.Find("Cyrus").GetComponent<PlayerHealth>();
        playerHealth.EmpowerAttack();

        empowered = false;

        yield return new WaitForSeconds(0.25f);
        Destroy(empoweredIcon);
    }

    private IEnumerator EmpowerCooldown()
    {
        // Polled every frame and held true for the rest of the current attack.
        empowerCooldown = true;

        while (animationManager.isAttacking)
            yield return null;

        empowerCooldown = false;
    }
}
