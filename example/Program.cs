/*
 * Builds the level scene from code and runs it with no window. Level puts every object together
 * from Engine.Prefab objects, trigger colliders and offset children, and fills each component's
 * fields before that object can wake. Program gives Level.Build to Engine.Start as scene 0. It
 * then steps 300 frames of 0.02 s while setting keys and the mouse through Input, and every 50
 * frames it reads the live objects back and prints them. Prefabs sit under an inactive holder, so
 * they never run or get counted; only copies and objects built straight into the scene do.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level scene as its scene file would hold it, built with the engine stand-in. Art is blank
/// placeholders.
/// </summary>
public static class Level
{
    public static void Build()
    {
        Essentials();

        // The generator is an ordinary active object, but every room handed to it is a prefab, so
        // nothing inside those rooms wakes here.
        RoomMovement generator = new GameObject("Level generator").AddComponent<RoomMovement>();
        // All non-boss rooms share this one enemy prefab and differ only in how many enemies they
        // spawn.
        GameObject enemy = Enemy();
        generator.alwaysAppearRooms = new[] { Room("Start room", 2, enemy), Room("Hall", 3, enemy) };
        generator.optionalRooms = new[] { Room("Library", 2, enemy), Room("Garden", 3, enemy), Room("Cellar", 1, enemy) };
        generator.randomRooms = new[] { Room("Closet", 1, enemy), Room("Armory", 2, enemy) };
        generator.bossRooms = new[] { Room("Boss room", 1, Boss()) };

        // The turret is built straight into the scene at x = 6 rather than as a prefab, so it is
        // live from the first frame.
        Turret(new Vector3(6f, 0f, 0f));
        // The HealthUp prefab stays under the inactive holder; only this copy at (1, 0, 0) is
        // awake and can take part in triggers.
        Object.Instantiate(ItemPrefab("HealthUp"), new Vector3(1f, 0f, 0f), Quaternion.identity);
    }

    // What every scene holds: the managers, the main camera and the player spawner, the last built
    // inactive so that the player prefab is set before PlayerSpawn wakes.
    public static void Essentials()
    {
        var manager = new GameObject("Game manager");
        manager.AddComponent<SavedStats>();
        manager.AddComponent<ItemManager>();
        manager.AddComponent<ResetStage>();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var spawner = new GameObject("Player spawner");
        spawner.SetActive(false);
        spawner.AddComponent<PlayerSpawn>().player = Player();
        spawner.SetActive(true);
    }

    static GameObject Player()
    {
        // The prefab sits under an inactive holder, so AddComponent runs no Awake here; each copy
        // is made with the fields below already set and wakes with them.
        GameObject player = Engine.Prefab("Player");
        player.tag = "Player";
        player.AddComponent<Collider2D>();
        player.AddComponent<AudioSource>();
        PlayerHealth health = player.AddComponent<PlayerHealth>();
        health.spriteRenderer = player.AddComponent<SpriteRenderer>();
        health.hitSound = new AudioClip();
        health.cactusPrefab = Engine.Prefab("Cactus");
        health.meteoritePrefab = Engine.Prefab("Meteorite");
        health.splashTextPrefab = SplashText();
        health.itemBroken = ItemPrefab("BrokenGlassHeart").GetComponent<Item>();
        health.displayNameBroken = "Glass heart broken";
        health.descriptionBroken = "It saved you once";
        health.displaySpriteBroken = new Sprite();
        player.AddComponent<PlayerInteract>();
        player.AddComponent<PlayerTeleport>();

        // The sword's tip, where blades appear, turns toward the mouse with the sword.
        GameObject sword = Child(player, "Sword", 0f, 0f);
        SwordTurner turner = sword.AddComponent<SwordTurner>();
        turner.swordAnimator = sword.AddComponent<Animator>();
        SwordControl control = sword.AddComponent<SwordControl>();
        control.animationControler = turner.swordAnimator;
        // The tip is 1 unit below the sword, and the sword sits on the player's origin.
        control.spawnTransform = Child(sword, "Sword tip", 0f, -1f).transform;
        control.prefabToSpawn = Engine.Prefab("Blade");
        // The blade prefab is itself inactive, so its copies start inactive and their behaviours
        // wake only once something activates them.
        control.prefabToSpawn.SetActive(false);
        Trigger(control.prefabToSpawn, 1f);
        control.prefabToSpawn.AddComponent<SwordHit>();
        return player;
    }

    public static GameObject SplashText()
    {
        SplashText splash = Engine.Prefab("Splash text").AddComponent<SplashText>();
        // Title, subtitle and image are stacked at y = 1, 0 and -1 from the splash text root.
        splash.titleText = Child(splash.gameObject, "Title", 0f, 1f).AddComponent<TextMeshProUGUI>();
        splash.subtitleText = Child(splash.gameObject, "Subtitle", 0f, 0f).AddComponent<TextMeshProUGUI>();
        splash.splashImage = Child(splash.gameObject, "Image", 0f, -1f).AddComponent<Image>();
        return splash.gameObject;
    }

    public static GameObject Room(string name, int enemies, GameObject enemy)
    {
        GameObject room = Engine.Prefab(name);
        room.tag = "RoomTrigger";
        Trigger(room, 10f);
        Room encounter = room.AddComponent<Room>();
        encounter.numberOfEnemiesToSpawn = enemies;
        encounter.enemyPrefabs = new[] { enemy };
        // The room's trigger has radius 10, and the two doors sit 10 units above and below its
        // centre, on the edge of that circle.
        encounter.doors = new[] { Door(room, 0f, 10f), Door(room, 0f, -10f) };
        encounter.spawnPoints = new[] { Child(room, "Spawn point", -4f, 4f).transform, Child(room, "Spawn point", 4f, -4f).transform };
        encounter.keyPrefab = ItemPrefab("Key");
        encounter.pillarPrefab = Engine.Prefab("Pillar");
        return room;
    }

    public static GameObject Enemy()
    {
        GameObject enemy = Engine.Prefab("Enemy");
        enemy.tag = "Enemy";
        enemy.AddComponent<Collider2D>();
        enemy.AddComponent<Rigidbody2D>();
        // This replaces the default of 10 before any Awake runs, so each enemy copy starts with 6
        // health.
        enemy.AddComponent<EnemyHealth>().maxHealth = 6f;
        return enemy;
    }

    public static GameObject Boss()
    {
        GameObject boss = Engine.Prefab("Boss");
        boss.tag = "Boss";
        boss.AddComponent<Collider2D>().radius = 1.5f;
        boss.AddComponent<Rigidbody2D>();
        boss.AddComponent<BossEnemy>();
        return boss;
    }

    // The tracking turret turns its up toward the player; the shooting point's right is that up.
    public static Turret Turret(Vector3 position)
    {
        var turret = new GameObject("Turret");
        turret.transform.position = position;
        turret.AddComponent<PlayerTrackingTurret>();
        Turret gun = turret.AddComponent<Turret>();
        gun.shootInterval = 2f;
        gun.shootingPoint = Child(turret, "Shooting point", 0f, 0f).transform;
        // Euler(0, 0, 90) turns (1, 0, 0) into (0, 1, 0), so while the turret is unrotated the
        // point's right is world up.
        gun.shootingPoint.rotation = Quaternion.Euler(0f, 0f, 90f);
        gun.bulletPrefab = Engine.Prefab("Bullet");
        gun.bulletPrefab.tag = "Red bullet";
        Trigger(gun.bulletPrefab, 0.2f);
        gun.bulletPrefab.AddComponent<BulletMovement>();
        return gun;
    }

    public static GameObject ItemPrefab(string itemName)
    {
        GameObject item = Engine.Prefab(itemName);
        Trigger(item, 0.5f);
        // itemName is the same string as the prefab name, so ItemManager counts a picked-up copy
        // under, for example, "HealthUp".
        item.AddComponent<Item>().itemName = itemName;
        return item;
    }

    static GameObject Door(GameObject room, float x, float y)
    {
        GameObject door = Child(room, "Door", x, y);
        // Doors get a solid collider of radius 2 rather than a trigger.
        door.AddComponent<Collider2D>().radius = 2f;
        door.AddComponent<DoorController>();
        return door;
    }

    static void Trigger(GameObject owner, float radius)
    {
        Collider2D collider = owner.AddComponent<Collider2D>();
        collider.isTrigger = true;
        collider.radius = radius;
    }

    static GameObject Child(GameObject parent, string name, float x, float y)
    {
        var child = new GameObject(name);
        // Setting the parent through the property keeps the child's world position, so the next
        // line places it. Offsets are in world axes and are not turned by the parent's rotation.
        child.transform.parent = parent.transform;
        child.transform.position = parent.transform.position + new Vector3(x, y, 0f);
        return child;
    }
}

/// <summary>
/// Does the engine's part: registers the level as scene 0, builds it and runs a few seconds of
/// frames with a short scripted input, printing the state once a second.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // 300 frames at 0.02 s make 6 seconds of level time.
        const float step = 0.02f;
        Engine.Start(Level.Build);
        for (int frame = 1; frame <= 300; frame++)
        {
            // E beside the item on the floor, then a click every half second away from the turret.
            Input.SetKey(KeyCode.E, frame == 10);
            // Mouse0 is held for single frames 75, 100, …, 300, which is every 0.5 s after the
            // first second.
            Input.SetKey(KeyCode.Mouse0, frame > 50 && frame % 25 == 0);
            Input.mousePosition = new Vector3(-3f, 3f, 0f);
            Engine.Step(step);
            // This prints at 1 s through 6 s; the "0" format rounds Time.time to a whole second.
            if (frame % 50 == 0)
            {
                // Only live objects are searched, so this finds the spawned player and not the
                // prefab's PlayerHealth under the inactive holder.
                PlayerHealth player = Object.FindObjectOfType<PlayerHealth>();
                System.Console.WriteLine($"{Time.time:0}s: health {player.GetCurrentHealth()}/{player.GetMaxHealth()}, " +
                    $"HealthUp held {ItemManager.Instance.GetItemCount("HealthUp")}, rooms {Object.FindObjectsOfType<Room>().Length}, " +
                    $"enemies {Object.FindObjectsOfType<EnemyHealth>().Length + Object.FindObjectsOfType<BossEnemy>().Length}, " +
                    $"bullets {Object.FindObjectsOfType<BulletMovement>().Length}");
            }
        }
    }
}
