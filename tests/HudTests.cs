using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
    [Fact]
    public void KillingAnEnemyWithTheMaceCountsOnTheHud()
    {
        var room = new Room();
        EnemyHealth enemy = room.SpawnEnemy(new Vector3(0.5f, 0f, 0f));
        room.Roll();
        WeaponAnimationManager mace = room.Hold("Mace", "Sai");

        for (int i = 0; i < 20 && enemy; i++) Room.Swing(mace);
        Room.Frames(1);

        Assert.False(enemy);
        Assert.Equal("Enemies Killed: 1", room.enemiesKilledText.text);
    }
}
