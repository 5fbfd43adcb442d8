/*
 * Checks bow aiming and arrows, chain-lightning bolts and the empowered attack. Objects are
 * counted through All, so a test can see when arrows, bolts and effect objects appear and go away.
 * Timings are measured in frames run through Room.Frames.
 */
using UnityEngine;
using Xunit;

public class ProjectileTests : GameTest
{
    /// <summary>
    /// Finds every live object of type T, in no particular order.
    /// </summary>
    private static T[] All<T>() where T : Object => Object.FindObjectsByType<T>(FindObjectsSortMode.None);

    [Fact]
    public void TheBowAimsAtTheMouseElseTheNearestEnemyElseWhereCyrusFaces()
    {
        WeaponAnimationManager bow = Hold("Bow");
        // With x at 960 the mouse sits straight above the player on screen, and the bow turns to
        // 90 degrees.
        Input.mousePosition = new Vector3(960f, 756f, 0f);
        Room.Frames(1);
        Assert.Equal(90f, bow.transform.rotation.eulerAngles.z, 2);

        // With the mouse disabled the bow aims at the nearest enemy: the one 1 below, not the one
        // 3 to the left.
        PlayerPrefs.SetInt("MouseDisabled", 1);
        EnemyHealth below = Enemy(0f, -1f), left = Enemy(-3f);
        Room.Frames(1);
        Assert.Equal(-90f, bow.transform.rotation.eulerAngles.z, 2);

        Object.Destroy(below.gameObject);
        Object.Destroy(left.gameObject);
        room.cyrus.transform.localScale = new Vector3(-1f, 1f, 1f);
        // Two frames are run so the destroyed enemies are gone; the bow then points the way the
        // flipped player faces.
        Room.Frames(2);
        Assert.Equal(new Vector3(-1f, 0f, 0f), bow.GetComponent<BowAnimator>().direction);
    }

    [Fact]
    public void AnArrowLoosesAfterTheDrawFliesStraightAndLosesDamageOverItsFlight()
    {
        WeaponAnimationManager bow = Hold("Bow");
        PlayerPrefs.SetInt("MouseDisabled", 1);
        // The only enemy sits at x 20, straight to the right.
        EnemyHealth enemy = Enemy(20f);
        float damage = Damage(bow.gameObject);

        bow.Attack();
        // No arrow exists 20 frames after the attack; one appears by frame 22.
        Room.Frames(20);
        Assert.Empty(All<Arrow>());
        Room.Frames(2);
        Arrow arrow = Assert.Single(All<Arrow>());
        Assert.Equal(damage, Damage(arrow.gameObject));

        Room.Frames(30);
        // The damage loses half of the fraction 0.35/0.75, so 100 damage becomes about 76.7.
        Assert.Equal(damage * (1f - 0.5f * 0.35f / 0.75f), Damage(arrow.gameObject), 2);
        Assert.Equal(0f, arrow.transform.position.y, 3);
        Room.Frames(90);
        // The damage stops falling at half: the arrow reaches x 20 and deals damage / 2.
        Assert.Equal(1000f - damage / 2f, enemy.health, 2);
        Room.Frames(180);
        Assert.Empty(All<Arrow>());
    }

    [Fact]
    public void AnArrowIsGoneAtAWall()
    {
        WeaponAnimationManager bow = Hold("Bow");
        PlayerPrefs.SetInt("MouseDisabled", 1);
        Enemy(20f);
        var wall = new GameObject("Wall") { layer = LayerMask.NameToLayer("Walls") };
        wall.AddComponent<BoxCollider2D>();
        // The wall at x 3 stands between the bow and the enemy, and the arrow is gone within 40
        // frames.
        wall.transform.position = new Vector3(3f, 0f, 0f);

        bow.Attack();
        Room.Frames(40);

        Assert.Empty(All<Arrow>());
    }

    [Fact]
    public void ChainLightningSendsBoltsThatHitTheNearestOtherEnemies()
    {
        room = new Room();
        // Measured from the source, the others lie 2, 1 and 6 away.
        EnemyHealth source = Enemy(0f), near = Enemy(2f), nearer = Enemy(-1f), far = Enemy(6f);

        source.ChainLightning(10f, 0f);
        // A count of 0 sends no bolt.
        Assert.Empty(All<LightningBoltAnimation>());
        source.ChainLightning(10f, 2f);
        // A count of 2 sends two bolts, to the two nearest others (1 and 2 away), skipping the
        // source and the enemy 6 away.
        Assert.Equal(2, All<LightningBoltAnimation>().Length);
        Room.Frames(60);

        Assert.Equal(990f, near.health);
        Assert.Equal(990f, nearer.health);
        Assert.Equal(1000f, far.health);
        Assert.Equal(1000f, source.health);
        Assert.Empty(All<LightningBoltAnimation>());
        Assert.NotNull(GameObject.Find("LightningHit"));
    }

    [Fact]
    public void ABoltVanishesWhenItsTargetIsGoneOrItsLifetimeEnds()
    {
        room = new Room();
        EnemyHealth source = Enemy(0f), target = Enemy(1f);
        source.ChainLightning(10f, 1f);
        Object.Destroy(target.gameObject);
        Room.Frames(2);
        // Once its target is destroyed, a bolt is gone within two frames.
        Assert.Empty(All<LightningBoltAnimation>());

        Enemy(100f);
        source.ChainLightning(10f, 1f);
        Room.Frames(110);
        // A bolt toward an enemy 100 away is still there after 110 frames and gone by 125, which
        // bounds its lifetime.
        Assert.Single(All<LightningBoltAnimation>());
        Room.Frames(15);
        Assert.Empty(All<LightningBoltAnimation>());
    }

    [Fact]
    public void AnEmpoweredWeaponReleasesATripleDamageAttackOnItsNextHit()
    {
        // A value of 100 empowers the weapon on its first hit.
        WeaponAnimationManager mace = Hold("Mace", new Affix { type = AffixType.EmpowerAttack, value = 100 });
        EnemyHealth enemy = Enemy(0.5f);
        float damage = Damage(mace.gameObject);

        Room.Swing(mace);
        Assert.NotNull(GameObject.Find("EmpowerIcon"));
        Assert.Equal(1000f - damage, enemy.health, 2);

        Room.Swing(mace);
        Assert.Null(GameObject.Find("EmpowerIcon"));
        // The second swing removes 4 times the damage, matching its normal hit plus a
        // triple-damage release, and it uses up the icon.
        Assert.Equal(1000f - 5f * damage, enemy.health, 2);
        Assert.NotNull(GameObject.Find("EmpoweredAttack"));
        Room.Frames(15);
        // The EmpoweredAttack effect object is gone within 15 frames.
        Assert.Null(GameObject.Find("EmpoweredAttack"));
    }
}
