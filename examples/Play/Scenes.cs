// The scenes' objects, built in code as the scene files would hold them: the components, the
// public fields an Inspector would fill, tags, child objects, and prefabs as templates. The start
// and the tests build their scenes from here.
using System;
using UnityEngine;
using UnityEngine.AI;
using EnemyAI;
using TMPro;
using ThirdPersonCameraWithLockOn;

public static class Scenes
{
    /// <summary>Finds or makes the child at a path such as "a/b/c" under root.</summary>
    public static GameObject Child(GameObject root, string path, params Type[] components)
    {
        Transform t = root.transform;
        foreach (var part in path.Split('/'))
        {
            Transform next = t.Find(part);
            if (next == null)
            {
                next = new GameObject(part).transform;
                next.SetParent(t, false);
            }
            t = next;
        }
        foreach (var c in components) t.gameObject.AddComponent(c);
        return t.gameObject;
    }

    public static T Text<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>A plain effect prefab, as the art would be.</summary>
    public static GameObject Effect(string name) => Host.Prefab(new GameObject(name));

    public static GameManager GameManager()
    {
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.expText = Text<TextMeshProUGUI>("ExpText");
        manager.terminalPanel = new GameObject("TerminalPanel");
        manager.terminalPanel.SetActive(false);
        manager.shopPanel = new GameObject("ShopPanel");
        manager.shopPanel.SetActive(false);
        manager.creatures = new[] { Creature("Creature1"), Creature("Creature2"), Creature("Creature3") };
        return manager;
    }

    static GameObject Creature(string name)
    {
        var creature = new GameObject(name);
        creature.tag = "Friend";
        return Host.Prefab(creature);
    }

    /// <summary>The ground: a wide flat terrain with its collider.</summary>
    public static Terrain Ground()
    {
        var ground = new GameObject("Terrain", typeof(TerrainCollider));
        ground.tag = "Ground";
        return ground.AddComponent<Terrain>();
    }

    /// <summary>
    /// The player with the bones, cameras, music and labels that PlayerAction and
    /// PlayerController look up. The free camera (mainCamera2, freeCam1) holds the lock-on camera.
    /// </summary>
    public static PlayerAction Player(Vector3 position, Terrain terrain)
    {
        var player = new GameObject("Player");
        player.tag = "Player";
        player.transform.position = position;
        var body = player.AddComponent<CharacterController>();
        body.center = new Vector3(0, 1, 0);
        player.AddComponent<CapsuleCollider>().center = body.center;   // the body hit under lock-on, when the controller is off
        player.AddComponent<Rigidbody>().isKinematic = true;
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        player.AddComponent<SimplePlayerHealth>();
        Child(player, "MagicP").transform.localPosition = new Vector3(0, 1, 1);

        var sword = Child(player, "root/pelvis/spine_01/spine_02/spine_03/spine_04/spine_05/clavicle_r/upperarm_r/lowerarm_r/hand_r/DummySword/Short sword",
            typeof(Tiny.Trail));
        sword.tag = "SwordP";
        sword.transform.localPosition = new Vector3(0, 1, 1);
        var blade = sword.AddComponent<BoxCollider>();
        blade.isTrigger = true;
        blade.size = new Vector3(1.5f, 1f, 2f);   // the volume a swing sweeps
        sword.AddComponent<SwordCollider>().rooter = player;

        var mainCamera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener),
            typeof(CameraFilterPack_Blur_Radial_Fast), typeof(CameraFilterPack_Blur_Focus));
        mainCamera.tag = "MainCamera";
        var freeCamera = new GameObject("FreeCamera", typeof(Camera), typeof(AudioListener), typeof(ThirdPersonCamera));
        freeCamera.transform.position = position + new Vector3(0, 2, -4);
        var animCamera = new GameObject("AnimCamera", typeof(Camera), typeof(ThirdPersonCamera));

        var action = player.AddComponent<PlayerAction>();
        action.mainCamera = mainCamera;
        action.mainCamera2 = freeCamera;
        action.animCamera = animCamera;
        action.neckPosition = Child(player, "Neck");
        action.normalPosition = Child(player, "CameraPoint");
        action.target = Child(player, "CameraTarget").transform;
        action.terrain = terrain;
        action.bgm1 = new GameObject("BGM1");
        action.bgm2 = new GameObject("BGM2");
        action.bgm3 = new GameObject("BGM3");
        action.bgm4 = new GameObject("BGM4");
        action.bgm5 = new GameObject("BGM5");
        action.voiceText = Text<TextMeshProUGUI>("VoiceText").gameObject;
        action.magic = Effect("Magic");
        action.slashObj = Effect("Slash");
        action.slashP1 = Child(player, "SlashP1");
        action.slashP2 = Child(player, "SlashP2");
        action.groundLayer = -1;
        action.swordSwingSound = new AudioClip { name = "swing" };

        var controller = player.AddComponent<PlayerController>();
        controller.freeCam1 = freeCamera;
        controller.freeCam2 = freeCamera;
        controller.rotateSpeed2 = 10f;
        return action;
    }

    /// <summary>
    /// The body every enemy prefab shares: its health (EnemyHealth with its HUD and effects), the
    /// movers, a hit box, and the children EnemyHealth looks up ("Blood", "LVCanvas/Text", "Canvas").
    /// </summary>
    public static GameObject EnemyBody(string name)
    {
        var enemy = new GameObject(name);
        enemy.tag = "Enemy";
        enemy.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        enemy.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);   // the hit box, on while the agent walks
        enemy.AddComponent<Rigidbody>().isKinematic = true;
        enemy.AddComponent<Animator>();
        enemy.AddComponent<NavMeshAgent>().stoppingDistance = 1.5f;
        enemy.AddComponent<AudioSource>();
        Child(enemy, "Blood").transform.localPosition = new Vector3(0, 1, 0);
        Child(enemy, "LVCanvas/Text", typeof(TextMeshProUGUI));
        Child(enemy, "Canvas");

        var hud = new GameObject("HealthHUD", typeof(HealthBillboardManager));
        var bar = new GameObject("Bar", typeof(RectTransform));
        bar.transform.SetParent(hud.transform);
        bar.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 10);
        var health = enemy.AddComponent<EnemyHealth>();
        health.healthHUD = Host.Prefab(hud);
        health.bloodSample = Effect("Blood");
        health.damageEffect = Effect("Hit");
        health.damageEffect2 = Effect("Hit2");
        health.deathEffect = Effect("Death");
        health.deathSound = new[] { new AudioClip { name = "death" } };
        health.enemyMat = new Material[0];
        health.body1 = new GameObject[0];
        health.body2 = new GameObject[0];
        return enemy;
    }

    /// <summary>The sword-and-shield knight (EnemyA4), as a prefab.</summary>
    public static GameObject Knight()
    {
        var knight = EnemyBody("KnightEnemy");
        const string arm = "root/root.x/spine_01.x/spine_02.x/spine_03.x/";
        var sword = Child(knight, arm + "shoulder.r/arm_stretch.r/forearm_stretch.r/hand.r/Sword", typeof(BoxCollider));
        sword.tag = "BSword";
        sword.GetComponent<BoxCollider>().isTrigger = true;
        sword.transform.localPosition = new Vector3(0, 1, 1);
        sword.AddComponent<SwordRooter>().rooter = knight;
        foreach (var p in new[] { "P1", "P2", "P3", "P4" }) Child(sword, p);
        Child(knight, arm + "shoulder.l/arm_stretch.l/forearm_stretch.l/hand.l/Shield", typeof(BoxCollider)).GetComponent<BoxCollider>().isTrigger = true;
        var ai = knight.AddComponent<EnemyA4>();
        ai.dodgeBody = Child(knight, "DodgeBody");
        return Host.Prefab(knight);
    }
}
