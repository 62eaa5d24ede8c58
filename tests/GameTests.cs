/*
 * Tests game behaviour against the engine's shared static state, which is why test parallelization
 * is switched off below. Each test rebuilds scene 0 with Engine.Start, moves time forward with
 * Engine.Step, mostly in frames of Dt, and then checks components it finds by type or by object
 * name. The helpers cover the common moves: Start builds the level with optional extra content and
 * runs one frame, Press makes a single key press, and Count, All, Named and Place read the
 * inventory, find objects and instantiate prefabs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in keeps its state in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Frame length in seconds used by most steps, so Engine.Step(Dt, 10) moves the game on by one
    /// second and step counts in the tests read as tenths of a second.
    /// </summary>
    const float Dt = 0.1f;

    // Builds the level's essentials (managers, camera, player at the origin) and what a test adds
    // as scene 0, then runs the first frame.
    static PlayerHealth Start(System.Action more = null)
    {
        // The scene-building callback calls Level.Essentials before the test's extra content, so
        // both end up in the same scene 0.
        Engine.Start(() =>
        {
            Level.Essentials();
            more?.Invoke();
        });
        Engine.Step(Dt);
        // The tests use this result as the player object and reach its other components through
        // GetComponent.
        return Object.FindObjectOfType<PlayerHealth>();
    }

    /// <summary>
    /// Holds the key for exactly one step and releases it for a second step. Each call is therefore
    /// one press lasting 2 * dt of game time, and back-to-back calls never merge into one long
    /// hold.
    /// </summary>
    static void Press(KeyCode key, float dt = Dt)
    {
        Input.SetKey(key, true);
        Engine.Step(dt);
        Input.SetKey(key, false);
        Engine.Step(dt);
    }

    /// <summary>
    /// Reads the ItemManager singleton, so a count survives scene reloads when the manager does.
    /// </summary>
    static int Count(string item) => ItemManager.Instance.GetItemCount(item);
    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
    /// <summary>
    /// Matches on the exact GameObject name, which is how the tests find spawned objects such as
    /// "Cactus", "Meteorite" and "Pillar".
    /// </summary>
    static Transform[] Named(string name) => All<Transform>().Where(t => t.gameObject.name == name).ToArray();
    /// <summary>
    /// Places at z = 0 with no rotation, so 2D distances in the tests are plain x/y distances.
    /// </summary>
    static GameObject Place(GameObject prefab, float x, float y) => Object.Instantiate(prefab, new Vector3(x, y, 0f), Quaternion.identity);

    /// <summary>
    /// Twenty generation runs, each with two always-present rooms, three optional, three random and
    /// one boss room. Every run must place A, B, Boss and exactly two of the optional rooms, and
    /// every pair of rooms must be more than 25 units apart. Across all runs the number of random
    /// rooms must take each of the values 1, 2 and 3 and no other.
    /// </summary>
    [Fact]
    public void LevelGenerationPlacesEveryRoomApart()
    {
        var randomCounts = new System.Collections.Generic.HashSet<int>();
        for (int run = 0; run < 20; run++)
        {
            Engine.Start(() =>
            {
                RoomMovement generator = new GameObject("Level generator").AddComponent<RoomMovement>();
                generator.randDistanceX = generator.randDistanceY = 5f;
                GameObject enemy = Level.Enemy();
                generator.alwaysAppearRooms = new[] { Level.Room("A", 1, enemy), Level.Room("B", 1, enemy) };
                generator.optionalRooms = new[] { Level.Room("O", 1, enemy), Level.Room("O", 1, enemy), Level.Room("O", 1, enemy) };
                generator.randomRooms = new[] { Level.Room("R", 1, enemy), Level.Room("R", 1, enemy), Level.Room("R", 1, enemy) };
                generator.bossRooms = new[] { Level.Room("Boss", 1, Level.Boss()) };
            });
            Engine.Step(Dt);

            string[] names = All<Room>().Select(r => r.gameObject.name).OrderBy(n => n).ToArray();
            // Names are sorted and the random rooms filtered out, which leaves exactly two "O"
            // entries, so one optional room is always dropped.
            Assert.Equal(new[] { "A", "B", "Boss", "O", "O" }, names.Where(n => n != "R"));
            randomCounts.Add(names.Count(n => n == "R"));
            Vector3[] spots = All<Room>().Select(r => r.transform.position).ToArray();
            // Rooms are compared by position, and a room is skipped only when it matches its own
            // position.
            foreach (Vector3 a in spots)
                Assert.All(spots.Where(b => !b.Equals(a)), b => Assert.True(Vector3.Distance(a, b) > 25f));
        }
        // The set of random-room counts seen across the twenty runs must equal {1, 2, 3}.
        Assert.Equal(new[] { 1, 2, 3 }, randomCounts.OrderBy(n => n));
    }

    /// <summary>
    /// The player starts as a child of the spawner. The first step snaps it to the spawner's
    /// position. After the player is moved away again, the second step leaves it at (9, 9), so the
    /// move happens only once.
    /// </summary>
    [Fact]
    public void PlayerIsSpawnedUnderTheSpawnerAndMovedThereOnce()
    {
        Engine.Start(Level.Essentials);
        Transform spawner = Object.FindObjectOfType<PlayerSpawn>().transform;
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        Assert.Same(spawner, player.parent);

        player.position = new Vector3(9f, 9f, 0f);
        Engine.Step(Dt);
        Assert.Equal(spawner.position, player.position);
        player.position = new Vector3(9f, 9f, 0f);
        Engine.Step(Dt);
        Assert.Equal(new Vector3(9f, 9f, 0f), player.position);
    }

    [Fact]
    public void HealthIsCarriedAcrossSceneReloads()
    {
        PlayerHealth player = Start();
        SavedStats saved = SavedStats.Instance;
        player.TakeDamage(2);
        // Two steps are allowed for the reload before the new player is looked up.
        SceneManager.LoadScene(0);
        Engine.Step(Dt, 2);

        PlayerHealth reloaded = Object.FindObjectOfType<PlayerHealth>();
        // Uses the engine's object equality, under which a destroyed object compares equal to
        // null.
        Assert.True(player == null);
        // The same SavedStats instance must remain the only one after the reload. The new player
        // reads 6 - 2 = 4 from it, and healing writes 5 back.
        Assert.Same(saved, Assert.Single(All<SavedStats>()));
        Assert.Equal(4, reloaded.GetCurrentHealth());
        reloaded.Heal(1);
        Assert.Equal(5, saved.GetPlayerHealth());
    }

    /// <summary>
    /// Two hits in the same instant count once: health falls from 6 to 5, the saved value matches,
    /// and one sound plays. A hit 1.4 s later is still blocked, a hit at 1.6 s lands, and the next
    /// step opens a new invincible window.
    /// </summary>
    [Fact]
    public void DamageIsSavedAndFollowedByInvincibility()
    {
        PlayerHealth player = Start();
        AudioSource audio = player.GetComponent<AudioSource>();
        player.TakeDamage(1);
        player.TakeDamage(1);
        Assert.Equal(5, player.GetCurrentHealth());
        Assert.Equal(5, SavedStats.Instance.GetPlayerHealth());
        Assert.Equal(1, audio.playCount);

        Engine.Step(Dt, 14);
        player.TakeDamage(1);
        Assert.Equal(5, player.GetCurrentHealth());
        Engine.Step(Dt, 2);
        player.TakeDamage(1);
        Assert.Equal(4, player.GetCurrentHealth());
        Assert.Equal(2, audio.playCount);
        Engine.Step(Dt);
        player.TakeDamage(1);
        Assert.Equal(4, player.GetCurrentHealth());
    }

    /// <summary>
    /// With two Rage items, one hit sets rage to 5. One second later rage is 4 and the sprite shows
    /// angryColor. A second hit at 1.7 s lifts rage to 6, and seven more seconds bring it to 0 with
    /// the default color back.
    /// </summary>
    [Fact]
    public void RageGrowsWithHitsAndWanesEachSecond()
    {
        PlayerHealth player = Start();
        ItemManager.Instance.IncreaseItemCount("Rage", 2);
        player.TakeDamage(1);
        Assert.Equal(5f, player.GetRage());
        Engine.Step(Dt, 10);
        Assert.Equal(4f, player.GetRage());
        Assert.Equal(player.angryColor, player.spriteRenderer.color);

        Engine.Step(Dt, 7);
        player.TakeDamage(1);
        Assert.Equal(6f, player.GetRage());
        Engine.Step(Dt, 70);
        Assert.Equal(0f, player.GetRage());
        Assert.Equal(player.defaultColor, player.spriteRenderer.color);
    }

    /// <summary>
    /// With the player at (2, 3), one hit while holding 2 LEGO and 3 Meteorite makes one Cactus at
    /// the player's position with x scale 1.2. It also makes three meteorites, each within 5 units
    /// of the player on both axes.
    /// </summary>
    [Fact]
    public void LegoAndMeteoriteItemsReactToAHit()
    {
        PlayerHealth player = Start();
        player.transform.position = new Vector3(2f, 3f, 0f);
        ItemManager.Instance.IncreaseItemCount("LEGO", 2);
        ItemManager.Instance.IncreaseItemCount("Meteorite", 3);
        player.TakeDamage(1);

        Transform cactus = Assert.Single(Named("Cactus"));
        Assert.Equal(player.transform.position, cactus.position);
        Assert.Equal(1.2f, cactus.localScale.x, 4);
        Transform[] meteorites = Named("Meteorite");
        Assert.Equal(3, meteorites.Length);
        Assert.All(meteorites, m => Assert.True(System.Math.Abs(m.position.x - 2f) <= 5f && System.Math.Abs(m.position.y - 3f) <= 5f));
    }

    /// <summary>
    /// A lethal 6 damage with three GlassHearts leaves 3 health and uses up all three hearts. It
    /// adds one BrokenGlassHeart and two HalfHealthUp, creates three SplashText objects, and the
    /// player still exists one step later.
    /// </summary>
    [Fact]
    public void GlassHeartsReviveInsteadOfDeath()
    {
        PlayerHealth player = Start();
        ItemManager.Instance.IncreaseItemCount("GlassHeart", 3);
        player.TakeDamage(6);

        Assert.Equal(3, player.GetCurrentHealth());
        Assert.Equal(0, Count("GlassHeart"));
        Assert.Equal(1, Count("BrokenGlassHeart"));
        Assert.Equal(2, Count("HalfHealthUp"));
        Assert.Equal(3, All<SplashText>().Length);
        Engine.Step(Dt);
        Assert.True(player != null);
    }

    /// <summary>
    /// Dying with no GlassHeart also removes the single HealthUp. Two steps later the scene has
    /// reloaded with a new player at 6 health, the saved health matches, and the old player is
    /// destroyed.
    /// </summary>
    [Fact]
    public void DeathWithoutGlassHeartsReloadsAtFullHealth()
    {
        PlayerHealth player = Start();
        ItemManager.Instance.IncreaseItemCount("HealthUp", 1);
        player.TakeDamage(6);
        Assert.Equal(0, Count("HealthUp"));
        Engine.Step(Dt, 2);

        PlayerHealth reloaded = Object.FindObjectOfType<PlayerHealth>();
        Assert.True(player == null);
        Assert.Equal(6, reloaded.GetCurrentHealth());
        Assert.Equal(6, SavedStats.Instance.GetPlayerHealth());
    }

    /// <summary>
    /// After one step, two HealthUp plus one each of CursedDamage and CursedHP give a maximum of
    /// 12. CheckHealth is false until HealToMax fills health to 12. When both HealthUp are removed,
    /// a heal followed by one step leaves health and the saved value at 8, the new maximum.
    /// </summary>
    [Fact]
    public void MaxHealthFollowsItemsAndClampsHealth()
    {
        PlayerHealth player = Start();
        ItemManager.Instance.IncreaseItemCount("HealthUp", 2);
        ItemManager.Instance.IncreaseItemCount("CursedDamage", 1);
        ItemManager.Instance.IncreaseItemCount("CursedHP", 1);
        Engine.Step(Dt);
        Assert.Equal(12, player.GetMaxHealth());
        Assert.False(player.CheckHealth());
        player.HealToMax();
        Assert.True(player.CheckHealth());
        Assert.Equal(12, SavedStats.Instance.GetPlayerHealth());

        ItemManager.Instance.RemoveItems("HealthUp", 2);
        player.Heal(1);
        Engine.Step(Dt);
        Assert.Equal(8, player.GetCurrentHealth());
        Assert.Equal(8, SavedStats.Instance.GetPlayerHealth());
    }

    /// <summary>
    /// PickUpItem adds one Coffee, then +2 and -1 leave 2. The same ItemManager is the only one
    /// after a reload and keeps the count, and ClearAllItems brings it back to 0.
    /// </summary>
    [Fact]
    public void InventoryCountsItemsAndSurvivesReloads()
    {
        Start();
        ItemManager items = ItemManager.Instance;
        Assert.Equal(0, Count("Coffee"));
        items.PickUpItem(Level.ItemPrefab("Coffee").GetComponent<Item>());
        items.IncreaseItemCount("Coffee", 2);
        items.RemoveItems("Coffee", 1);
        Assert.Equal(2, Count("Coffee"));

        SceneManager.LoadScene(0);
        Engine.Step(Dt, 2);
        Assert.Same(items, Assert.Single(All<ItemManager>()));
        Assert.Equal(2, Count("Coffee"));
        items.ClearAllItems();
        Assert.Equal(0, Count("Coffee"));
    }

    /// <summary>
    /// With the player at the origin, Coffee items 1 and 1.5 units away are picked up by one E
    /// press. The Baguette 5 units away is left as the only remaining Item.
    /// </summary>
    [Fact]
    public void PressingEPicksUpEveryItemInRange()
    {
        Start(() =>
        {
            Place(Level.ItemPrefab("Coffee"), 1f, 0f);
            Place(Level.ItemPrefab("Coffee"), 0f, -1.5f);
            Place(Level.ItemPrefab("Baguette"), 5f, 0f);
        });
        Press(KeyCode.E);

        Assert.Equal(2, Count("Coffee"));
        Assert.Equal(0, Count("Baguette"));
        Assert.Equal("Baguette", Assert.Single(All<Item>()).itemName);
    }

    /// <summary>
    /// The first Teleport lands on the set target. The test expects a second call, made without
    /// setting a new target, to put the player at Vector3.zero.
    /// </summary>
    [Fact]
    public void TeleportMovesToTheTargetThenClearsIt()
    {
        PlayerTeleport teleport = Start().GetComponent<PlayerTeleport>();
        teleport.SetTargetPosition(new Vector3(4f, -2f, 0f));
        teleport.Teleport();
        Assert.Equal(new Vector3(4f, -2f, 0f), teleport.transform.position);
        teleport.Teleport();
        Assert.Equal(Vector3.zero, teleport.transform.position);
    }

    /// <summary>
    /// A two-enemy room is placed at (20, 0) and its two door colliders start disabled. Walking in
    /// enables the doors and spawns one enemy at once and a second after one second, both on the
    /// room's spawn points. Killing one enemy keeps the doors shut with no drop. Killing the last
    /// one opens the doors, drops one Item at the room's centre, and with a Pillar held, creates
    /// one Pillar object.
    /// </summary>
    [Fact]
    public void RoomLocksSpawnsAndReopensOnlyWhenAllEnemiesAreDown()
    {
        PlayerHealth player = Start(() => Place(Level.Room("Room", 2, Level.Enemy()), 20f, 0f));
        Room room = Object.FindObjectOfType<Room>();
        Collider2D[] doors = All<DoorController>().Select(d => d.GetComponent<Collider2D>()).ToArray();
        Assert.Equal(2, doors.Length);
        Assert.All(doors, d => Assert.False(d.enabled));
        ItemManager.Instance.IncreaseItemCount("Pillar", 1);

        player.transform.position = room.transform.position;
        Engine.Step(Dt);
        Assert.All(doors, d => Assert.True(d.enabled));
        Assert.Single(All<EnemyHealth>());
        Engine.Step(Dt, 10);
        EnemyHealth[] enemies = All<EnemyHealth>();
        Assert.Equal(2, enemies.Length);
        Assert.All(enemies, e => Assert.Contains(e.transform.position, room.spawnPoints.Select(p => p.position)));

        enemies[0].TakeDamage(100f);
        Engine.Step(Dt);
        Assert.All(doors, d => Assert.True(d.enabled));
        Assert.Empty(All<Item>());
        enemies[1].TakeDamage(100f);
        Engine.Step(Dt);
        Assert.All(doors, d => Assert.False(d.enabled));
        Assert.Equal(room.transform.position, Assert.Single(All<Item>()).transform.position);
        Assert.Single(Named("Pillar"));
    }

    /// <summary>
    /// ScreenToWorldPoint maps screen to world one to one, so the mouse at (-4, 3) is also the
    /// world target. The click makes one blade parented to spawnTransform, with its up axis aimed
    /// at the mouse, x scale 1.1 and the Swing trigger set. The blade still exists two steps later
    /// and is gone after a third.
    /// </summary>
    [Fact]
    public void ClickSpawnsABladeTowardTheMouseForItsLifetime()
    {
        Start();
        ItemManager.Instance.IncreaseItemCount("Baguette", 1);
        SwordControl sword = Object.FindObjectOfType<SwordControl>();
        Input.mousePosition = new Vector3(-4f, 3f, 0f);
        Engine.Step(Dt, 2);
        Input.SetKey(KeyCode.Mouse0, true);
        Engine.Step(Dt);

        Transform blade = Assert.Single(All<SwordHit>()).transform;
        Assert.Same(sword.spawnTransform, blade.parent);
        Assert.Equal(sword.spawnTransform.position, blade.position);
        Vector3 toMouse = (Input.mousePosition - blade.position).normalized, up = blade.rotation * Vector3.up;
        Assert.Equal(toMouse.x, up.x, 3);
        Assert.Equal(toMouse.y, up.y, 3);
        Assert.Equal(1.1f, blade.localScale.x, 4);
        Assert.Equal("Swing", sword.GetComponent<SwordTurner>().swordAnimator.trigger);
        Engine.Step(Dt, 2);
        Assert.True(blade != null);
        Engine.Step(Dt);
        Assert.True(blade == null);
    }

    /// <summary>
    /// With ten Coffee, three clicks 0.04 s apart leave exactly two live blades. All blades are
    /// gone 0.12 s later, so cooldown and lifetime stay above zero however much Coffee is held.
    /// </summary>
    [Fact]
    public void SwingCooldownAndLifetimeKeepTheirFloors()
    {
        Start();
        ItemManager.Instance.IncreaseItemCount("Coffee", 10);
        Engine.Step(Dt, 3);
        Press(KeyCode.Mouse0, 0.02f);
        Press(KeyCode.Mouse0, 0.02f);
        Input.SetKey(KeyCode.Mouse0, true);
        Engine.Step(0.02f);
        Assert.Equal(2, All<SwordHit>().Length);
        Engine.Step(0.02f, 6);
        Assert.Empty(All<SwordHit>());
    }

    /// <summary>
    /// A blade activated at (10, 0) touches a regular enemy at 11, a 3-health boss at 9 moving
    /// upward, and a red bullet at (10, 1). After one step the enemy is pushed toward +x, the
    /// boss's vertical speed is zeroed and the boss is destroyed, and the bullet is destroyed. Two
    /// steps later the enemy has stopped, is right of where it started, and is still alive.
    /// </summary>
    [Fact]
    public void SwordHitDamagesKnocksBackStopsBossesAndBlocksRedBullets()
    {
        Start();
        GameObject bladePrefab = Object.FindObjectOfType<SwordControl>().prefabToSpawn;
        GameObject bossPrefab = Level.Boss();
        bossPrefab.GetComponent<BossEnemy>().maxHealth = 3f;
        Rigidbody2D enemy = Place(Level.Enemy(), 11f, 0f).GetComponent<Rigidbody2D>();
        Rigidbody2D boss = Place(bossPrefab, 9f, 0f).GetComponent<Rigidbody2D>();
        boss.velocity = new Vector2(0f, 1f);
        // The turret at x = 50 is beyond the range at which the turret test stops firing, so only
        // its bullet prefab is used here.
        GameObject bullet = Place(Level.Turret(new Vector3(50f, 0f, 0f)).bulletPrefab, 10f, 1f);
        Place(bladePrefab, 10f, 0f).SetActive(true);
        Engine.Step(Dt);

        Assert.True(enemy.velocity.x > 0f);
        Assert.Equal(0f, boss.velocity.y);
        Assert.True(boss == null);
        Assert.True(bullet == null);
        Engine.Step(Dt, 2);
        Assert.Equal(0f, enemy.velocity.x);
        Assert.True(enemy.transform.position.x > 11f);
        Assert.True(enemy != null);
    }

    /// <summary>
    /// Each Expect call pins the blade's damage to an exact value. An enemy whose health equals the
    /// value dies, and one with 0.5 more survives. DamageUp, CursedDamage and one NukeJuice give 5.
    /// Adding ten more NukeJuice gives 1, the lowest value. After clearing the items, one Rage plus
    /// one hit gives 5 again.
    /// </summary>
    [Fact]
    public void SwordDamageAddsItemsAndRageWithAFloorOfOne()
    {
        PlayerHealth player = Start();
        GameObject bladePrefab = Object.FindObjectOfType<SwordControl>().prefabToSpawn;
        float x = 0f;
        // One enemy has exactly the expected health and falls; one has a little more and stands.
        void Expect(float damage)
        {
            // Each round moves 20 units further along x, so earlier enemies and blades stay out of
            // this round's overlaps.
            x += 20f;
            GameObject enemy = Level.Enemy();
            enemy.GetComponent<EnemyHealth>().maxHealth = damage;
            GameObject exact = Place(enemy, x, 0.5f);
            enemy.GetComponent<EnemyHealth>().maxHealth = damage + 0.5f;
            GameObject more = Place(enemy, x, -0.5f);
            Place(bladePrefab, x, 0f).SetActive(true);
            Engine.Step(Dt);
            Assert.True(exact == null);
            Assert.True(more != null);
        }

        ItemManager.Instance.IncreaseItemCount("DamageUp", 1);
        ItemManager.Instance.IncreaseItemCount("CursedDamage", 1);
        ItemManager.Instance.IncreaseItemCount("NukeJuice", 1);
        Expect(5f);
        ItemManager.Instance.IncreaseItemCount("NukeJuice", 10);
        Expect(1f);
        ItemManager.Instance.ClearAllItems();
        ItemManager.Instance.IncreaseItemCount("Rage", 1);
        player.TakeDamage(1);
        Expect(5f);
    }

    /// <summary>
    /// A small blade at (10, 1), between a 3-health enemy and a boss already hit for 27, destroys
    /// both in one step.
    /// </summary>
    [Fact]
    public void SmallBladeDealsItsFixedDamageToEnemiesAndBosses()
    {
        Start();
        GameObject enemyPrefab = Level.Enemy();
        enemyPrefab.GetComponent<EnemyHealth>().maxHealth = 3f;
        GameObject enemy = Place(enemyPrefab, 10f, 0f);
        GameObject boss = Place(Level.Boss(), 10f, 2f);
        boss.GetComponent<BossEnemy>().TakeDamage(27f);
        var blade = new GameObject("Small blade");
        blade.transform.position = new Vector3(10f, 1f, 0f);
        blade.AddComponent<Collider2D>().isTrigger = true;
        blade.AddComponent<SmolBladeDamage>();
        Engine.Step(Dt);

        Assert.True(enemy == null);
        Assert.True(boss == null);
    }

    /// <summary>
    /// The turret sits 6 units from the player. After the player returns from x = 30, no bullet
    /// exists for 0.4 s, one appears by 0.6 s and is gone 1.5 s later, and the player has lost one
    /// point. When the prefab is swapped for a purple bullet, three more seconds cost one more
    /// point.
    /// </summary>
    [Fact]
    public void TurretShootsOnlyWhileThePlayerIsInRange()
    {
        PlayerHealth player = Start(() => Level.Turret(new Vector3(6f, 0f, 0f)));
        Engine.Step(Dt, 14);
        player.transform.position = new Vector3(30f, 0f, 0f);
        Engine.Step(Dt, 30);
        player.transform.position = Vector3.zero;
        Engine.Step(Dt, 4);
        Assert.Empty(All<BulletMovement>());
        Engine.Step(Dt, 2);
        Assert.Single(All<BulletMovement>());
        Engine.Step(Dt, 15);
        Assert.Empty(All<BulletMovement>());
        Assert.Equal(5, player.GetCurrentHealth());

        Turret turret = Object.FindObjectOfType<Turret>();
        turret.bulletPrefab = Engine.Prefab("Purple bullet");
        turret.bulletPrefab.AddComponent<Collider2D>().isTrigger = true;
        turret.bulletPrefab.AddComponent<BulletMovementPurple>();
        Engine.Step(Dt, 30);
        Assert.Equal(4, player.GetCurrentHealth());
    }

    /// <summary>
    /// Turrets at x = 6 and x = 20 start pointing mostly upward. After one second the near one's up
    /// axis points along -x toward the player at the origin, while the far one keeps the identity
    /// rotation.
    /// </summary>
    [Fact]
    public void TrackingTurretTurnsSmoothlyTowardThePlayerOnlyInRange()
    {
        Start(() =>
        {
            Level.Turret(new Vector3(6f, 0f, 0f));
            Level.Turret(new Vector3(20f, 0f, 0f));
        });
        PlayerTrackingTurret[] turrets = All<PlayerTrackingTurret>();
        Assert.True((turrets[0].transform.rotation * Vector3.up).y > 0.5f);
        Engine.Step(Dt, 10);

        Vector3 up = turrets[0].transform.rotation * Vector3.up;
        Assert.Equal(-1f, up.x, 3);
        Assert.Equal(Quaternion.identity, turrets[1].transform.rotation);
    }

    /// <summary>
    /// Holding R for 4 s and releasing does not reload, and neither does a fresh 4 s hold. The
    /// release resets the timer, and the reload happens only once the second hold reaches 5.1 s.
    /// </summary>
    [Fact]
    public void HoldingRForResetHoldTimeReloadsTheScene()
    {
        PlayerHealth player = Start();
        Input.SetKey(KeyCode.R, true);
        Engine.Step(Dt, 40);
        Input.SetKey(KeyCode.R, false);
        Engine.Step(Dt);
        Input.SetKey(KeyCode.R, true);
        Engine.Step(Dt, 40);
        Assert.True(player != null);
        Engine.Step(Dt, 11);
        Assert.True(player == null);
    }

    /// <summary>
    /// After one step the first message shows with its image and its title alpha at 0.1. The
    /// subtitle is fully opaque 2 s later, and the image is still mid-fade 4.5 s after that. The
    /// second message replaces the first within the next second. Resetting after queueing "Third"
    /// means "Fourth" shows on the very next step.
    /// </summary>
    [Fact]
    public void SplashTextsShowOneAtATimeAndResetFreesTheQueue()
    {
        Start(() => Place(Level.SplashText(), 0f, 0f));
        SplashText.ResetSplashQueue();
        SplashText splash = Object.FindObjectOfType<SplashText>();
        var image = new Sprite();
        SplashText.EnqueueSplashText("First", "one", image);
        SplashText.EnqueueSplashText("Second", "two", null);
        Engine.Step(Dt);
        Assert.Equal("First", splash.titleText.text);
        Assert.Same(image, splash.splashImage.sprite);
        Assert.Equal(0.1f, splash.titleText.color.a, 3);

        Engine.Step(Dt, 20);
        Assert.Equal(1f, splash.subtitleText.color.a);
        Engine.Step(Dt, 45);
        Assert.InRange(splash.splashImage.color.a, 0.01f, 0.99f);
        Assert.Equal("First", splash.titleText.text);
        Engine.Step(Dt, 10);
        Assert.Equal("Second", splash.titleText.text);

        SplashText.EnqueueSplashText("Third", "three", null);
        SplashText.ResetSplashQueue();
        SplashText.EnqueueSplashText("Fourth", "four", null);
        Engine.Step(Dt);
        Assert.Equal("Fourth", splash.titleText.text);
    }

    /// <summary>
    /// Runs the whole program once. It expects 6 or 7 rooms, one HealthUp picked up, and the player
    /// left hurt but alive.
    /// </summary>
    [Fact]
    public void TheStartPlacesRoomsPicksUpTheItemAndTakesTurretFire()
    {
        Program.Main();
        Assert.InRange(All<Room>().Length, 6, 7);
        Assert.Equal(1, Count("HealthUp"));
        PlayerHealth player = Object.FindObjectOfType<PlayerHealth>();
        Assert.InRange(player.GetCurrentHealth(), 1, player.GetMaxHealth() - 1);
    }
}
