/*
 * Checks the text that weapon cards show once a weapon is rolled and held. Each test reads a
 * card's text lines through the Lines helper and compares them with the held weapon's stats. The
 * lines are, in order: title, DPS, attack speed, critical chance, and the weapon's special text
 * followed by its affixes. The active card and the pause menu card must show the same lines. The
 * last test checks the colours of affixes on either side of a threshold, and the title of a weapon
 * above level fifteen.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class CardTests : GameTest
{
    private static string[] Lines(MonoBehaviour card) =>
        card.gameObject.GetComponentsInChildren<TextMeshProUGUI>(true).Select(text => text.text).ToArray();

    [Fact]
    public void TheActiveCardShowsTheHeldWeaponAndTheOtherTheWeaponToSwitchTo()
    {
        room = new Room();
        room.Roll();
        // The stats are read after Roll, so the expected text below uses the values just rolled.
        WeaponStatsGenerator sai = Stats(room.weapons["Sai"]);
        room.Hold("Sai", "Bow");

        room.ShowCards();
        // UpdateCard rewrites the texts from the held weapon, and one frame runs before the lines
        // are read.
        room.activeCard.UpdateCard();
        Room.Frames(1);

        string[] active = Lines(room.activeCard);
        // The table only covers levels zero to five, so a rolled level above five would make this
        // index throw; level 3, for example, gives "iii".
        string roman = new[] { "", "i", "ii", "iii", "iv", "v" }[sai.level];
        // The title is the name, then the level numeral and the quality in yellow; level 2 at
        // quality 1 reads "Sai - <color=yellow>Lv. ii (+1)</color>".
        Assert.Equal($"Sai - <color=yellow>Lv. {roman} (+{sai.quality})</color>", active[0]);
        // The DPS is trueDamage rounded to a whole number; StartsWith allows more text after the
        // tag.
        Assert.StartsWith($"<color=#FF5B5B><size=6>{Mathf.RoundToInt(sai.trueDamage)} DPS</size></color>", active[1]);
        Assert.Equal("0.25s Attack Speed", active[2]);
        Assert.Equal($"{sai.criticalHitChance}% <color=#9BA4FF>Critical</color> Chance", active[3]);
        Assert.StartsWith("Critical hits apply <color=#FF1D58>bleeding</color>\n> ", active[4]);
        // Each affix follows a "\n> " separator, so the piece count minus one is the affix count;
        // two affixes split into three pieces.
        Assert.Equal(sai.affixes.Count, active[4].Split("\n> ").Length - 1);
        // The card holds exactly one CardSprite, counting inactive objects too.
        Assert.Single(room.activeCard.gameObject.GetComponentsInChildren<Transform>(true), t => t.name == "CardSprite");
        // The switch card shows the other weapon, here the Bow with its own special line.
        Assert.StartsWith("Bow - ", Lines(room.switchCard)[0]);
        Assert.StartsWith("Arrow damage decreases over flight time", Lines(room.switchCard)[4]);
    }

    [Fact]
    public void ThePauseMenuCardShowsTheActiveWeapon()
    {
        room = new Room();
        room.Roll();
        room.Hold("Dagger", "Mace");

        room.pauseCard.UpdateCard();
        room.activeCard.UpdateCard();

        Assert.StartsWith("Dagger - ", Lines(room.pauseCard)[0]);
        // The pause card repeats the active card line for line.
        Assert.Equal(Lines(room.activeCard), Lines(room.pauseCard));
    }

    [Fact]
    public void AffixColoursChangeAtTheirThresholdsAndLevelsPastFifteenShowNoNumeral()
    {
        // The affixes come in pairs placed on either side of a colour change: 20/25 critical
        // chance, 44/45 damage, 30/40 evade and 25/35 damage against an effect.
        WeaponAnimationManager mace = Hold("Mace",
            new Affix { type = AffixType.CritialHitChance, value = 20 },
            new Affix { type = AffixType.CritialHitChance, value = 25 },
            new Affix { type = AffixType.BaseDamageBoost, value = 44 },
            new Affix { type = AffixType.BaseDamageBoost, value = 45 },
            new Affix { type = AffixType.EvadeAttack, value = 30 },
            new Affix { type = AffixType.EvadeAttack, value = 40 },
            new Affix { type = AffixType.DamageVsEffect, value = 25, targetEffect = "chilled" },
            new Affix { type = AffixType.DamageVsEffect, value = 35, targetEffect = "burning" },
            new Affix { type = AffixType.ApplyEffect, value = 10, targetEffect = "frozen" },
            new Affix { type = AffixType.ChainLightning, value = 1 },
            new Affix { type = AffixType.ChainLightning, value = 2 });
        // The level is set after Hold, so the roll cannot overwrite it.
        Stats(mace.gameObject).level = 16;

        room.activeCard.UpdateCard();
        room.pauseCard.UpdateCard();

        Assert.Equal(Lines(room.activeCard), Lines(room.pauseCard));
        // Piece 0 is the Mace's special text, so the affixes start at piece 1, in list order.
        string[] affixes = Lines(room.activeCard)[4].Split("\n> ");
        // At level 16 the numeral is empty, which leaves two spaces between "Lv." and "(+".
        Assert.StartsWith("Mace - <color=yellow>Lv.  (+", Lines(room.activeCard)[0]);
        // The lower value uses the shorter wording "chance"; the higher value at 162 changes both
        // the colour and the wording.
        Assert.Equal("<color=#86D98C>+20%</color> <color=#9BA4FF>critical</color> <color=#86D98C>chance</color>", affixes[1]);
        Assert.Equal("<color=#FFC323>+25%</color> <color=#9BA4FF>critical</color> <color=#FFC323>hit chance</color>", affixes[2]);
        Assert.Equal("<color=#86D98C>+44%</color> <color=#FF5B5B>damage</color>", affixes[3]);
        Assert.Equal("<color=#FFC323>+45%</color> <color=#FF5B5B>damage</color>", affixes[4]);
        Assert.Equal("<color=#86D98C>30% to evade incoming damage</color>", affixes[5]);
        Assert.Equal("<color=#FFC323>40% to evade incoming damage</color>", affixes[6]);
        // The effect name is coloured by the effect, so chilled and burning get different colours
        // within the same pattern.
        Assert.Equal("<color=#86D98C>+25% damage to</color> <color=#469AFF>chilled</color> <color=#86D98C>enemies</color>", affixes[7]);
        Assert.Equal("<color=#FFC323>+35% damage to</color> <color=#FF8010>burning</color> <color=#FFC323>enemies</color>", affixes[8]);
        Assert.Equal("<color=#86D98C>+10% chance to <color=white>frozen</color> enemies</color>", affixes[9]);
        // The wording follows the count: 1 gives "enemy" and 2 gives "enemies".
        Assert.EndsWith("to 1 nearby enemy</color>", affixes[10]);
        Assert.EndsWith("to 2 nearby enemies</color>", affixes[11]);
    }
}
