/*
 * Checks how a weapon's stats are rolled from the room depth and how quality upgrades and reforges
 * change them. ExpectedDamage restates the damage formula from level, quality and damage-boost
 * affixes. The price checks trace the ceilings and the floor applied to the weapon's price.
 * Several tests roll 200 times at a fixed depth to bound levels and qualities and to check which
 * affixes may repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponRollTests : GameTest
{
    private readonly WeaponStatsGenerator mace;

    public WeaponRollTests()
    {
        room = new Room();
        // Every test works on the Mace of a new room.
        mace = Stats(room.weapons["Mace"]);
    }

    private static float Sum(WeaponStatsGenerator stats, AffixType type) =>
        stats.affixes.Where(affix => affix.type == type).Sum(affix => affix.value);

    /// <summary>
    /// A base of 20 / 0.75, about 26.67, is scaled by the level and quality terms, then by the
    /// boost affixes; level 2 at quality 1 gives 26.67 * (1.22 + e^0.12 - 1), about 35.9.
    /// </summary>
    private static float ExpectedDamage(WeaponStatsGenerator stats) => 20f / (45f / 60f)
        * (Mathf.Pow(1.22f, stats.level - 1) + Mathf.Exp(0.12f * stats.quality) - 1)
        * (1 + Sum(stats, AffixType.BaseDamageBoost) / 100f);

    [Fact]
    public void InitializeRollsLevelQualityAffixesDamageChancesAndPrices()
    {
        RoomManager.currentDepth = 10;
        room.Roll();

        // At depth 10 the level falls between 5 and 9 and the quality between 1 and 3, with one
        // affix more than the quality.
        Assert.InRange(mace.level, 5, 9);
        Assert.InRange(mace.quality, 1, 3);
        Assert.Equal(mace.quality + 1, mace.affixes.Count);
        Assert.Equal(ExpectedDamage(mace), mace.trueDamage, 3);
        Assert.Equal(mace.trueDamage, Damage(mace.gameObject));
        // The critical chance starts at 5 and adds the critical affixes; evade chance is the sum
        // of the evade affixes alone.
        Assert.Equal(5f + Sum(mace, AffixType.CritialHitChance), mace.criticalHitChance);
        Assert.Equal(Sum(mace, AffixType.EvadeAttack), mace.evadeChance);
        Assert.Equal(Mathf.CeilToInt(mace.price * 1.5f), mace.qualityPrice);
        // The reforge price is 30% of the price but never below 80.
        Assert.Equal(Math.Max(80, Mathf.CeilToInt(mace.price * 0.3f)), mace.reforgePrice);
    }

    [Fact]
    public void UpgradeQualityAddsAnAffixAndRaisesDamageAndPrices()
    {
        room.Roll();
        int quality = mace.quality;
        float damage = mace.trueDamage;

        mace.UpgradeQuality(1);

        Assert.Equal(quality + 1, mace.quality);
        Assert.Equal(quality + 2, mace.affixes.Count);
        Assert.True(mace.trueDamage > damage);
        Assert.Equal(ExpectedDamage(mace), mace.trueDamage, 3);
        // After one upgrade the quality price is 0.5 + 2^1.3, about 2.96, times the price; this
        // agrees with the first price of 1.5 = 0.5 + 1^1.3.
        Assert.Equal(Mathf.CeilToInt(mace.price * (0.5f + Mathf.Pow(2, 1.3f))), mace.qualityPrice);
    }

    [Fact]
    public void ReforgeRerollsTheSameNumberOfAffixesAndRaisesItsPrice()
    {
        room.Roll();
        List<Affix> old = mace.affixes.ToList();

        mace.ReRollAffixes();

        Assert.Equal(old.Count, mace.affixes.Count);
        // The new affix list shares no entry with the old one.
        Assert.Empty(mace.affixes.Intersect(old));
        Assert.Equal(1, mace.reforgeCount);
        // After one reforge the reforge price becomes 1.3 times the price.
        Assert.Equal(Mathf.CeilToInt(mace.price * 1.3f), mace.reforgePrice);
        Assert.Equal(5f + Sum(mace, AffixType.CritialHitChance), mace.criticalHitChance);
        Assert.Equal(ExpectedDamage(mace), mace.trueDamage, 3);
    }

    [Fact]
    public void ReforgeEndsTheBoostsAndEvasionOfTheAffixesItRemoves()
    {
        room.Roll();
        mace.affixes.Add(new Affix { type = AffixType.OnKillSpeedBoost });
        mace.affixes.Add(new Affix { type = AffixType.BelowHalfHealthBoost, value = 10 });
        // The evade chance is forced to 40, and Initialize lets WeaponDamage take up the two added
        // boosts.
        mace.evadeChance = 40f;
        WeaponDamage weaponDamage = mace.GetComponent<WeaponDamage>();
        weaponDamage.Initialize();

        mace.ReRollAffixes();

        Assert.Equal(Sum(mace, AffixType.EvadeAttack), mace.evadeChance);
        // After the reroll each boost is on only if its affix survived.
        Assert.Equal(mace.affixes.Any(affix => affix.type == AffixType.OnKillSpeedBoost), weaponDamage.SpeedBoost);
        Assert.Equal(mace.affixes.Any(affix => affix.type == AffixType.BelowHalfHealthBoost), weaponDamage.BelowHalfHealthBoost);
    }

    /// <summary>
    /// Rows give depth, base level and quality range; depth 30, for example, allows levels 13 to 15
    /// and quality 4 or 5.
    /// </summary>
    [Theory]
    [InlineData(2, 2, 0, 1)]
    [InlineData(10, 7, 1, 3)]
    [InlineData(30, 15, 4, 5)]
    public void LevelAndQualityFollowTheDepth(int depth, int baseLevel, int minQuality, int maxQuality)
    {
        RoomManager.currentDepth = depth;
        var levels = new List<int>();
        for (int i = 0; i < 200; i++)
        {
            // The list is cleared so that each roll holds only its own affixes.
            mace.affixes.Clear();
            room.Roll();
            levels.Add(mace.level);
            Assert.InRange(mace.quality, minQuality, maxQuality);
        }
        // Every level stays within two of the base level, clamped to 1..15, and the base level is
        // the most common one.
        Assert.All(levels, level => Assert.InRange(level, Math.Max(1, baseLevel - 2), Math.Min(15, baseLevel + 2)));
        Assert.Equal(baseLevel, levels.GroupBy(level => level).OrderByDescending(g => g.Count()).First().Key);
    }

    [Fact]
    public void OnlyEffectAffixesRepeatAndNeverOnTheSameEffect()
    {
        RoomManager.currentDepth = 30;
        for (int i = 0; i < 200; i++)
        {
            mace.affixes.Clear();
            room.Roll();
            Assert.Equal(mace.quality + 1, mace.affixes.Count);
            var repeatable = new[] { AffixType.DamageVsEffect, AffixType.ApplyEffect };
            // Only DamageVsEffect and ApplyEffect may occur more than once in a roll.
            Assert.All(mace.affixes.GroupBy(affix => affix.type).Where(g => !repeatable.Contains(g.Key)), g => Assert.Single(g));
            List<string> effects = mace.affixes.Where(affix => affix.targetEffect != null).Select(affix => affix.targetEffect).ToList();
            // No two affixes target the same effect.
            Assert.Equal(effects.Distinct().Count(), effects.Count);
        }
    }

    [Fact]
    public void PriceRisesWithAffixesThatSuitTheWeaponAndTheReforgePriceHasAFloor()
    {
        WeaponStatsGenerator sai = Stats(room.weapons["Sai"]);
        sai.level = 1;
        sai.affixes.Add(new Affix { type = AffixType.ApplyEffect, value = 20, targetEffect = "bleed" });
        // UpgradeQuality(0) recomputes the prices for level 1 with this one affix.
        sai.UpgradeQuality(0);

        // 24 DPS * 1.12 (level 1) * 1.10 (an affix of 20) * 1.12 (bleed suits the Sai), plus 100
        Assert.Equal(134, sai.price);
        // The quality price is ceil(134 * 1.5) = 201.
        Assert.Equal(201, sai.qualityPrice);
        // 30% of 134 rounds up to 41, so the floor of 80 applies.
        Assert.Equal(80, sai.reforgePrice);
    }
}
