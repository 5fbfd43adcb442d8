using UnityEngine;
using Xunit;

// The engine stand-in's state is static: the tests run one at a time, each on a new game.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected GameTest()
    {
        Host.Reset();
        Random.InitState(1);
        RoomManager.enemiesKilled = 0;
        RoomManager.timePlayed = 0f;
        RoomManager.currentDepth = 3;
        PlayerHealth.health = PlayerHealth.baseHealth;
    }
}
