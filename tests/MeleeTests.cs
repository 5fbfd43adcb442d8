/*
 * Checks melee weapons held through the switch pickups: picking up, putting down, the order of
 * combo animations, and the states that block an attack. Room.Swing runs a full attack, so each
 * call advances one step of the combo.
 */
using UnityEngine;
using Xunit;

public class MeleeTests : GameTest
{
    [Fact]
    public void SwitchPicksTheWeaponUpAndPutsItDownReset()
    {
        room = new Room();
        room.Roll();
        WeaponStatsGenerator mace = Stats(room.weapons["Mace"]);
        SwitchWeaponManager pickup = room.pickups["Mace"];

        // Holding the Mace activates it, hides its pickup sprite, copies its evade chance to the
        // player and marks it purchased.
        WeaponAnimationManager manager = room.Hold("Mace", "Sai");

        Assert.True(manager.gameObject.activeSelf);
        Assert.False(pickup.sprite.activeSelf);
        Assert.Equal(mace.evadeChance, PlayerHealth.evadeChance);
        Assert.True(mace.purchased);

        manager.transform.localScale = new Vector3(1f, -1f, 1f);
        // The weapon is flipped and all three animation flags are set, so the test can show that
        // Switch clears them.
        manager.isAttacking = manager.isStartingAnimation = manager.isTransitioningAnimation = true;
        pickup.Switch();

        Assert.False(manager.gameObject.activeSelf);
        Assert.True(pickup.sprite.activeSelf);
        Assert.Equal(1f, manager.transform.localScale.y);
        Assert.False(manager.isAttacking || manager.isStartingAnimation || manager.isTransitioningAnimation);
    }

    /// <summary>
    /// Each row lists the states of successive swings. Scimitar returns to Down rather than Draw
    /// after Up, Sai repeats Forward, Mace always swings, and Dagger alternates after its opening
    /// Down.
    /// </summary>
    [Theory]
    [InlineData("Scimitar", "ScimitarDraw", "ScimitarDown", "ScimitarUp", "ScimitarDown")]
    [InlineData("Sai", "SaiDown", "SaiForward", "SaiForward")]
    [InlineData("Mace", "MaceSwing", "MaceSwing")]
    [InlineData("Dagger", "DaggerDown", "DaggerUp", "DaggerDownFromUp", "DaggerUp")]
    public void EachAttackPlaysTheNextAnimationOfTheCombo(string weapon, params string[] combo)
    {
        WeaponAnimationManager manager = Hold(weapon);
        var animator = manager.GetComponent<Animator>();
        var blade = manager.GetComponent<BoxCollider2D>();

        foreach (string state in combo)
        {
            Room.Swing(manager);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName(state));
        }
        Room.Frames(1);
        // Once the swings end and a frame passes, the blade's collider is off; one Attack and one
        // frame turn it back on.
        Assert.False(blade.enabled);

        manager.Attack();
        Room.Frames(1);
        Assert.True(blade.enabled);
    }

    [Fact]
    public void NoAttackStartsWhileASwingStartsOrReturnsToIdle()
    {
        WeaponAnimationManager manager = Hold("Scimitar");
        var animator = manager.GetComponent<Animator>();

        // While the swing is starting, Attack leaves the animator in idle; the second
        // StartingSwingAnimation call closes that window before the next check.
        manager.StartingSwingAnimation();
        manager.Attack();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("ScimitarIdle"));
        manager.StartingSwingAnimation();

        // The transition to idle blocks an attack in the same way, until DisableTransitionToIdle.
        manager.EnableTransitionToIdle();
        manager.Attack();
        Assert.False(manager.isAttacking);
        manager.DisableTransitionToIdle();

        manager.Attack();
        // With both windows closed, the attack starts the first combo state.
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("ScimitarDraw"));
    }
}
