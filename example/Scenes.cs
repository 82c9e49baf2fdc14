/*
 * Builds the Menu and Level1 scenes in code. Engine runs the registered builder when a requested
 * scene is due. Each builder makes live objects and inactive prefabs and fills private fields
 * through Engine.Set. Engine holds back Awake until the builder returns, so every field is set
 * before any script wakes. The menu's join prefab pairs a PlayerInput with a SpawnPlayerSetupMenu
 * that points at the setup menu prefab. The level gives InitializeLevel its spawn points and its
 * player, goal and level manager prefabs.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

// The content of the game's two scenes, built in code as Unity would load it from the scene files.
// Missing art is a blank placeholder sprite named after its object.
public static class Scenes
{
    /// <summary>
    /// Layer numbers; the masks below are 1 &lt;&lt; 8 = 256 for grabbable objects and 1 &lt;&lt; 9
    /// = 512 for players, and Physics2D tests a collider's layer bit against them.
    /// </summary>
    public const int ObjectsLayer = 8, PlayersLayer = 9;
    /// <summary>
    /// Five positions; GameTests expects two players at [0] and [3], three at [0], [3], [4], and
    /// four at [0], [3], [1], [2].
    /// </summary>
    public static readonly Vector2[] SpawnPoints = { new(-6, -3), new(-6, 3), new(6, 3), new(6, -3), new(0, -4) };
    private static readonly Vector2[] LostObjectSpawns = { new(-2, 1), new(2, 1), new(0, 3) };
    private static readonly string[] LostObjectNames = { "Umbrella", "Wallet", "Keys", "Teddy" };

    // What Unity's PlayerInputManager instantiates for each joining device.
    public static GameObject JoinPrefab { get; private set; }

    public static void Register()
    {
        // The keys are the names passed to SceneManager.LoadScene.
        Engine.Scenes["Menu"] = BuildMenu;
        Engine.Scenes["Level1"] = BuildLevel;
    }

    private static void BuildMenu()
    {
        new GameObject("PlayerConfigurationManager").AddComponent<PlayerConfigurationManager>();
        // Sounds is assigned after AddComponent but still before the manager's Awake, because
        // Awake waits for the builder to finish.
        new GameObject("AudioManager").AddComponent<AudioManager>().sounds =
            new[] { new Sounds { name = "Theme", clip = new AudioClip { name = "Theme" }, volume = 1, pitch = 1, loop = true } };
        new GameObject("MainLayout");

        // The setup menu stays an inactive prefab; SpawnPlayerSetupMenu receives it as menuPrefab,
        // and each copy gets the controller's fields pointing at its own children.
        GameObject menu = Engine.Prefab("PlayerSetupMenu");
        menu.AddComponent<InputSystemUIInputModule>();
        PlayerSetupMenuController controller = menu.AddComponent<PlayerSetupMenuController>();
        Engine.Set(controller, "menuPanel", Make("MenuPanel", menu));
        GameObject readyText = Make("ReadyText", menu);
        // ReadyText starts hidden. GameTests finds MenuPanel hidden and ReadyText shown once a
        // player is ready.
        readyText.SetActive(false);
        Engine.Set(controller, "readyText", readyText);

        // Every build of the menu replaces JoinPrefab, so joins use the prefab from the latest
        // menu.
        JoinPrefab = Engine.Prefab("PlayerInput");
        SpawnPlayerSetupMenu spawn = JoinPrefab.AddComponent<SpawnPlayerSetupMenu>();
        // This points at the prefab's own PlayerInput; Instantiate remaps it to the copy's
        // PlayerInput.
        spawn.input = JoinPrefab.AddComponent<PlayerInput>();
        spawn.menuPrefab = menu;
    }

    private static void BuildLevel()
    {
        InitializeLevel level = new GameObject("InitializeLevel").AddComponent<InitializeLevel>();
        // Make with no parent gives root objects at these positions; only their transforms are
        // kept.
        Engine.Set(level, "spawnPoints", SpawnPoints.Select(p => Make("SpawnPoint", null, p).transform).ToArray());
        Engine.Set(level, "lostObjectsSpawns", LostObjectSpawns.Select(p => Make("LostObjectSpawn", null, p).transform).ToArray());

        GameObject player = Engine.Prefab("Player");
        player.layer = PlayersLayer;
        PlayerController controller = player.AddComponent<PlayerController>();
        // GameTests walks with the same speed of 3 units a second.
        controller.speed = 3;
        controller.pushForce = 5;
        controller.grabableObjects = 1 << ObjectsLayer;
        controller.punchablePlayers = 1 << PlayersLayer;
        player.AddComponent<Rigidbody2D>();
        // A circle of radius 0.3. Players touch goals when the centres are less than 0.3 + 1
        // apart.
        player.AddComponent<Collider2D>().radius = 0.3f;
        Engine.Set(controller, "hands", Make("Hands", player));
        Engine.Set(level, "playerPrefab", player);

        GameObject goal = Engine.Prefab("Goal");
        // Three objective slots above the goal, at x -0.5, 0 and 0.5 and y 1.2; four goals show 12
        // slots.
        Engine.Set(goal.AddComponent<PlayerGoal>(), "uiObjects",
            new[] { -0.5f, 0, 0.5f }.Select(x => Make("Objective", goal, new Vector2(x, 1.2f)).AddComponent<SpriteRenderer>()).ToArray());
        Collider2D trigger = goal.AddComponent<Collider2D>();
        // Engine sends enter and exit messages only for pairs where at least one collider is a
        // trigger.
        trigger.isTrigger = true;
        trigger.radius = 1;
        Engine.Set(level, "goalPrefab", goal);

        GameObject lostObject = Engine.Prefab("LostObject");
        lostObject.tag = "LostObject";
        // This layer puts lost objects under the player's grabableObjects mask.
        lostObject.layer = ObjectsLayer;
        lostObject.AddComponent<LostObject>();
        lostObject.AddComponent<SpriteRenderer>();
        lostObject.AddComponent<Collider2D>().radius = 0.2f;

        var objects = new ListOfObjects
        {
            objects = LostObjectNames.Select(n => new LostObjectData { objectName = n, description = n, sprite = new Sprite { name = n } }).ToList()
        };
        Engine.Set(objects, "maxNumberOfClones", 3);

        GameObject manager = Engine.Prefab("LevelManager");
        LevelManager levelManager = manager.AddComponent<LevelManager>();
        Engine.Set(levelManager, "objectPrefab", lostObject);
        Engine.Set(levelManager, "inGameObjects", objects);
        // Four HUDs whatever the player count. All start hidden, and GameTests sees only the
        // joined players' HUDs shown.
        GameObject[] huds = Enumerable.Range(0, 4).Select(i => Make("HUD" + i, manager)).ToArray();
        Engine.Set(levelManager, "playersHUD", huds);
        // Each score text starts at "00" and is named Score plus its index, which Commands.Show
        // and GameTests look up.
        Engine.Set(levelManager, "playerScores", huds.Select((hud, i) => Text("Score" + i, hud, "00")).ToArray());
        Array.ForEach(huds, hud => hud.SetActive(false));
        Engine.Set(levelManager, "timerUI", Text("Timer", manager, ""));
        Engine.Set(levelManager, "initialTimer", 60f);
        Engine.Set(level, "levelManagerPrefab", manager);
    }

    private static GameObject Make(string name, GameObject parent, Vector2 localPosition = default)
    {
        var made = new GameObject(name);
        // A new object sits at the origin, so the position that SetParent keeps is (0, 0) before
        // localPosition is set.
        made.transform.SetParent(parent?.transform);
        made.transform.localPosition = localPosition;
        return made;
    }

    private static TextMeshProUGUI Text(string name, GameObject parent, string text)
    {
        TextMeshProUGUI made = Make(name, parent).AddComponent<TextMeshProUGUI>();
        made.text = text;
        return made;
    }
}
