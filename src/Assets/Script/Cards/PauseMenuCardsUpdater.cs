/*
 * Fills the pause menu's weapon card from the player's active weapon. UpdateCard reads
 * PlayerMovement's active weapon object and its CardName data, swaps in a fresh icon, and writes
 * name, level, damage, attack speed and critical chance into the text fields. The affix panel
 * starts with a fixed line for the weapon type, then one rich-text line per affix built by
 * GetAffixDescription. The card only changes when UpdateCard is called, so it must be called again
 * after the weapon changes.
 */
using UnityEngine;
using System.Linq;
using TMPro;

public class PauseMenuCardsUpdater : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI damageText;
    [SerializeField] private TextMeshProUGUI attackSpeedText;
    [SerializeField] private TextMeshProUGUI criticalHitChanceText;
    [SerializeField] private TextMeshProUGUI affixText;

    [SerializeField] private PlayerMovement playerMovement;
    private GameObject weaponIcon;
    private GameObject weaponObject;
    private CardName weaponInformation;

    /// <summary>
    /// Call this each time the card is shown or the weapon changes. With no active weapon it only
    /// removes the old icon and leaves the texts as they were.
    /// </summary>
    public void UpdateCard()
    {
        weaponObject = playerMovement.activeWeapon;
        // Removes the icon from the previous call so repeated calls do not pile up icons under
        // this object.
        if (weaponIcon != null)
        {
            Destroy(weaponIcon);
        }

        if(weaponObject != null){
            weaponInformation = playerMovement.activeWeaponInformation;
            // Passing false to SetParent keeps the spawn coordinates as a local position, so the
            // icon sits 30 units above this object's origin.
            weaponIcon = Instantiate(weaponInformation.cardSprite, new Vector3(0f, 30, 0f), Quaternion.identity);
            weaponIcon.transform.SetParent(this.gameObject.transform, false);

            WeaponStatsGenerator weaponStats = weaponObject.GetComponent<WeaponStatsGenerator>();

            // Each weapon type has one passive line, which heads the affix panel.
            string GetDescription() {
                if (weaponStats.type == WeaponStatsGenerator.DamageType.Scimitar) {
                    return "Deals +10% damage after resetting";
                } else if (weaponStats.type == WeaponStatsGenerator.DamageType.Sai) {
                    return "Critical hits apply <color=#FF1D58>bleeding</color>";
                } else if (weaponStats.type == WeaponStatsGenerator.DamageType.Mace) {
                    return "Deals +20% damage to enemies with debuffs";
                } else if (weaponStats.type == WeaponStatsGenerator.DamageType.Dagger) {
                    return "Damage scales with movement speed";
                } else if (weaponStats.type == WeaponStatsGenerator.DamageType.Bow) {
                    return "Arrow damage decreases over flight time";
                } else {
                    return "null";
                }
            }

            // The level is shown in lowercase roman numerals; levels outside 1 to 15 show nothing
            // after "Lv.".
            nameText.text = $"{weaponInformation.cardName} - <color=yellow>Lv. {ToRoman(weaponStats.level)} (+{weaponStats.quality})</color>";
            
            // The bracketed value is the gain over base DPS in percent: trueDamage 60 with baseDPS
            // 50 gives (1.2 - 1) * 100 = +20%.
            damageText.text = $"<color=#FF5B5B><size=6>{Mathf.RoundToInt(weaponStats.trueDamage)} DPS</size></color> <color=yellow>(+{Mathf.RoundToInt((weaponStats.trueDamage / weaponStats.baseDPS - 1) * 100)}%)</color>";
        
            // Frames are turned into seconds at 60 per second: 45 attack frames show as 0.75s.
            attackSpeedText.text = $"{(weaponStats.attackFrames / 60f):F2}s Attack Speed";
            
            criticalHitChanceText.text = $"{weaponStats.criticalHitChance}% <color=#9BA4FF>Critical</color> Chance";
            
            // Affix lines are joined with a newline and a "> " marker. The same marker is put
            // before the first affix below, so every affix line starts with it.
            string affixDescription = string.Join("\n> ", weaponStats.affixes.Select(affix => GetAffixDescription(affix)));
            affixText.text = GetDescription() + "\n> " + affixDescription;
        }
    }

    /// <summary>
    /// The table starts with an empty entry so a level can be used directly as the index. Anything
    /// outside 1 to 15 returns an empty string instead of going out of bounds.
    /// </summary>
    private string ToRoman(int number)
    {
        string[] numbers = {
            "", "i", "ii", "iii", "iv", "v", "vi", "vii", "viii", "ix", "x", "xi", "xii", "xiii", "xiv", "xv",
        };
        if (number < 1 || number > 15) return "";
        return numbers[number];
    }

    /// <summary>
    /// Turns one affix into a rich-text line chosen by its type, with affix.value filled in. For
    /// some types the value picks a highlight color.
    /// </summary>
    private string GetAffixDescription(Affix affix)
    {
        // The match ignores case, and full and short forms of an effect name share a color.
        // Unknown effects are shown in white, and the text keeps its original casing.
        string GetEffectColor(string effect){
            switch (effect.ToLower()) {
                case "burning":
                case "burn":
                    return $"<color=#FF8010>{effect}</color>";
                case "chilled":
                case "chill":
                    return $"<color=#469AFF>{effect}</color>";
                case "poisoned":
                case "poison":
                    return $"<color=#00FF30>{effect}</color>";
                case "bleeding":
                case "bleed":
                    return $"<color=#FF1D58>{effect}</color>";
                default:
                    return $"<color=white>{effect}</color>";
            }
        }

        // Values up to 20 use the plain color and the word "chance". Higher values use the
        // highlight color and the words "hit chance".
        string GetCriticalChanceColor(float chance){
            return chance <= 20 ? 
            $"<color=#86D98C>+{chance}%</color> <color=#9BA4FF>critical</color> <color=#86D98C>chance</color>" : 
            $"<color=#FFC323>+{chance}%</color> <color=#9BA4FF>critical</color> <color=#FFC323>hit chance</color>";
        }

        // Values up to 30 use the plain color. Higher values use the highlight color.
        string GetEvadeChanceColor(float chance){
            return chance <= 30 ? 
            $"<color=#86D98C>{affix.value}% to evade incoming damage</color>" : 
            $"<color=#FFC323>{chance}% to evade incoming damage</color>";
        }

        // Bonuses below 45 percent use the plain color. From 45 on they use the highlight color.
        string GetBaseDamageColor(float damage){
            return damage < 45 ? 
            $"<color=#86D98C>+{damage}%</color> <color=#FF5B5B>damage</color>" : 
            $"<color=#FFC323>+{damage}%</color> <color=#FF5B5B>damage</color>";
        }

        // Only a value of exactly 35 gets the highlight color. The effect name inside the line
        // gets its own color from GetEffectColor.
        string GetDamageEffectColor(float value){
            return value != 35 ? 
            $"<color=#86D98C>+{affix.value}% damage to</color> {GetEffectColor(affix.targetEffect)} <color=#86D98C>enemies</color>" : 
            $"<color=#FFC323>+{affix.value}% damage to</color> {GetEffectColor(affix.targetEffect)} <color=#FFC323>enemies</color>";
        }
        
        // Any affix type not listed here shows "Unknown affix".
        return affix.type switch
        {
            AffixType.BaseDamageBoost => GetBaseDamageColor(affix.value),
            AffixType.DamageVsEffect => GetDamageEffectColor(affix.value),
            AffixType.ApplyEffect => $"<color=#86D98C>+{affix.value}% chance to {GetEffectColor(affix.targetEffect)} enemies</color>",
            AffixType.OnKillSpeedBoost => $"<color=#86D98C>Increase</color> <color=#E2FF81>movement speed</color> <color=#86D98C>after a kill</color>",
            AffixType.CritialHitChance => GetCriticalChanceColor(affix.value),
            AffixType.BelowHalfHealthBoost => $"<color=#86D98C>+{affix.value}% damage below 50%</color> <color=#FF7DC6>health</color>",
            AffixType.EvadeAttack => GetEvadeChanceColor(affix.value),
            AffixType.EmpowerAttack => $"<color=#EEA2FF>{affix.value}% chance to</color> <color=#FFFFFF>empower</color> <color=#EEA2FF>the weapon after a hit</color>",
            AffixType.ChainLightning => $"<color=#EEA2FF>50% chance to</color> <color=#00FFF8>chain lightning</color> <color=#EEA2FF>to {affix.value} nearby {(affix.value == 1 ? "enemy" : "enemies")}</color>",
            AffixType.LifeSteal => $"<color=#FFC323>Restores {affix.value}%</color> <color=#FF7DC6>health</color> <color=#FFC323>on hit</color>",
            _ => "Unknown affix"
        };
    }
}
