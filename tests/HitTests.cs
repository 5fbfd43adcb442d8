/*
 * Checks what one swing of a held weapon does to the enemies its blade reaches. The tests look at
 * damage taken, the last-hit label, recorded effect statuses, life steal, and weapon-specific
 * multipliers. Each test compares enemy health against multiples of the weapon's base Damage,
 * which Hold fixes by setting critical chance to zero.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class HitTests : GameTest
{
    /// <summary>
    /// The first text under an enemy holds its last damage number, wrapped in a colour tag.
    /// </summary>
    private static string LastHit(EnemyHealth enemy) => enemy.gameObject.GetComponentInChildren<TextMeshProUGUI>().text;

    [Fact]
    public void AnAttackHitsEachEnemyOnceAndSparesImmuneEnemiesAndNonEnemies()
    {
        WeaponAnimationManager mace = Hold("Mace");
        // Three targets surround the player: a normal enemy, one made immune and one moved onto
        // the Walls layer.
        EnemyHealth enemy = Enemy(0.5f), immune = Enemy(-0.5f), wall = Enemy(0f, 0.5f);
        immune.isImmune = true;
        wall.gameObject.layer = LayerMask.NameToLayer("Walls");
        float damage = Damage(mace.gameObject);

        Room.Swing(mace);
        Assert.Equal(1000f - damage, enemy.health, 3);
        Assert.Equal($"<color=#DBAB0E>{Mathf.RoundToInt(damage)}</color>", LastHit(enemy));
        Room.Swing(mace);
        // Two swings take exactly two hits, so a swing hits each enemy once however long it
        // overlaps.
        Assert.Equal(1000f - 2 * damage, enemy.health, 3);
        Assert.Equal(1000f, immune.health);
        Assert.Equal(1000f, wall.health);
    }

    [Fact]
    public void AppliedEffectsAreRecordedAsStatusesThatDamageVsEffectReads()
    {
        // The affixes name "chill" and "poison", but the enemy records them as "chilled" and
        // "poisoned"; the DamageVsEffect affix matches the recorded "chilled".
        WeaponAnimationManager dagger = Hold("Dagger",
            new Affix { type = AffixType.ApplyEffect, value = 100, targetEffect = "chill" },
            new Affix { type = AffixType.DamageVsEffect, value = 25, targetEffect = "chilled" },
            new Affix { type = AffixType.ApplyEffect, value = 100, targetEffect = "poison" });
        EnemyHealth enemy = Enemy(0.5f);
        float damage = Damage(dagger.gameObject);

        Room.Swing(dagger);
        Assert.Equal(new[] { "chilled", "poisoned" }, enemy.enemyEffects);
        // The first hit does plain damage, because the enemy is not yet chilled when its damage is
        // worked out.
        Assert.Equal(1000f - damage, enemy.health, 2);
        Assert.NotNull(GameObject.Find("PoisonCloud"));

        Room.Swing(dagger);
        // The second hit finds the enemy chilled and deals 1.25 times the damage, for a total of
        // 2.25.
        Assert.Equal(1000f - 2.25f * damage, enemy.health, 2);
    }

    [Fact]
    public void BelowHalfHealthEnemyTypeAndLifeStealCappedAtFullHealth()
    {
        // The 50% boost applies only to enemies whose type is "Slime".
        WeaponAnimationManager dagger = Hold("Dagger",
            new Affix { type = AffixType.BelowHalfHealthBoost, value = 10 },
            new Affix { type = AffixType.LifeSteal, value = 1 },
            new Affix { type = AffixType.BaseDamageBoost, value = 50, targetEnemy = "Slime" });
        EnemyHealth enemy = Enemy(0.5f), slime = Enemy(-0.5f);
        slime.enemyType = "Slime";
        float damage = Damage(dagger.gameObject);

        PlayerHealth.health = 50f;
        Room.Swing(dagger);
        // At 50 health the first hit counts as below half and gets the 10% boost.
        Assert.Equal(1000f - 1.1f * damage, enemy.health, 2);
        // The first hit healed the player to 51, so the slime gets only its own 1.5.
        Assert.Equal(1000f - 1.5f * damage, slime.health, 2); // hit second: the first hit's life steal lifted Cyrus over half
        // Each of the two hits heals 1: 50 becomes 51, then 52.
        Assert.Equal(52f, PlayerHealth.health);

        PlayerHealth.health = 99.5f;
        Room.Swing(dagger);
        Assert.Equal(1000f - 2.1f * damage, enemy.health, 2);
        // 99.5 plus 1 is capped at 100, and the enemy's second hit gets no boost, which gives a
        // total of 1.1 + 1.0.
        Assert.Equal(100f, PlayerHealth.health);
    }

    [Fact]
    public void SaiCriticalHitsShowTheCriticalColourAndApplyBleeding()
    {
        WeaponAnimationManager sai = Hold("Sai");
        // A chance of 100 makes every hit critical.
        Stats(sai.gameObject).criticalHitChance = 100f;
        EnemyHealth enemy = Enemy(0.5f);

        Room.Swing(sai);

        // A critical hit uses a different colour tag from the ordinary hit checked at 240.
        Assert.Equal($"<color=#E53735>{Mathf.RoundToInt(Damage(sai.gameObject))}</color>", LastHit(enemy));
        Assert.Equal(new[] { "bleeding" }, enemy.enemyEffects);
    }

    /// <summary>
    /// Each row sets the multipliers of the first and second swing against an enemy that is already
    /// burning. For example, the Scimitar gets 1.1 on its first hit and then 1.0, while the Dagger
    /// row also sets speedState to 3.
    /// </summary>
    [Theory]
    [InlineData("Scimitar", 0, 1.1f, 1f)]
    [InlineData("Mace", 0, 1.2f, 1.2f)]
    [InlineData("Dagger", 3, 1.3f, 1.3f)]
    public void TheWeaponsOwnRulesRaiseTheirDamage(string weapon, int speedState, float first, float second)
    {
        WeaponAnimationManager manager = Hold(weapon);
        room.playerMovement.speedState = speedState;
        EnemyHealth enemy = Enemy(0.5f);
        enemy.enemyEffects.Add("burning");
        float damage = Damage(manager.gameObject);

        Room.Swing(manager);
        Assert.Equal(1000f - first * damage, enemy.health, 2);
        Room.Swing(manager);
        Assert.Equal(1000f - (first + second) * damage, enemy.health, 2);
    }
}
