/*
 * Rolls and prices a weapon: level and quality from dungeon depth, affixes by weighted random
 * choice, damage from base stats scaled by level, quality and a damage affix, and shop prices from
 * those results. Initialize, UpgradeQuality and ReRollAffixes each change the rolled state and end
 * in InitializeDamage. InitializeDamage recomputes trueDamage and the prices, then calls
 * weaponDamage.Initialize so the combat component picks up the new numbers. GenerateAffix writes
 * side values (affixDamageIncrease, criticalHitChanceIncrease, evadeChance) that its callers fold
 * into the stats.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WeaponStatsGenerator : MonoBehaviour
{
    public enum DamageType
    {
        Scimitar,
        Sai,
        Mace,
        Dagger,
        Bow
    }

    public DamageType type;
    [SerializeField] private WeaponDamage weaponDamage;

    [Header("Damage Stats")] public float baseDamage;
    public float baseDPS;
    public float trueDamage;
    /// <summary>
    /// A percentage compared against Random.Range(0, 100) in WeaponDamage: the base value plus the
    /// values of all critical-chance affixes.
    /// </summary>
    public float criticalHitChance;
    public float criticalHitChanceBase = 5f;
    /// <summary>
    /// Collects crit from the affixes generated in one pass; callers reset it before generating and
    /// add it to criticalHitChance afterwards.
    /// </summary>
    private float criticalHitChanceIncrease;
    /// <summary>
    /// A fraction, not a percent: a 25 damage affix sets it to 0.25.
    /// </summary>
    private float affixDamageIncrease;

    [Header("Cooldown Time")] public float attackFrames;

    [Header("Added Effects")] public int level;
    public int quality;
    public int affixCount;
    public float evadeChance;
    public List<Affix> affixes = new();

    [Header("Shops")] public int price;
    public int depth;
    public bool purchased;
    public int qualityIncreaseCount;
    public int qualityPrice;
    public int reforgeCount;
    public int reforgePrice;

    /// <summary>
    /// Affix types that raise this weapon type's price; an empty effect string matches an affix of
    /// that type with any target effect.
    /// </summary>
    private readonly Dictionary<DamageType, (AffixType, string)[]> damageTypeSynergy = new()
    {
        {
            DamageType.Sai, new[]
            {
                (AffixType.DamageVsEffect, "bleeding"),
                (AffixType.ApplyEffect, "bleed")
            }
        },
        { DamageType.Mace, new[] { (AffixType.ApplyEffect, string.Empty) } },
        { DamageType.Dagger, new[] { (AffixType.OnKillSpeedBoost, string.Empty) } }
    };

    public void Initialize()
    {
        // Level and quality below both read depth, so it must be set before this call.
        criticalHitChance = criticalHitChanceBase;

        List<int> validLevels = GetUnlockedLevels();
        level = ChooseWeightedLevel(validLevels);
        quality = ChooseQuality();
        // UpgradeQuality(0) generates the full affix set and computes damage and prices without
        // raising quality.
        UpgradeQuality(0);
    }

    public void UpgradeQuality(int upgradeValue)
    {
        // Reset so that only crit affixes added in this call are stacked onto the current chance.
        criticalHitChanceIncrease = 0;

        quality += upgradeValue;
        qualityIncreaseCount += upgradeValue;

        affixCount = ChooseAffixCount();

        // Existing affixes are kept and only missing ones are rolled: going from quality 1 to 2
        // raises affixCount from 2 to 3 and adds one affix.
        for (int i = affixes.Count; i < affixCount; i++) affixes.Add(ChooseAffix());

        criticalHitChance += criticalHitChanceIncrease;
        InitializeDamage();
    }

    public void ReRollAffixes()
    {
        // Every affix-derived value is reset first, so the old affixes leave nothing in the stats.
        affixes.Clear();
        criticalHitChanceIncrease = 0;
        affixDamageIncrease = 0;
        evadeChance = 0;
        criticalHitChance = criticalHitChanceBase;

        // Rolls the same number of affixes; quality is unchanged.
        for (int i = 0; i < affixCount; i++) affixes.Add(ChooseAffix());
        criticalHitChance += criticalHitChanceIncrease;

        reforgeCount++;
        // Because reforgeCount is raised first, the reforge price shown afterwards is for the next
        // reforge. InitializeDamage below computes it again from the new price.
        CalculateReforgePrice();

        InitializeDamage();
    }

    private void InitializeDamage()
    {
        // baseDamage 10 over 30 frames (0.5 s) gives 20 DPS.
        baseDPS = baseDamage / (attackFrames / 60);

        float levelMultiplier = Mathf.Pow(1.22f, level - 1) - 1;
        float qualityMultiplier = Mathf.Exp(0.12f * quality) - 1;

        // Level and quality bonuses add together and the damage affix multiplies: baseDPS 20,
        // level 3 (1.22² − 1 ≈ 0.488), quality 2 (e^0.24 − 1 ≈ 0.271) and a 25 affix give 20 ×
        // 1.759 × 1.25 ≈ 44.
        trueDamage = baseDPS * (1 + levelMultiplier + qualityMultiplier) * (1 + affixDamageIncrease);

        // Price comes first because the quality and reforge prices are multiples of it.
        CalculatePrice();
        CalculateQualityPrice();
        CalculateReforgePrice();

        // Pushes the new trueDamage into WeaponDamage as its per-hit Damage.
        weaponDamage.Initialize();
    }

    private List<int> GetUnlockedLevels()
    {
        int baseLevel = GetUnlockedLevelAtDepth(depth);
        var levels = new List<int>();

        // Keeps base level ±2 within 1–15: depth 9 gives base 7 and levels 5–9, while depth 1
        // gives levels 1–3.
        for (int level = baseLevel - 2; level <= baseLevel + 2; level++)
            if (level >= 1 && level <= 15)
                levels.Add(level);

        return levels;
    }

    private int GetUnlockedLevelAtDepth(int depth)
    {
        // Level follows depth one to one up to 5, then 1 per 2 depths up to depth 15 (level 10),
        // then 1 per 3 depths capped at 15. Integer division makes depth 12 give 8 and depth 24
        // give 13.
        if (depth <= 5) return depth;

        if (depth <= 15)
        {
            int levelGain = (depth - 5) / 2;
            return 5 + levelGain;
        }

        int levelGainLate = (depth - 15) / 3;
        return Mathf.Min(10 + levelGainLate, 15);
    }

    private int ChooseWeightedLevel(List<int> levels)
    {
        // Get base level appropriate for current depth
        int baseLevel = GetUnlockedLevelAtDepth(RoomManager.currentDepth);

        // Calculate weights for each level
        var weights = new List<float>();
        foreach (int levelOption in levels)
        {
            // Weights are relative to the base level. When RoomManager.currentDepth equals depth,
            // levels 5–9 around 7 weigh 2.5, 15, 65, 15 and 2.5 out of 100.
            int diff = Mathf.Abs(levelOption - baseLevel);
            float weight = diff switch
            {
                0 => 65f, // Perfect match: 65% chance
                1 => 15f, // One level off: 15% chance
                2 => 2.5f, // Two levels off: 2.5% chance
                _ => 0f
            };
            weights.Add(weight);
        }

        // Normalize weights
        float totalWeight = 0f;
        foreach (float weight in weights) totalWeight += weight;

        // Normalizing shifts the odds near the edges: depth 1 leaves levels 1–3 with 65, 15 and
        // 2.5 out of 82.5, so level 1 gets about 79%.
        for (int i = 0; i < weights.Count; i++) weights[i] /= totalWeight;

        // Weighted random selection
        float rand = Random.value;
        float cumulative = 0f;

        for (int i = 0; i < levels.Count; i++)
        {
            cumulative += weights[i];
            if (rand <= cumulative) return levels[i];
        }

        // Reached only if float rounding leaves the cumulative sum just below rand.
        return levels[levels.Count - 1]; // Fallback
    }

    private int ChooseQuality()
    {
        int[] qualityBreakpoints = { 1, 4, 8, 13, 19, 28 };
        int baseQuality = 0;

        // baseQuality becomes the index of the last breakpoint not above depth: depth 10 passes 1,
        // 4 and 8, giving 2.
        for (int i = 0; i < qualityBreakpoints.Length; i++)
            if (depth >= qualityBreakpoints[i])
                baseQuality = i;
            else
                break;

        // Ensure baseQuality is within valid range (0-5)
        baseQuality = Mathf.Clamp(baseQuality, 0, 5);

        List<int> selectableQualities = new List<int>();
        List<float> weights = new List<float>();

        if (depth <= 4)
        {
            // Early game: only 0 or 1
            selectableQualities.Add(0);
            weights.Add(65f);
            selectableQualities.Add(1);
            weights.Add(35f);
        }
        else if (depth >= 28)
        {
            // Late game: favor 4-5
            selectableQualities.Add(4);
            weights.Add(35f);
            selectableQualities.Add(5);
            weights.Add(65f);
        }
        else
        {
            // Mid game: weighted center around base
            if (baseQuality > 0)
            {
                // Mid-game depths 5–27 give base 1–4; depth 10 (base 2) yields quality 1, 2 or 3
                // at 35%, 60% and 5%.
                selectableQualities.Add(baseQuality - 1);
                weights.Add(35f);
            }

            // Always include base quality
            selectableQualities.Add(baseQuality);
            weights.Add(60f);

            // Quality 5 is reachable only in the late band, so base 4 (depths 19–27) offers just 3
            // or 4, at 35/95 and 60/95.
            if (baseQuality < 4)
            {
                selectableQualities.Add(baseQuality + 1);
                weights.Add(5f);
            }
        }

        // Normalize weights
        float total = weights.Sum();
        for (int i = 0; i < weights.Count; i++) weights[i] /= total;

        // Weighted selection
        float roll = Random.value;
        float acc = 0f;
        for (int i = 0; i < selectableQualities.Count; i++)
        {
            acc += weights[i];
            if (roll <= acc)
                return selectableQualities[i];
        }

        // Fallback (shouldn't reach here)
        return selectableQualities[selectableQualities.Count - 1];
    }


    private void CalculatePrice()
    {
        // Starts from trueDamage, so every damage factor also raises the price.
        float basePrice = trueDamage;

        // Level/quality scaling
        basePrice *= (1 + level * 0.12f + quality * 0.15f);

        // Affix quality (sum of weighted affix scores)
        float affixQuality = 0f;
        // Each affix scores by value tier plus a bonus for rare types. LifeSteal 0.5 scores 0.5 +
        // 8 = 8.5, which adds 42.5% to the price.
        foreach (var affix in affixes)
        {
            float affixWeight = affix.value switch
            {
                >= 30 => 3f,
                >= 20 => 2f,
                >= 10 => 1f,
                > 0 => 0.5f,
                _ => 0f
            };

            affixWeight += affix.type switch
            {
                AffixType.LifeSteal => 8f, // Extremely valuable
                AffixType.ChainLightning or AffixType.EmpowerAttack => 4f, // Very valuable
                _ => 0f
            };

            affixQuality += affixWeight;
        }

        basePrice *= (1 + affixQuality * 0.05f);

        // Synergy - count how many affixes are synergistic with weapon type
        int synergyCount = 0;

        // Sai counts DamageVsEffect "bleeding" and ApplyEffect "bleed", Mace counts any
        // ApplyEffect, and Dagger any OnKillSpeedBoost; each match adds 12%. Scimitar and Bow have
        // no entry.
        if (damageTypeSynergy.TryGetValue(type, out var synergies))
        {
            foreach (var (synergyType, synergyEffect) in synergies)
                synergyCount += affixes.Count(affix =>
                    affix.type == synergyType &&
                    (string.IsNullOrEmpty(synergyEffect) || affix.targetEffect == synergyEffect));
        }

        // All factors multiply. After depth scaling (+3% per depth), 100 is added and the result
        // is rounded up.
        basePrice *= (1 + synergyCount * 0.12f);

        // Depth scaling
        basePrice *= (1 + depth * 0.03f);

        // Final price with base price
        price = Mathf.CeilToInt(100 + basePrice);
    }


    private void CalculateQualityPrice()
    {
        // The first quality upgrade costs 1.5× price (0.5 + 1^1.3) and the second about 2.96× (0.5
        // + 2^1.3); the cost never falls below 100.
        float priceMultiplier = 0.50f + Mathf.Pow(qualityIncreaseCount + 1, 1.3f);
        qualityPrice = Mathf.CeilToInt(price * priceMultiplier);
        if (qualityPrice < 100) qualityPrice = 100;
    }


    private void CalculateReforgePrice()
    {
        // 0^1.1 is 0, so before any reforge the cost is 0.3× price and after one it is 1.3×; the
        // cost never falls below 80.
        float priceMultiplier = 0.30f + Mathf.Pow(reforgeCount, 1.10f);
        reforgePrice = Mathf.CeilToInt(price * priceMultiplier);
        if (reforgePrice < 80) reforgePrice = 80;
    }

    private int ChooseAffixCount()
    {
        // One affix per quality step: quality 0 gets one affix and quality 5 gets six.
        return quality + 1;
    }

    private Affix GenerateAffix(AffixType type)
    {
        // Types without a case below, such as OnKillSpeedBoost, keep value 0.
        var affix = new Affix { type = type };

        switch (type)
        {
            case AffixType.BaseDamageBoost:
            {
                float roll = Random.value;
                // Quality 3 and up rolls 45/25/15 at 10%/60%/30%; lower quality rolls 25/15 at
                // 15%/85%.
                affix.value = quality >= 3
                    ? roll <= 0.1f ? 45 : roll <= 0.7f ? 25 : 15
                    : roll <= 0.15f ? 25 : 15;

                // Quality 4 adds 10 and quality 5 adds 20.
                if (quality >= 4) affix.value += 10 * (quality - 3);

                // Assigned, not accumulated, and read by InitializeDamage.
                affixDamageIncrease = affix.value / 100;
                break;
            }
            case AffixType.DamageVsEffect:
            {
                // Excludes effects already targeted by an affix. These names differ from
                // ApplyEffect's, so "bleeding" here and "bleed" there can coexist.
                var availableEffects = new List<string> { "bleeding", "chilled", "burning", "poisoned" }
                    .Where(effect => !affixes.Any(affix => affix.targetEffect == effect))
                    .ToList();

                affix.targetEffect = availableEffects[Random.Range(0, availableEffects.Count)];

                float roll = Random.value;
                // Tiers 35/25/15/10 at 5%/10%/25%/60%.
                if (roll <= 0.05f) affix.value = 35;
                else if (roll <= 0.15f) affix.value = 25;
                else if (roll <= 0.4f) affix.value = 15;
                else affix.value = 10;

                break;
            }
            case AffixType.ApplyEffect:
            {
                var availableEffects = new List<string> { "bleed", "chill", "burn", "poison" }
                    .Where(effect => !affixes.Any(affix => affix.targetEffect == effect))
                    .ToList();

                affix.targetEffect = availableEffects[Random.Range(0, availableEffects.Count)];

                float roll = Random.value;
                // Tiers 30/20/10 at 10%/30%/60%; the value is the percent chance per hit.
                if (roll <= 0.1) affix.value = 30;
                else if (roll <= 0.4) affix.value = 20;
                else affix.value = 10;
                break;
            }
            case AffixType.CritialHitChance:
            {
                float roll = Random.value;
                // Rolls 35 (or 25 below quality 3) at 5.5%, 10 at 20% and 5 otherwise; the caller
                // adds the sum to criticalHitChance.
                if (roll <= 0.055f) affix.value = quality >= 3 ? 35 : 25;
                else if (roll <= 0.255f) affix.value = 10;
                else affix.value = 5;
                criticalHitChanceIncrease += affix.value;
                break;
            }
            case AffixType.BelowHalfHealthBoost:
            {
                float roll = Random.value;
                affix.value = quality >= 3 ? roll <= 0.1f ? 20 : 10 : 10f;
                break;
            }
            case AffixType.EvadeAttack:
            {
                if (quality <= 3)
                {
                    affix.value = 20f;
                    // evadeChance is set, not summed.
                    evadeChance = 20f;
                }
                else
                {
                    affix.value = 40f;
                    evadeChance = 40f;
                }

                break;
            }
            case AffixType.EmpowerAttack:
            {
                float roll = Random.value;
                // A percent chance per hit to empower: 8 at 10%, otherwise 4.
                affix.value = roll <= 0.1f ? 8 : 4;
                break;
            }
            case AffixType.ChainLightning:
            {
                // Random.Range with ints excludes the upper bound: (1, 3) gives 1 or 2 chain
                // targets and (2, 4) gives 2 or 3.
                affix.value = quality switch
                {
                    0 or 1 => 1,
                    2 => Random.Range(1, 3),
                    3 => 2,
                    4 => Random.Range(2, 4),
                    5 => 3,
                    _ => 1
                };
                break;
            }
            case AffixType.LifeSteal:
            {
                // Percent of base health restored per hit.
                affix.value = quality >= 4 ? 1f : 0.5f;
                break;
            }
        }

        return affix;
    }

    private Affix ChooseAffix()
    {
        // Weights total 100, so each is a percent before adjustment.
        var affixWeights = new Dictionary<AffixType, float>
        {
            { AffixType.BaseDamageBoost, 15f },
            { AffixType.DamageVsEffect, 18f },
            { AffixType.ApplyEffect, 20f },
            { AffixType.OnKillSpeedBoost, 11.5f },
            { AffixType.CritialHitChance, 9f },
            { AffixType.BelowHalfHealthBoost, 8f },
            { AffixType.EvadeAttack, 6.5f },
            { AffixType.EmpowerAttack, 5.5f },
            { AffixType.ChainLightning, 4f },
            { AffixType.LifeSteal, 2.5f }
        };

        var repeatableAffixTypes = new HashSet<AffixType> { AffixType.DamageVsEffect, AffixType.ApplyEffect };

        foreach (var affix in affixes)
        {
            // A non-repeatable type already present drops to zero weight. Each existing copy of a
            // repeatable type multiplies its weight by 0.75, so two ApplyEffect affixes leave 20 ×
            // 0.5625 = 11.25.
            if (!repeatableAffixTypes.Contains(affix.type)) affixWeights[affix.type] = 0f;
            else if (affixWeights.ContainsKey(affix.type)) affixWeights[affix.type] *= 0.75f;
        }

        float totalWeight = affixWeights.Values.Sum();

        // Roulette selection that walks the dictionary entries in turn, adding each weight.
        float randomValue = Random.Range(0f, totalWeight);
        float cumulativeWeight = 0f;

        foreach (var KVP in affixWeights)
        {
            cumulativeWeight += KVP.Value;
            if (randomValue <= cumulativeWeight) return GenerateAffix(KVP.Key);
        }

        return GenerateAffix(AffixType.BaseDamageBoost);
    }
}

/// <summary>
/// The meaning of value depends on type: a percent bonus, a percent chance or a target count.
/// WeaponDamage compares targetEnemy with EnemyHealth.enemyType on each hit.
/// </summary>
public class Affix
{
    public AffixType type;
    public float value;
    public string targetEnemy;
    public string targetEffect;
}

public enum AffixType
{
    BaseDamageBoost,
    DamageVsEffect,
    ApplyEffect,
    OnKillSpeedBoost,
    CritialHitChance,
    BelowHalfHealthBoost,
    EvadeAttack,
    EmpowerAttack,
    ChainLightning,
    LifeSteal
}
