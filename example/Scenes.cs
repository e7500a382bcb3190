// The game's scenes, built in code as Unity would load them from scene files; art and sounds are
// blank placeholders with names.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Masks come from shifting by these: EnemyLayer gives 1 &lt;&lt; 6 = 64 and ObstacleLayer
    /// gives 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int EnemyLayer = 6, ObstacleLayer = 8;

    /// <summary>Build order: main menu, intro, level one, level two.</summary>
    public static readonly System.Action[] All = { MainMenu, Intro, () => Level(false), () => Level(true) };

    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent?.transform);
        // Position is set after parenting, so x and y are relative to the parent.
        o.transform.localPosition = new Vector3(x, y, 0);
        o.SetActive(active);
        return o;
    }

    static TextMeshProUGUI Text(string name, string text = "", GameObject parent = null)
    {
        var label = Make(name, 0, 0, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static GameObject Panel(string name, string text)
    {
        // The panel starts inactive and holds its text as a child, so both stay out of frames and
        // the view until a script activates the panel.
        GameObject panel = Make(name, active: false);
        Text(name + "Text", text, panel);
        return panel;
    }

    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        // Out of Engine.Objects, the prefab gets no Awake, updates, physics or view line;
        // components added later still attach, and Instantiate makes registered copies.
        Engine.Objects.Remove(prefab);
        return prefab;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static void Camera(float x, float y)
    {
        GameObject camera = Make("Main Camera");
        camera.transform.localPosition = new Vector3(x, y, -10);
        // Camera.main finds it by the MainCamera tag, and ScreenToWorldPoint centres on it: at (8,
        // 5), screen (460, 300) maps to world (9, 5).
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    static void MainMenu()
    {
        Camera(0, 0);
        // Set writes fields by name through reflection, so each string must match a field of the
        // component's type exactly, or the call throws on a null field.
        Make("Menu").AddComponent<Menu>().Set("Authors", Panel("Credits", "Made by the team"));
    }

    static void Intro()
    {
        Camera(0, 0);
        GameObject panel = Make("DialoguePanel");
        var manager = Make("Dialogue").AddComponent<DialogueManager>();
        manager.nameText = Text("Name", "", panel);
        manager.dialogueText = Text("Line", "", panel);
        manager.portraitImage = Make("Portrait", 0, 0, panel).AddComponent<Image>();
        manager.dialoguePanel = panel;
        manager.typingSound = Clip("typing");
        manager.isNextLevel = true;
        var guide = new Sprite { name = "guide" };
        var dialogue = new Dialogue
        {
            lines = new[]
            {
                new DialogueLine { characterName = "Guide", text = "Hi!", characterPortrait = guide },
                null,
                new DialogueLine { characterName = "Hero", text = "Go", characterPortrait = new Sprite { name = "hero" } }
            }
        };
        manager.gameObject.AddComponent<DialogueStarter>().dialogue = dialogue;
    }

    /// <summary>
    /// False gives build index 2, with PlayerShoot and a bullet prefab; true gives index 3, with
    /// HitScanShooter, in the order All lists them.
    /// </summary>
    static void Level(bool hitScan)
    {
        Camera(8, 5);
        var quest = Make("Quest").AddComponent<QuestSystem>();
        // Each level links exactly two objects to the quest through Death.Quest: two enemies in
        // level one, and an enemy and a barrel in level two.
        quest.EnemyCount = 2;
        quest.Title = "Kill the enemies";
        quest.QuestTitle = Text("QuestTitle");
        quest.CurrentNum = Text("QuestCount");
        var menu = Make("Menu").AddComponent<Menu>();
        menu.isPlayed = true;
        menu.pauseMenuUI = Panel("PausePanel", "Paused");
        GameObject restart = Panel("RestartPanel", "You died");

        GameObject player = Make("Player", 3, 5);
        player.tag = "Player";
        player.AddComponent<CircleCollider2D>();
        GameObject pivot = Make("GunPivot", 0.5f, 0, player);
        // The fire point ends up 0.5 + 0.3 to the right of the player, at world (3.8, 5).
        GameObject firePoint = Make("FirePoint", 0.3f, 0, pivot);
        var flash = Make("MuzzleFlash", 0, 0, firePoint).AddComponent<ParticleSystem>();
        player.AddComponent<PlayerMove>().Set("gunPivot", pivot.transform)
            .Set("footstepSounds", new[] { Clip("step1"), Clip("step2") });
        if (hitScan)
        {
            // With hitLayers at 64, rays meet only layer-6 colliders, which are the enemy and the
            // barrel, and never the player on layer 0.
            player.AddComponent<HitScanShooter>().Set("firePoint", firePoint.transform)
                .Set("hitLayers", (LayerMask)(1 << EnemyLayer))
                .Set("bulletTracer", firePoint.AddComponent<LineRenderer>())
                .Set("impactEffect", Prefab("Impact").AddComponent<ParticleSystem>())
                .Set("muzzleFlash", flash)
                .Set("shootSound", Clip("shot")).Set("reloadSound", Clip("reload")).Set("emptySound", Clip("empty"));
        }
        else
        {
            GameObject bullet = Prefab("Bullet");
            bullet.AddComponent<Rigidbody2D>();
            var collider = bullet.AddComponent<CircleCollider2D>();
            collider.radius = 0.1f;
            // As a trigger of radius 0.1, the bullet touches a 0.5 target once their centres are
            // under 0.6 apart.
            collider.isTrigger = true;
            bullet.AddComponent<Bullet>().Set("impactEffect", Prefab("Impact"))
                .Set("collisionLayers", (LayerMask)(1 << EnemyLayer));
            player.AddComponent<PlayerShoot>().Set("firePoint", firePoint.transform).Set("bulletPrefab", bullet)
                .Set("muzzleFlash", flash).Set("TextAmmo", Text("Ammo"))
                .Set("shootSound", Clip("shot")).Set("reloadSound", Clip("reload"));
        }
        var death = player.AddComponent<Death>();
        death.isPlayer = true;
        death.RestartUI = restart;
        var fog = player.AddComponent<FogOfWar>();
        // A new texture's 256 pixels are zeroed, alpha included, so the view counts all 256 as
        // clear until something writes others.
        fog.fogTexture = new Texture2D(16, 16) { name = "fog" };
        fog.fogImage = Make("Fog").AddComponent<RawImage>();
        fog.revealRadius = 2;

        if (hitScan)
        {
            // A ray along +x from (3.8, 5) meets the barrel's edge at 7 − 0.5 − 3.8 = 2.7, before
            // the enemy's edge at 7.7, and Raycast keeps the nearer.
            Enemy("Enemy", 12, 5, quest);
            Target("Barrel", "Explosive", 7, 5, quest);
        }
        else
        {
            Enemy("Enemy1", 12, 8, quest);
            Enemy("Enemy2", 12, 2, quest);
            // The wall at (8, 6.5), radius 1, crosses the line from the player at (3, 5) to
            // Enemy1, which passes x = 8 at y ≈ 6.67, but not the line to Enemy2, which passes at
            // y ≈ 3.33.
            GameObject wall = Make("Wall", 8, 6.5f);
            wall.layer = ObstacleLayer;
            wall.AddComponent<CircleCollider2D>().radius = 1;
        }
    }

    static GameObject Target(string name, string tag, float x, float y, QuestSystem quest)
    {
        GameObject target = Make(name, x, y);
        target.tag = tag;
        target.layer = EnemyLayer;
        target.AddComponent<CircleCollider2D>();
        target.AddComponent<Death>().Quest = quest;
        return target;
    }

    static void Enemy(string name, float x, float y, QuestSystem quest)
    {
        GameObject target = Target(name, "Enemy", x, y, quest);
        // The Rigidbody2D lets physics move the enemy by its velocity.
        target.AddComponent<Rigidbody2D>();
        var enemy = target.AddComponent<Enemy>();
        enemy.speed = 2;
        enemy.obstacleLayer = 1 << ObstacleLayer;
        enemy.animator = target.AddComponent<Animator>();
        enemy.attackPoint = target.transform;
    }
}
