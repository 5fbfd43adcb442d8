using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: the tests run one at a time, each on a new game.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected const string ControllerBack = "<Gamepad>/buttonEast";
    protected Room room;

    protected GameTest()
    {
        // Game state is static and outlives a test, so every new game resets it and reseeds the
        // random rolls so they repeat.
        Host.Reset();
        Random.InitState(1);
        RoomManager.enemiesKilled = 0;
        RoomManager.timePlayed = 0f;
        // Depth sets the rolled level and quality; a test that needs another depth sets it before
        // rolling.
        RoomManager.currentDepth = 3;
        PlayerHealth.health = PlayerHealth.baseHealth;
    }

    protected static WeaponStatsGenerator Stats(GameObject weapon) => weapon.GetComponent<WeaponStatsGenerator>();

    protected static float Damage(GameObject weapon) => weapon.GetComponent<WeaponDamage>().Damage;

    protected EnemyHealth Enemy(float x, float y = 0f, float health = 1000f)
    {
        EnemyHealth enemy = room.SpawnEnemy(new Vector3(x, y, 0f));
        enemy.health = health;
        return enemy;
    }

    // Cyrus holds the rolled weapon with the given affixes and no critical chance.
    protected WeaponAnimationManager Hold(string weapon, params Affix[] affixes)
    {
        // Keeps a room the test already built, so enemies spawned before holding stay in it.
        room ??= new Room();
        room.Roll();
        // The other weapon is the first name that differs, so the two held weapons are never the
        // same.
        WeaponAnimationManager manager = room.Hold(weapon, Room.weaponNames.First(name => name != weapon));
        Stats(manager.gameObject).affixes = affixes.ToList();
        Stats(manager.gameObject).criticalHitChance = 0f;
        // Re-initialised so the damage component sees the replaced affixes and the zeroed critical
        // chance.
        manager.GetComponent<WeaponDamage>().Initialize();
        return manager;
    }
}
