/*
 * Checks the HUD's kill counter and its played-time text.
 */
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
    [Fact]
    public void KillingAnEnemyWithTheMaceCountsOnTheHud()
    {
        room = new Room();
        EnemyHealth enemy = Enemy(0.5f, 0f, 100f);
        room.Roll();
        WeaponAnimationManager mace = room.Hold("Mace", "Sai");

        // The loop stops once the destroyed enemy tests false, and stops in any case after 20
        // swings.
        for (int i = 0; i < 20 && enemy; i++) Room.Swing(mace);
        // One frame lets the HUD pick up the new kill count.
        Room.Frames(1);

        Assert.False(enemy);
        Assert.Equal("Enemies Killed: 1", room.enemiesKilledText.text);
    }

    [Fact]
    public void TimePlayedFollowsTheTimeTheRoomHasRun()
    {
        room = new Room();
        // 89.6 seconds is shown as 1m 30s, so the time is rounded rather than truncated; the
        // zero-length step runs one more update to refresh the text.
        Host.Step(89.6f);
        Host.Step(0f);
        Assert.Equal("Time Played: 1m 30s", room.timePlayedText.text);
    }
}
