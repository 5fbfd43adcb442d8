/*
 * Fills a weapon card from a weapon object held by PlayerMovement. The card shows an icon prefab
 * from the weapon's CardName, then name, level, DPS, attack time, critical chance, and a rich-text
 * list of the type's special ability and its affixes. UpdateCard picks the active or the switching
 * weapon by this object's name and rebuilds everything. The ability texts and color tiers are
 * fixed strings kept here, apart from the numbers used in combat.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WeaponCardsUpdater : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI damageText;
    [SerializeField] private TextMeshProUGUI attackSpeedText;
    [SerializeField] private TextMeshProUGUI criticalHitChanceText;
    [SerializeField] private TextMeshProUGUI affixText;
    [SerializeField] private PlayerMovement playerMovement;

    private GameObject weaponIcon;
    private CardName weaponInformation;
    private GameObject weaponObject;

    public void UpdateCard()
    {
        // Only the object with this name shows the active weapon; any other card shows
        // playerMovement.switchingWeapon.
        if (gameObject.name == "ActiveWeaponCardOutline")
        {
            weaponObject = playerMovement.activeWeapon;
            CreateCard();
        }
        else
        {
            weaponObject = playerMovement.switchingWeapon;
            CreateCard();
        }
    }

    private void CreateCard()
    {
        // The old icon is always destroyed; if there is no weapon, the texts keep their previous
        // values.
        if (weaponIcon != null) Destroy(weaponIcon);
        if (weaponObject != null)
        {
            // Searches inactive children too and takes the first CardName found.
            weaponInformation = weaponObject.GetComponentsInChildren<CardName>(true).FirstOrDefault();
            weaponIcon = Instantiate(weaponInformation.cardSprite, new Vector3(0, 30, 0), Quaternion.identity);
            // worldPositionStays false makes (0, 30, 0) act as the icon's local offset inside the
            // card.
            weaponIcon.transform.SetParent(gameObject.transform, false);


            var weaponStats = weaponObject.GetComponent<WeaponStatsGenerator>();

            string GetDescription()
            {
                // These texts restate rules hard-coded in WeaponDamage (+10 during ScimitarDraw,
                // +20 against enemies with effects, speedState bonuses) and need changing along
                // with them.
                switch (weaponStats.type)
                {
                    case WeaponStatsGenerator.DamageType.Scimitar:
                        return "Deals +10% damage after resetting";
                    case WeaponStatsGenerator.DamageType.Sai:
                        return "Critical hits apply <color=#FF1D58>bleeding</color>";
                    case WeaponStatsGenerator.DamageType.Mace:
                        return "Deals +20% damage to enemies with debuffs";
                    case WeaponStatsGenerator.DamageType.Dagger:
                        return "Damage scales with movement speed";
                    case WeaponStatsGenerator.DamageType.Bow:
                        return "Arrow damage decreases over flight time";
                    default:
                        return "null";
                }
            }

            // Level 7 at quality 2 shows "Lv. vii (+2)".
            nameText.text =
                $"{weaponInformation.cardName} - <color=yellow>" +
                $"Lv. {ToRoman(weaponStats.level)} (+{weaponStats.quality})</color>";

            // The percentage is trueDamage over baseDPS: 44 against 20 shows (+120%).
            damageText.text =
                $"<color=#FF5B5B><size=6>{Mathf.RoundToInt(weaponStats.trueDamage)} DPS</size></color> " +
                $"<color=yellow>(+{Mathf.RoundToInt(((weaponStats.trueDamage / weaponStats.baseDPS) - 1) * 100)}%)</color>";

            // 30 frames show "0.50s".
            attackSpeedText.text = $"{(weaponStats.attackFrames / 60f):F2}s Attack Speed";

            criticalHitChanceText.text = $"{weaponStats.criticalHitChance}% <color=#9BA4FF>Critical</color> Chance";

            // Joined with "\n> " and prefixed with one more, so every affix line starts with "> "
            // below the type description.
            string affixList = string.Join("\n> ", weaponStats.affixes.Select(GetAffixDescription));

            affixText.text = GetDescription() + "\n> " + affixList;
        }
    }

    private string ToRoman(int number)
    {
        string[] romanNumerals = {
            "", "i", "ii", "iii", "iv", "v", "vi", "vii", "viii", "ix", "x",
            "xi", "xii", "xiii", "xiv", "xv"
        };
        // Index 0 is empty so numbers map directly to entries; levels outside 1–15 show nothing.
        return (number >= 1 && number <= 15) ? romanNumerals[number] : "";
    }

    private string GetAffixDescription(Affix affix)
    {
        string GetEffectColor(string effect)
        {
            // Matches, ignoring case, both the DamageVsEffect names and the ApplyEffect names, and
            // shows the original text.
            return effect.ToLower() switch
            {
                "burning" or "burn" => $"<color=#FF8010>{effect}</color>",
                "chilled" or "chill" => $"<color=#469AFF>{effect}</color>",
                "poisoned" or "poison" => $"<color=#00FF30>{effect}</color>",
                "bleeding" or "bleed" => $"<color=#FF1D58>{effect}</color>",
                _ => $"<color=white>{effect}</color>"
            };
        }

        string GetCriticalChanceColor(float chance)
        {
            // Gold marks values above 20, which only the 25 and 35 critical rolls reach.
            return chance <= 20
                ? $"<color=#86D98C>+{chance}%</color> <color=#9BA4FF>critical</color> <color=#86D98C>chance</color>"
                : $"<color=#FFC323>+{chance}%</color> <color=#9BA4FF>critical</color> <color=#FFC323>hit chance</color>";
        }

        string GetEvadeChanceColor(float chance)
        {
            // Evade 20 shows green and 40 shows gold.
            return chance <= 30
                ? $"<color=#86D98C>{affix.value}% to evade incoming damage</color>"
                : $"<color=#FFC323>{chance}% to evade incoming damage</color>";
        }

        string GetBaseDamageColor(float damage)
        {
            // Gold starts at 45: a quality 4 roll of 25 + 10 = 35 stays green, while 45 + 10 = 55
            // is gold.
            return damage < 45
                ? $"<color=#86D98C>+{damage}%</color> <color=#FF5B5B>damage</color>"
                : $"<color=#FFC323>+{damage}%</color> <color=#FF5B5B>damage</color>";
        }

        string GetDamageEffectColor(float value)
        {
            // Only the top DamageVsEffect roll, 35, is gold.
            return value == 35
                ? $"<color=#FFC323>+{affix.value}% damage to</color> {GetEffectColor(affix.targetEffect)} <color=#FFC323>enemies</color>"
                : $"<color=#86D98C>+{affix.value}% damage to</color> {GetEffectColor(affix.targetEffect)} <color=#86D98C>enemies</color>";
        }

        // One line per affix type. The 50% chain chance is fixed text matching the roll in
        // WeaponDamage, and the chain value is a target count shown as singular when it is 1.
        return affix.type switch
        {
            AffixType.BaseDamageBoost => GetBaseDamageColor(affix.value),
            AffixType.DamageVsEffect => GetDamageEffectColor(affix.value),
            AffixType.ApplyEffect =>
                $"<color=#86D98C>+{affix.value}% chance to {GetEffectColor(affix.targetEffect)} enemies</color>",
            AffixType.OnKillSpeedBoost =>
                "<color=#86D98C>Increase</color> <color=#E2FF81>movement speed</color> <color=#86D98C>after a kill</color>",
            AffixType.CritialHitChance => GetCriticalChanceColor(affix.value),
            AffixType.BelowHalfHealthBoost =>
                $"<color=#86D98C>+{affix.value}% damage below 50%</color> <color=#FF7DC6>health</color>",
            AffixType.EvadeAttack => GetEvadeChanceColor(affix.value),
            AffixType.EmpowerAttack =>
                $"<color=#EEA2FF>{affix.value}% chance to</color> <color=#FFFFFF>empower</color> " +
                $"<color=#EEA2FF>the weapon after a hit</color>",
            AffixType.ChainLightning =>
                $"<color=#EEA2FF>50% chance to</color> <color=#00FFF8>chain lightning</color> " +
                $"<color=#EEA2FF>to {affix.value} nearby {(affix.value == 1 ? "enemy" : "enemies")}</color>",
            AffixType.LifeSteal => $"<color=#FFC323>Restores {affix.value}%</color> <color=#FF7DC6>health</color> <color=#FFC323>on hit</color>",
            _ => "Unknown affix"
        };
    }
}
