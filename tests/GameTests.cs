/*
 * Drives whole scenes through Play and checks the outcome through scene objects, Time.timeScale
 * and the text written to the console. Each test calls Load first, which points Console at this
 * instance's StringWriter and resets the static pause, quit, time-scale and mouse state that would
 * otherwise carry over between tests. Commands go to Play.Run as strings. Find, Text and Count
 * then read back active objects, UI text and log lines, and Aim turns a world position into a
 * mouse command.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in engine is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit builds a new GameTests for each test, so each test starts with an empty writer and
    /// Count sees only that test's lines.
    /// </summary>
    StringWriter output = new StringWriter();

    void Load(int scene)
    {
        Console.SetOut(output);
        // These statics belong to the whole run, so they are cleared here before the scene starts.
        Engine.quit = Menu.GameIsPaused = false;
        Time.timeScale = 1;
        Input.mousePosition = Vector3.zero;
        Play.Start(scene);
    }

    static void Run(params string[] commands) => Array.ForEach(commands, c => Play.Run(c));

    static void RunUntil(Func<bool> done)
    {
        // Stops after 500 steps even if done never turns true, leaving the asserts after the call
        // to report the failure.
        for (int i = 0; i < 500 && !done(); i++) Play.Run("1");
    }

    /// <summary>
    /// Only active objects match, so a null result means destroyed or deactivated. If several share
    /// a name, the first in Engine.Objects wins.
    /// </summary>
    static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

    static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// Matches by line prefix, so Count("particles") counts every particles line, whatever follows
    /// the word.
    /// </summary>
    int Count(string line) => output.ToString().Split('\n').Count(l => l.StartsWith(line));

    static void Aim(string name)
    {
        Vector3 p = Find(name).transform.position;
        // Inverts a mapping where world (8, 5) sits at mouse (400, 300) with 60 mouse units per
        // world unit. For example, a target at (10, 4) gives "mouse 520 240".
        Play.Run($"mouse {400 + (p.x - 8) * 60} {300 + (p.y - 5) * 60}");
    }

    [Fact]
    public void MainMenuTogglesCreditsLoadsLevelsByWrappedIndexAndQuits()
    {
        Load(0);
        Run("1 Escape", "click Menu AuthorsActive");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Made by the team", Text("CreditsText"));
        Run("click Menu AuthorsActive");
        Assert.Null(Find("Credits"));
        // The asserts expect index 6 to land on scene 2, and two NextLevel steps from 2 to wrap
        // back to 0.
        Run("click Menu LoadLevel 6", "1");
        Assert.Equal(2, Scene);
        Run("click Menu NextLevel", "1", "click Menu NextLevel", "1");
        Assert.Equal(0, Scene);
        Run("click Menu Exit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void EscapePausesAndResumesAndExitToMenuLoadsTheMenu()
    {
        Load(2);
        Run("1 Escape");
        Assert.NotNull(Find("PausePanel"));
        Assert.Equal(0, Time.timeScale);
        Run("1 Escape");
        Assert.Null(Find("PausePanel"));
        Assert.Equal(1, Time.timeScale);
        Run("1 Escape", "click Menu Resume");
        Assert.Null(Find("PausePanel"));
        Assert.Equal(1, Time.timeScale);
        Run("1 Escape", "click Menu ExitToMenu", "1");
        Assert.Equal(0, Scene);
        Assert.Equal((1f, false), (Time.timeScale, Menu.GameIsPaused));
        // Pausing in level 2 and then loading level 3 from the menu must still leave time running
        // and the pause flag cleared.
        Run("click Menu LoadLevel 2", "1", "1 Escape", "click Menu LoadLevel 3", "1");
        Assert.Equal((1f, false), (Time.timeScale, Menu.GameIsPaused));
        Run("1 Escape", "click Menu NextLevel", "1");
        Assert.Equal((1f, false), (Time.timeScale, Menu.GameIsPaused));
    }

    [Fact]
    public void IntroTypesEachLineSkipsTheNullOneAndLoadsTheNextLevel()
    {
        Load(1);
        Assert.Equal("Guide", Text("Name"));
        Assert.Equal("guide", Find("Portrait").GetComponent<Image>().sprite.name);
        Assert.Equal("H", Text("Line"));
        Run("3");
        Assert.Equal("Hi", Text("Line"));
        Assert.Equal(2, Count("sound typing"));
        Run("1 Space");
        Assert.Equal("Hi!", Text("Line"));
        // The next line is null, so the asserts expect one error log and a jump straight to the
        // Hero line.
        Run("1 Space");
        Assert.Equal(1, Count("error: Line 1 is null!"));
        Assert.Equal("Hero", Text("Name"));
        Run("10", "1 Space");
        Assert.Null(Find("DialoguePanel"));
        Run("1");
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void AnEmptyDialogueLogsAnErrorAndOpensNothing()
    {
        Load(1);
        // Loading twice checks that Instance points at the manager of the newest scene.
        Load(1);
        Assert.Same(Find("Dialogue").GetComponent<DialogueManager>(), DialogueManager.Instance);
        // The panel is hidden first so the final assert shows that neither bad call reopened it.
        Find("DialoguePanel").SetActive(false);
        DialogueManager.Instance.StartDialogue(null);
        DialogueManager.Instance.StartDialogue(new Dialogue { lines = new DialogueLine[0] });
        Assert.Equal(2, Count("error: Dialogue is null or has no lines!"));
        Assert.Null(Find("DialoguePanel"));
    }

    [Fact]
    public void WasdMovesThePlayerSmoothlyWithFootstepsFacingTheMouse()
    {
        Load(2);
        GameObject player = Find("Player");
        // Mouse x 0 is left of the player, which is what later flips the sprite and moves GunPivot
        // to -0.5.
        Run("mouse 0 300", "2 D");
        Assert.Equal(1.6f, player.GetComponent<Rigidbody2D>().velocity.x, 3);
        Run("28 D");
        Assert.InRange(player.transform.position.x, 6.5f, 7.5f);
        Assert.InRange(Count("sound step"), 2, 3);
        Assert.Equal(true, player.GetComponent<Animator>().parameters["IsMoving"]);
        Assert.True(player.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(-0.5f, Find("GunPivot").transform.localPosition.x);
        Run("mouse 800 300", "1");
        Assert.False(player.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(0.5f, Find("GunPivot").transform.localPosition.x);
    }

    [Fact]
    public void HoldingFire1FiresBulletsAtFireRateThatVanishAfterTheirLifetime()
    {
        Load(2);
        // Mouse (400, 600) maps to world (8, 10) under Aim's formula, above the player, so
        // FirePoint should point mostly upward.
        Run("mouse 400 600", "15 Fire1");
        Assert.Equal("98/100", Text("Ammo"));
        Assert.Equal(2, Count("particles MuzzleFlash"));
        GameObject[] bullets = Engine.Objects.Where(o => o.CompareTag("PlayerBullet")).ToArray();
        Assert.Equal(2, bullets.Length);
        Assert.All(bullets, b => Assert.Equal(15f, b.GetComponent<Rigidbody2D>().velocity.magnitude, 3));
        Assert.True(Find("FirePoint").transform.right.y > 0.6f);
        Run("100");
        // Destroyed objects compare equal to null under UnityEngine.Object's == operator while the
        // array still holds the references.
        Assert.All(bullets, b => Assert.True(b == null));
    }

    [Fact]
    public void AmmoIsAddedUpToMaxAndAnEmptyMagazineOrReloadPlaysTheReloadSound()
    {
        Load(2);
        var gun = Find("Player").GetComponent<PlayerShoot>();
        // 97 plus 5 would pass 100, so the UI must show the cap.
        gun.Set("currentAmmo", 97);
        Run("click Player AddAmmo 5");
        Assert.Equal("100/100", Text("Ammo"));
        Run("1 R");
        Assert.Equal(0, Count("sound reload"));
        gun.Set("currentAmmo", 0);
        Run("1 Fire1");
        Assert.Equal(1, Count("sound reload"));
        Assert.DoesNotContain(Engine.Objects, o => o.CompareTag("PlayerBullet"));
        // No bullet yet after R and 70 steps, but 99/100 after ten more, so the refill lands in
        // that window and tops up to the maximum.
        Run("1 R", "70", "1 Fire1");
        Assert.Equal(2, Count("sound reload"));
        Assert.DoesNotContain(Engine.Objects, o => o.CompareTag("PlayerBullet"));
        Run("10", "1 Fire1");
        Assert.Equal("99/100", Text("Ammo"));
    }

    [Fact]
    public void PlayerBulletsKillEnemiesAndLowerTheQuestCount()
    {
        Load(2);
        // Re-aims every step because Enemy2 keeps moving, and gives up after 100 tries.
        for (int i = 0; i < 100 && Find("Enemy2") != null; i++)
        {
            Aim("Enemy2");
            Play.Run("1 Fire1");
        }
        Assert.Null(Find("Enemy2"));
        Assert.NotNull(Find("Impact(Clone)"));
        Assert.Equal("1/2", Text("QuestCount"));
    }

    [Fact]
    public void BulletsIgnoreTriggersAndOtherLayersAndEnemyBulletsKillThePlayer()
    {
        Load(2);
        // bulletPrefab is private, so it is read by reflection from the player's PlayerShoot.
        var prefab = (GameObject)typeof(PlayerShoot).GetField("bulletPrefab", System.Reflection.BindingFlags.NonPublic |
            System.Reflection.BindingFlags.Instance).GetValue(Find("Player").GetComponent<PlayerShoot>());
        var trigger = new GameObject("Trigger") { layer = Scenes.EnemyLayer };
        trigger.AddComponent<CircleCollider2D>().isTrigger = true;
        GameObject Spawn(GameObject at) => UnityEngine.Object.Instantiate(prefab, at.transform.position, Quaternion.identity);
        GameObject inTrigger = Spawn(trigger), inWall = Spawn(Find("Wall")), atPlayer = Spawn(Find("Player"));
        atPlayer.tag = "EnemyBullet";
        // A mask of 1 selects only layer 0.
        atPlayer.GetComponent<Bullet>().Set("collisionLayers", (LayerMask)1);
        Run("1");
        // UnityEngine.Object converts to false once destroyed, so this checks that both bullets
        // survived the step.
        Assert.True(inTrigger && inWall);
        Assert.True(atPlayer == null);
        Assert.NotNull(Find("RestartPanel"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void HitScanShotsKillWhatTheyHitOncePerPressAndShowTheTracerBriefly()
    {
        Load(3);
        Run("5 Fire1");
        Assert.Null(Find("Barrel"));
        Assert.Equal(1, Count("sound shot"));
        Assert.Equal(1, Count("particles MuzzleFlash"));
        // The impact marks where the ray met the barrel, about 6.5 on x.
        Assert.Equal(6.5f, Find("Impact(Clone)").transform.position.x, 1);
        var tracer = Find("FirePoint").GetComponent<LineRenderer>();
        Assert.False(tracer.enabled);
        // Moving the enemy off the firing line lets the next shot hit nothing.
        Find("Enemy").transform.position = new Vector3(12, 9, 0);
        Run("1 Fire1");
        Assert.True(tracer.enabled);
        // With no hit, the tracer ends at full range: FirePoint x 2.8 plus 100 gives 102.8, the
        // same end the gizmo line test expects.
        Assert.Equal(102.8f, tracer.positions[1].x, 1);
        Run("3");
        Assert.False(tracer.enabled);
    }

    [Fact]
    public void AnEmptyHitScanGunPlaysTheEmptySoundAndReloadsOnlyWhenNotFull()
    {
        Load(3);
        Run("1 R");
        Assert.Equal(0, Count("sound reload"));
        // With muzzleFlash cleared, the later Count("particles") of zero shows a shot without a
        // flash still works.
        Find("Player").GetComponent<HitScanShooter>().Set("currentAmmo", 0).Set("muzzleFlash", null);
        Run("1 Fire1");
        Assert.Equal(1, Count("sound empty"));
        Assert.NotNull(Find("Barrel"));
        Run("1 R", "80", "1 Fire1");
        Assert.Equal(1, Count("sound reload"));
        Assert.Null(Find("Barrel"));
        Assert.Equal(0, Count("particles"));
    }

    [Fact]
    public void EnemiesChaseThePlayerTakeADetourAroundWallsAndDrawTheirGizmos()
    {
        Load(2);
        Run("25");
        Assert.InRange(Find("Enemy2").transform.position.x, 11f, 11.4f);
        Assert.Equal(-1f, Find("Enemy2").transform.localScale.x);
        Assert.Equal(true, Find("Enemy2").GetComponent<Animator>().parameters["IsMoving"]);
        Run("gizmos");
        // RGBA(1, 1, 0, 1) is yellow and RGBA(1, 0, 0, 1) red in Unity's Color text form.
        Assert.Equal(3, Count("RGBA(1, 1, 0, 1) sphere"));
        Assert.Equal(4, Count("RGBA(1, 0, 0, 1) wire sphere"));
        int deaths = 0;
        // OnEnemyDeath is static, so it is reset to null right after use to keep it out of later
        // tests.
        Enemy.OnEnemyDeath = () => deaths++;
        Run("click Enemy1 Die", "1");
        Enemy.OnEnemyDeath = null;
        Assert.Equal(1, deaths);
        Assert.Null(Find("Enemy1"));
        // A collider on the obstacle layer placed near the player forces Enemy2 off its straight
        // path, which the velocity direction check then measures.
        GameObject wallBehindThePlayer = new GameObject("WallBehindThePlayer");
        wallBehindThePlayer.layer = Scenes.ObstacleLayer;
        wallBehindThePlayer.AddComponent<CircleCollider2D>();
        wallBehindThePlayer.transform.position = new Vector3(0, 6, 0);
        Run("60");
        Assert.Equal(0.316f, Find("Enemy2").GetComponent<Rigidbody2D>().velocity.normalized.y, 2);
    }

    [Fact]
    public void HitScanGunGizmoShowsItsRange()
    {
        Load(3);
        Run("gizmos");
        Assert.Equal(1, Count("RGBA(1, 0, 0, 1) line (2.80, 5.00) (102.80, 5.00)"));
    }

    [Fact]
    public void AnEnemyAttackMissesAPlayerWhoLeavesRangeDuringTheDelay()
    {
        Load(3);
        RunUntil(() => Count("log: Attack started") > 0);
        Assert.Equal(true, Find("Enemy").GetComponent<Animator>().parameters["Attack"]);
        // Holding A for 30 steps takes the player away while the attack is pending, so the check
        // fails and no restart panel opens.
        Run("30 A");
        Assert.Equal(1, Count("log: Attack condition: False"));
        Assert.Null(Find("RestartPanel"));
    }

    [Fact]
    public void AnEnemyThatReachesThePlayerStopsTimeAndRestartReloadsTheLevel()
    {
        Load(3);
        RunUntil(() => Find("RestartPanel") != null);
        Assert.Equal(0, Time.timeScale);
        // Escape is pressed while the player is dead. The later Escape then checks that pausing
        // works again after the reload.
        Run("1 Escape", "click Player Restart", "1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(3, Scene);
        Assert.Null(Find("RestartPanel"));
        // The enemy is back at its start of x 12, showing the level was reloaded rather than
        // resumed.
        Assert.Equal(12, Find("Enemy").transform.position.x, 1);
        Run("1 Escape");
        Assert.NotNull(Find("PausePanel"));
    }

    [Fact]
    public void TheQuestCountsKillsAndLoadsTheNextSceneWrappingAfterTheLast()
    {
        Load(2);
        Assert.Equal("Kill the enemies", Text("QuestTitle"));
        Run("click Enemy1 kill", "1");
        Assert.Equal("1/2", Text("QuestCount"));
        Run("click Enemy2 kill", "2");
        Assert.Equal(3, Scene);
        // Scene 3's quest needs both the Enemy and the Barrel, and finishing it wraps back to
        // scene 0.
        Run("click Enemy kill", "click Barrel kill", "2");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void FogClearsOnlyTheSquareAroundThePlayerAndSkipsPixelsOffTheTexture()
    {
        Load(2);
        Find("Player").transform.position = new Vector3(0, 15, 0);
        Run("1");
        Color32[] pixels = Find("Fog").GetComponent<RawImage>().texture.GetPixels32();
        for (int i = 0; i < pixels.Length; i++)
        {
            // Pixels are row-major with width 16, so index 37 is x 5, y 2.
            int x = i % 16, y = i / 16;
            // The corner region x 0–2, y 13–15 is a 5-by-5 square centred on pixel (0, 15) and cut
            // at the texture edges. Alpha 0 means cleared and 255 means fog.
            bool clear = x >= 1 && x <= 5 && y >= 3 && y <= 7 || x <= 2 && y >= 13;
            Assert.Equal(clear ? 0 : 255, pixels[i].a);
        }
    }
}
