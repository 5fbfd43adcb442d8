// Does the part of Unity's scene and prefab files, which can't be had here: builds the start screen (build
// index 0) and the room (build index 1) with their prefabs (blank art), setting serialized fields as the
// inspector would, and plays what the animation clips and controllers would do around an attack.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the start screen inside one Host.Load and keeps its parts in public fields, so the caller
/// can press the buttons and then read the menu, loading screen and music state.
/// </summary>
public class StartScene
{
    public StartScreen startScreen;
    public Image loadingScreen;
    public GameObject playButton;
    public GameObject optionsMenu;
    public AudioSource music;

    public StartScene()
    {
        // No Awake or OnEnable runs inside Load, so every Set below lands before StartScreen or
        // MusicManager wakes and reads its fields.
        Host.Load(() =>
        {
            var canvas = new GameObject("Canvas");
            loadingScreen = Room.Make("LoadingScreen", canvas).AddComponent<Image>();
            // The loading screen starts hidden and the options menu inactive; Load wakes only
            // objects active in the hierarchy, so nothing under OptionsMenu wakes here.
            loadingScreen.enabled = false;
            playButton = Room.Make("PlayButton", canvas);
            optionsMenu = Room.Make("OptionsMenu", canvas);
            optionsMenu.SetActive(false);
            startScreen = canvas.AddComponent<StartScreen>().Set("loadingScreen", loadingScreen).Set("playButton", playButton)
                .Set("backButton", Room.Make("BackButton", optionsMenu)).Set("optionsMenu", optionsMenu);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var musicManager = new GameObject("MusicManager");
            music = musicManager.AddComponent<AudioSource>();
            musicManager.AddComponent<MusicManager>().Set("audioSource", music).Set("tracks", new[] { new AudioClip { name = "Title" } });
        });
        // Called after Load returns because MusicManager sets its static instance in Awake, which
        // Load runs only once build has finished; called inside build it would meet a null
        // instance.
        MusicManager.SwitchToMusic("Title");
    }
}

/// <summary>
/// Builds the room: prefabs, Cyrus with all five weapons and their floor pickups, camera,
/// RoomManager, HUD counters and the three cards, keeping what the caller needs in fields.
/// </summary>
public class Room
{
    public static readonly string[] weaponNames = { "Scimitar", "Sai", "Mace", "Dagger", "Bow" };

    public GameObject cyrus;
    public PlayerMovement playerMovement;
    public readonly Dictionary<string, GameObject> weapons = new Dictionary<string, GameObject>();
    public readonly Dictionary<string, SwitchWeaponManager> pickups = new Dictionary<string, SwitchWeaponManager>();
    public GameObject enemy;
    public TextMeshProUGUI enemiesKilledText;
    public TextMeshProUGUI timePlayedText;
    public WeaponCardsUpdater activeCard;
    public WeaponCardsUpdater switchCard;
    public PauseMenuCardsUpdater pauseCard;

    public Room()
    {
        Host.Load(() =>
        {
            var prefabs = new GameObject("Prefabs");
            // Prefabs hang under this inactive parent, so they get no Awake, Update or trigger
            // checks; a copy keeps the prefab's own activeSelf, so once it has no inactive parent
            // it runs.
            prefabs.SetActive(false);

            GameObject arrow = Make("Arrow", prefabs);
            var arrowDamage = arrow.AddComponent<WeaponDamage>();
            arrow.AddComponent<Arrow>().Set("weaponDamage", arrowDamage).Set("speed", 10f);
            arrow.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.2f);
            // Set on the prefab so every arrow copy carries it, since Clone copies public fields.
            arrow.AddComponent<WeaponAnimationManager>().isAttacking = true;

            GameObject bolt = Make("LightningBolt", prefabs);
            LightningBoltAnimation boltAnimation = bolt.AddComponent<LightningBoltAnimation>()
                .Set("rb", bolt.AddComponent<Rigidbody2D>()).Set("lightningHit", Make("LightningHit", prefabs));
            boltAnimation.speed = 8f;
            boltAnimation.lifetime = 2f;
            bolt.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);

            GameObject empoweredAttack = Make("EmpoweredAttack", prefabs);
            // The Animator's state name is a serialized field, so each copy of this prefab starts
            // in the EmpoweredAttack state, while its clip time is not serialized and starts at 0.
            empoweredAttack.AddComponent<Animator>().CrossFade("EmpoweredAttack", 0f);
            empoweredAttack.AddComponent<EmpoweredAttackAnimation>();
            // A 3 by 3 box meets a 1 by 1 enemy box whose centre lies within (3 + 1) / 2 = 2 units
            // on each axis.
            empoweredAttack.AddComponent<BoxCollider2D>().size = new Vector2(3f, 3f);

            enemy = Make("Enemy", prefabs);
            enemy.layer = LayerMask.NameToLayer("Enemy");
            enemy.AddComponent<BoxCollider2D>();
            // damageText is a child of the enemy prefab, so each copy points at its own text,
            // while lightningBolt and poisonCloud lie outside it and stay the shared prefabs; Set
            // returns the EnemyHealth, so health is set on the same object.
            enemy.AddComponent<EnemyHealth>().Set("lightningBolt", bolt).Set("poisonCloud", Make("PoisonCloud", prefabs))
                .Set("damageText", Make("DamageText", enemy).AddComponent<TextMeshProUGUI>()).health = 100f;

            // Cyrus is an active root object, so it wakes at the end of Load; its weapons are
            // added under it inactive.
            cyrus = new GameObject("Cyrus");
            playerMovement = cyrus.AddComponent<PlayerMovement>();
            playerMovement.empowerIcon = Make("EmpowerIcon", prefabs);
            cyrus.AddComponent<PlayerHealth>().Set("empoweredAttack", empoweredAttack);
            GameObject cardSprite = Make("CardSprite", prefabs);
            // The loop index picks each weapon's damage type and stats and places its pickup: the
            // Mace at index 2 gets base damage 20, 45 attack frames and a pickup at x = 0.
            for (int i = 0; i < weaponNames.Length; i++) AddWeapon(weaponNames[i], i, arrow, cardSprite);

            // At z -10 with the default orthographic size 5, a mouse at (1100, 540) maps to world
            // x = (1100 - 960) * 10 / 1080 ≈ 1.3, y = 0, just past the enemies at x 0.8 to 1.
            new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
            new GameObject("RoomManager").AddComponent<RoomManager>();
            var hud = new GameObject("HUD");
            enemiesKilledText = Make("EnemiesKilled", hud).AddComponent<TextMeshProUGUI>();
            enemiesKilledText.gameObject.AddComponent<EnemiesKilled>().Set("text", enemiesKilledText);
            timePlayedText = Make("TimePlayed", hud).AddComponent<TextMeshProUGUI>();
            timePlayedText.gameObject.AddComponent<TimePlayed>().Set("text", timePlayedText);
            // The cards come after Cyrus because Card hands each updater the PlayerMovement.
            activeCard = Card<WeaponCardsUpdater>("ActiveWeaponCardOutline");
            switchCard = Card<WeaponCardsUpdater>("SwitchWeaponCardOutline");
            pauseCard = Card<PauseMenuCardsUpdater>("PauseMenuCard");
        });
    }

    /// <summary>
    /// Makes an empty named object under parent; the prefabs, texts and markers in this class are
    /// built from it.
    /// </summary>
    public static GameObject Make(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Joins the text of every TextMeshProUGUI under the card, inactive ones included, one per line
    /// in the order GetComponentsInChildren returns them.
    /// </summary>
    public static string Text(MonoBehaviour card) =>
        string.Join("\n", card.gameObject.GetComponentsInChildren<TextMeshProUGUI>(true).Select(t => t.text));

    // A weapon waits under Cyrus, inactive; its pickup on the floor holds it and the floor sprite.
    private void AddWeapon(string name, int index, GameObject arrow, GameObject cardSprite)
    {
        GameObject weapon = Make(name, cyrus);
        weapon.SetActive(false);
        var animator = weapon.AddComponent<Animator>();
        // The idle state is named after the weapon, such as "MaceIdle"; ReturnToIdle builds the
        // same name again from the object's name.
        animator.CrossFade(name + "Idle", 0f);
        // Any name but the first four gets the bow animator; only the names in weaponNames are
        // passed here.
        MonoBehaviour animation = name switch
        {
            "Scimitar" => weapon.AddComponent<Scimitar>(),
            "Sai" => weapon.AddComponent<SaiAnimator>(),
            "Mace" => weapon.AddComponent<MaceAnimator>(),
            "Dagger" => weapon.AddComponent<DaggerAnimator>(),
            _ => weapon.AddComponent<BowAnimator>()
        };
        var stats = weapon.AddComponent<WeaponStatsGenerator>();
        // The index is cast to the DamageType value with the same number.
        stats.type = (WeaponStatsGenerator.DamageType)index;
        stats.baseDamage = new[] { 12f, 6f, 20f, 5f, 10f }[index];
        stats.attackFrames = new[] { 30f, 15f, 45f, 12f, 40f }[index];
        var damage = weapon.AddComponent<WeaponDamage>();
        damage.weaponStatsGenerator = stats;
        damage.animator = animator;
        // Stats and damage point at each other: the damage reads its stats, and the stats get
        // their WeaponDamage through Set.
        stats.Set("weaponDamage", damage);
        animation.Set("animator", animator);
        // Only the bow gets the arrow prefab and its stats.
        if (animation is BowAnimator) animation.Set("arrow", arrow).Set("weaponStatsGenerator", stats);
        weapon.AddComponent<WeaponAnimationManager>().IWeaponReference = animation;
        // With the weapon at the origin and enemies of size 1, a 2 by 2 melee box touches an enemy
        // within (2 + 1) / 2 = 1.5 units on each axis, reaching all three spawned enemies, while
        // the bow's box reaches only within 0.6, none of them.
        weapon.AddComponent<BoxCollider2D>().size = animation is BowAnimator ? new Vector2(0.2f, 0.2f) : new Vector2(2f, 2f);
        // The card marker is a child, which Hold finds with GetComponentInChildren<CardName>.
        CardName cardName = Make("Card", weapon).AddComponent<CardName>();
        cardName.cardName = name;
        cardName.cardSprite = cardSprite;
        weapons[name] = weapon;

        var pickup = new GameObject(name + "Pickup");
        // Pickups lie two units apart on y = -3, from x = -4 for the Scimitar to x = 4 for the
        // Bow.
        pickup.transform.position = new Vector3(index * 2f - 4f, -3f, 0f);
        SwitchWeaponManager manager = pickup.AddComponent<SwitchWeaponManager>()
            .Set("weaponStatsGenerator", stats).Set("weapon", weapon);
        manager.sprite = Make("FloorSprite", pickup);
        pickups[name] = manager;
    }

    /// <summary>
    /// Builds a card with five text children named after the updater's fields; Host.Set throws when
    /// T has no field of one of these names, so both updater types must declare all five.
    /// </summary>
    private T Card<T>(string name) where T : MonoBehaviour, new()
    {
        var card = new GameObject(name);
        T updater = card.AddComponent<T>().Set("playerMovement", playerMovement);
        foreach (string field in new[] { "nameText", "damageText", "attackSpeedText", "criticalHitChanceText", "affixText" })
            updater.Set(field, Make(field, card).AddComponent<TextMeshProUGUI>());
        return updater;
    }

    /// <summary>
    /// Copies the enemy prefab at position, so each copy has its own health and damage text, and
    /// returns the copy's EnemyHealth.
    /// </summary>
    public EnemyHealth SpawnEnemy(Vector3 position) =>
        Object.Instantiate(enemy, position, Quaternion.identity).GetComponent<EnemyHealth>();

    // What the room's spawner does: rolls each weapon at the current depth.
    public void Roll()
    {
        foreach (GameObject weapon in weapons.Values)
        {
            var stats = weapon.GetComponent<WeaponStatsGenerator>();
            // Depth is set before Initialize so the roll uses it: with currentDepth 3, each of the
            // five weapons rolls at depth 3.
            stats.depth = RoomManager.currentDepth;
            stats.Initialize();
        }
    }

    // What Cyrus does at a pickup: takes the weapon up, with another weapon lying near to switch to.
    public WeaponAnimationManager Hold(string name, string near)
    {
        // The pickup switches first, then Cyrus gets the weapon, its card marker and the near
        // weapon; both names must be keys, or the dictionary lookup throws KeyNotFoundException.
        pickups[name].Switch();
        playerMovement.activeWeapon = weapons[name];
        playerMovement.activeWeaponInformation = weapons[name].GetComponentInChildren<CardName>();
        playerMovement.switchingWeapon = weapons[near];
        return weapons[name].GetComponent<WeaponAnimationManager>();
    }

    public void ShowCards()
    {
        // The caller runs this after Roll and Hold, once the held and near weapons are set on
        // PlayerMovement.
        activeCard.UpdateCard();
        switchCard.UpdateCard();
        pauseCard.UpdateCard();
    }

    // One attack with the events its clip fires: the swing starts, the blade sweeps, the damage ends.
    public static void Swing(WeaponAnimationManager manager)
    {
        // StartingSwingAnimation fires as the clip starts and again three frames later, then 40
        // frames, about 0.67 s at the 1/60 s step, pass before DisableDamage; trigger checks run
        // in each of these 43 frames, so the weapon's collider can meet enemies while they pass.
        manager.Attack();
        manager.StartingSwingAnimation();
        Frames(3);
        manager.StartingSwingAnimation();
        Frames(40);
        manager.DisableDamage();
    }

    // The end of a combo: the clip's transition events and the controller's return to the idle state.
    public static void ReturnToIdle(WeaponAnimationManager manager)
    {
        // The two transition events bracket one frame, and CrossFade resets the animator's clip
        // time to 0 in the idle state between them.
        manager.EnableTransitionToIdle();
        manager.GetComponent<Animator>().CrossFade(manager.name + "Idle", 0f);
        Frames(1);
        manager.DisableTransitionToIdle();
    }

    public static void Frames(int count)
    {
        // Each Step advances 1/60 s by default, so 60 frames make one second of game time.
        for (int i = 0; i < count; i++) Host.Step();
    }
}
