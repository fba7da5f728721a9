// Plays the Unity engine's part: builds in code the scene that the scripts expect, with their
// public fields set before Awake as a scene load would, and runs frames from typed commands.
using System;
using System.Globalization;
using System.IO;
using Assets.Scripts.StructureControllers;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene in its constructor and ends with Engine.Load and one Engine.Step; after
/// that the game moves only in whole frames, each command running one or more Engine.Step calls,
/// and the public fields let callers and Show reach the parts made here.
/// </summary>
internal class Game
{
    /// <summary>
    /// Layer of the knight and zombie bodies; the constructor sets it to ignore the
    /// destroyed-structure layer, so Engine's Triggers reports no overlap between a mob and a
    /// destroyed structure.
    /// </summary>
    public const int MobLayer = 8;
    public const int PlayerLayer = 10;
    /// <summary>
    /// Given to the two ViewSwitch buttons; a command that names the key, such as C or B, presses
    /// it for one frame.
    /// </summary>
    public const KeyCode CreditsKey = KeyCode.C;
    public const KeyCode BackKey = KeyCode.B;
    /// <summary>
    /// Height at which Body and both spawn points place objects, so every body and spawn stands on
    /// the same line.
    /// </summary>
    private const float Ground = -1.92f;

    public readonly GameController Controller;
    public readonly LevelController Level;
    public readonly Necromancer Player;
    public readonly TowerController Tower;
    public readonly WallController LeftWall;
    public readonly WallController RightWall;
    public readonly SpawnController Spawner;
    public readonly GameObject Camera;
    public readonly SpriteRenderer Sky;
    public readonly CelestialOrbBezier Orb;
    public readonly Cloud[] Clouds;
    public readonly MusicPlayer Music;
    public readonly HUDController Hud;
    public readonly AudioSource[] BattleCries;
    public readonly GameObject Knight;
    public readonly FighterZombie Zombie;

    /// <summary>
    /// Set false by the Application.quitting handler added in the constructor; Run then stops
    /// reading and Click steps no more frames.
    /// </summary>
    public bool Running { get; private set; } = true;

    public Game()
    {
        // Must come before any object is made: Reset empties Engine's object list, so anything
        // created earlier would drop out of the scene. It also clears ignored layer pairs and
        // input left by an earlier Game.
        Engine.Reset();
        Application.quitting += () => Running = false;
        Physics2D.IgnoreLayerCollision(MobLayer, StructureController.DESTROYED_STRUCTURE_LAYER);

        // Menus: the game panel is visible in the scene, as GameController expects.
        Controller = Make("GameController").AddComponent<GameController>();
        Transform canvas = Make("Canvas").transform;
        Controller.StartPanel = Make("StartPanel", canvas);
        Controller.CreditPanel = Make("CreditPanel", canvas);
        Controller.GamePanel = Make("GamePanel", canvas);
        Controller.PausePanel = Make("PausePanel", canvas);
        ViewSwitch toCredits = Make("CreditsButton", Controller.StartPanel.transform).AddComponent<ViewSwitch>();
        toCredits.View = GameController.Views.Credits;
        toCredits.Key = CreditsKey;
        ViewSwitch back = Make("BackButton", Controller.CreditPanel.transform).AddComponent<ViewSwitch>();
        back.View = GameController.Views.Start;
        back.Key = BackKey;
        // Because the HUD sits under the game panel, it counts as active only while GamePanel and
        // Canvas are active, since activeInHierarchy checks every parent.
        Hud = Make("HUD", Controller.GamePanel.transform).AddComponent<HUDController>();
        Hud.GooLevelValue = Make("GooLevelValue", Hud.transform).AddComponent<Text>();
        Hud.GooLevelValue.text = "0";
        Controller.TitleMusic = Sound("TitleMusic", Controller.transform, 30, true);
        // This is the only source made with playOnAwake, so Engine.Awaken starts it during Load
        // and the title music plays from the start of the scene.
        Controller.TitleMusic.playOnAwake = true;
        Controller.CreditsMusic = Sound("CreditsMusic", Controller.transform, 30, true);

        // Prefabs, kept out of play under an inactive holder.
        GameObject prefabs = Make("Prefabs");
        // The inactive holder keeps its children out of Load's Awake calls, Step's Start, Update
        // and trigger checks, and Find and FindGameObjectsWithTag. The prefabs themselves stay
        // activeSelf, so an Instantiate copy, placed at the scene's root, comes out active and is
        // awoken at once.
        prefabs.SetActive(false);
        Knight = Body("Knight", prefabs.transform, 0, 1, 2, MobLayer);
        Knight.tag = "Enemy";
        Knight.AddComponent<Animator>();
        EnemyBehavior knight = Knight.AddComponent<EnemyBehavior>();
        // Knight: 4 HP, 1 damage and speed 3, with the 1-second cooldown that SetMob gives every
        // mob.
        SetMob(knight, 4, 1, 3);
        knight.fleeSpeed = 4;
        knight.attackSound = Sound("KnightAttack", Knight.transform, 0.5f);

        Zombie = Body("FighterZombie", prefabs.transform, 0, 1, 2, MobLayer).AddComponent<FighterZombie>();
        SetMob(Zombie, 6, 2, 2);
        Zombie.attackSound = Sound("ZombieAttack", Zombie.transform, 0.5f);
        // The voice and its two sounds are children of the zombie, so when Instantiate copies it,
        // PointAtCopy points randomSoundPlayer and the sounds array at the copy's own objects.
        Zombie.randomSoundPlayer = Make("ZombieVoice", Zombie.transform).AddComponent<RandomSoundPlayer>();
        Zombie.randomSoundPlayer.sounds = new[]
        {
            Sound("Groan", Zombie.randomSoundPlayer.transform, 2),
            Sound("Moan", Zombie.randomSoundPlayer.transform, 3),
        };

        GravestoneController gravestone = Body("Gravestone", prefabs.transform, 0, 1, 1, StructureController.STRUCTURE_LAYER).AddComponent<GravestoneController>();
        gravestone.Halo = Halo("GraveHalo", gravestone.transform);

        // The level holds the play; it is shown with the game panel.
        Level = Make("Level").AddComponent<LevelController>();
        // Inactive at load, so neither the level nor anything under it gets Awake until
        // SetActive(true) is called on it; Show lists the level's objects only while it is active.
        Level.gameObject.SetActive(false);
        Controller.CurrentLevel = Level;
        Level.graveStoneSource = new[] { gravestone.transform };
        Level.fighterZombieSource = Zombie.transform;

        GameObject player = Body("Necromancer", Level.transform, 0, 1, 2, PlayerLayer);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        Player = player.AddComponent<Necromancer>();
        Player.MaxHP = Player.StartingHP = 10;
        Player.Speed = 5;

        // The tower sits at x 0, is 2 wide, has levels 0 to 1 and starts at 0; each wall is 1 wide
        // at x -12 or 12, has levels 0 to 2 and starts at 1.
        Tower = Structure<TowerController>("Tower", 0, 2, 1, 0);
        LeftWall = Structure<WallController>("LeftWall", -12, 1, 2, 1);
        LeftWall.buildSound = Sound("LeftWallBuild", LeftWall.transform, 1);
        RightWall = Structure<WallController>("RightWall", 12, 1, 2, 1);
        RightWall.buildSound = Sound("RightWallBuild", RightWall.transform, 1);

        // Spawn points 20 units out on each side, tagged Spawn. As children of the inactive level,
        // FindGameObjectsWithTag does not return them until the level is activated.
        Make("LeftSpawn", Level.transform, -20, Ground).tag = "Spawn";
        Make("RightSpawn", Level.transform, 20, Ground).tag = "Spawn";
        Spawner = Make("SpawnController", Level.transform).AddComponent<SpawnController>();
        Spawner.Enemy = Knight;

        Camera = Make("Camera", Level.transform);
        Camera.AddComponent<CameraFollow>().xPositionFreedom = 5;
        Sky = Make("Sky", Level.transform, 0, 3).AddComponent<SpriteRenderer>();
        Sky.size = new Vector2(40, 10);
        Sky.gameObject.AddComponent<Background>();
        Orb = Make("Orb", Sky.transform).AddComponent<CelestialOrbBezier>();
        Orb.gameObject.AddComponent<SpriteRenderer>();
        Orb.startingPoint = new Vector3(-10, 0, 0);
        Orb.endingPoint = new Vector3(10, 0, 0);
        Orb.curveFactor = 5;
        Orb.timeFactor = 0.1f;
        Orb.Background = Sky.gameObject;
        Clouds = new[] { MakeCloud("Cloud1", 5, 5), MakeCloud("Cloud2", -20, 6) };

        Music = Make("MusicPlayer", Level.transform).AddComponent<MusicPlayer>();
        Music.dayIntro = Sound("DayIntro", Music.transform, 4);
        Music.dayLoop = Sound("DayLoop", Music.transform, 8, true);
        Music.nightLoop = Sound("NightLoop", Music.transform, 8, true);
        BattleCries = new[] { Sound("BattleCry1", Level.transform, 1.5f), Sound("BattleCry2", Level.transform, 1.5f) };
        Level.knightBattleCry = BattleCries;

        // Load gives Awake to every active script, skipping the inactive level and prefabs, and
        // the Step then runs their Start, so the scene is ready before the first command.
        Engine.Load();
        Engine.Step();
    }

    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        // The GameObject constructor adds the object to Engine's scene list, so every object made
        // here is part of the scene from this line on.
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        // x and y are set relative to the parent, and z is always 0.
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    private static AudioSource Sound(string name, Transform parent, float length, bool loop = false)
    {
        AudioSource source = Make(name, parent).AddComponent<AudioSource>();
        // The clip's length is game time: Advance clears isPlaying once a non-looping source has
        // played that many seconds, so 0.5 for an attack sound is roughly 30 frames at 1/60 s.
        source.clip = new AudioClip { name = name, length = length };
        source.loop = loop;
        return source;
    }

    /// <summary>
    /// A blank sprite of the given size on the ground, with a collider of the same box.
    /// </summary>
    private static GameObject Body(string name, Transform parent, float x, float width, float height, int layer)
    {
        GameObject body = Make(name, parent, x, Ground);
        body.layer = layer;
        SpriteRenderer renderer = body.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite { name = "blank" };
        // One Vector2 sets both the drawn size and the collider box, so Collider2D.Overlaps tests
        // the same area the sprite covers, centred on the object's position.
        renderer.size = body.AddComponent<Collider2D>().size = new Vector2(width, height);
        return body;
    }

    private static GameObject Halo(string name, Transform parent)
    {
        GameObject halo = Make(name, parent);
        // Starts hidden, and ShowObjects lists only active objects, so Show leaves it out until it
        // is shown.
        halo.SetActive(false);
        return halo;
    }

    private static void SetMob(MobBase mob, int hp, int damage, float speed)
    {
        // The chained assignment gives both HP values the same number; the cooldown is 1 second
        // for every mob.
        mob.MaxHP = mob.StartingHP = hp;
        mob.Damage = damage;
        mob.Speed = speed;
        mob.AttackCooldownInSeconds = 1;
    }

    /// <summary>
    /// A structure that is its own RBCollider, with a hidden halo for each level.
    /// </summary>
    private T Structure<T>(string name, float x, float width, int maxLevel, int startingLevel) where T : StructureController, new()
    {
        T structure = Body(name, Level.transform, x, width, 2, StructureController.STRUCTURE_LAYER).AddComponent<T>();
        // The structure's RBCollider is its own object, the one that Body gave a Collider2D.
        structure.RBCollider = structure.gameObject;
        structure.MaxHP = structure.StartingHP = 10;
        structure.MaxLevel = maxLevel;
        structure.StartingLevel = startingLevel;
        // One entry per level, from 0 through maxLevel, filled in place. For a wall, maxLevel 2
        // gives three entries with sprites LeftWall0 to LeftWall2 and halos LeftWallHalo0 to
        // LeftWallHalo2.
        structure.spriteStateMap = new StructureController.SpriteStateMap[maxLevel + 1];
        for (int level = 0; level <= maxLevel; level++)
        {
            structure.spriteStateMap[level].Level = level;
            structure.spriteStateMap[level].ObjectSprite = new Sprite { name = name + level };
            structure.spriteStateMap[level].Halo = Halo(name + "Halo" + level, structure.transform);
        }
        return structure;
    }

    private Cloud MakeCloud(string name, float x, float y)
    {
        Cloud cloud = Make(name, Level.transform, x, y).AddComponent<Cloud>();
        cloud.gameObject.AddComponent<SpriteRenderer>().size = new Vector2(3, 1);
        return cloud;
    }

    /// <summary>
    /// Reads until input ends or the game quits, whichever comes first, and runs each line as one
    /// command.
    /// </summary>
    public void Run(TextReader input)
    {
        string line;
        while (Running && (line = input.ReadLine()) != null)
            Command(line);
    }

    public void Command(string line)
    {
        // Splits on spaces and drops empty words, so extra spaces are allowed and a blank line
        // does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        float seconds = 0;
        // A timed command has exactly two words, the second a non-negative number in invariant
        // form, such as "left 0.5". A comma decimal or a negative time leaves the command
        // unrecognised.
        bool timed = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0;
        bool single = words.Length == 1;

        if (single && words[0] == "start")
            Click(Controller.StartGame);
        else if (single && words[0] == "resume")
            Click(Controller.ResumeGame);
        else if (single && words[0] == "quit")
            Click(Controller.QuitGame);
        else if (single && words[0] == "show")
            Show();
        else if (timed && words[0] == "left")
            Hold(-1, seconds);
        else if (timed && words[0] == "right")
            Hold(1, seconds);
        else if (timed && words[0] == "wait")
            Hold(0, seconds);
        else if (single && Enum.TryParse(words[0], out KeyCode key) && Enum.IsDefined(key) && key != KeyCode.None)
            Press(key);
        else
            Console.WriteLine("Unknown command: " + line);
    }

    /// <summary>
    /// A button's call, made in a frame as a click would be.
    /// </summary>
    private void Click(Action button)
    {
        // The call runs between frames, as a click handler would. One frame then follows so
        // scripts can react, unless the call ended the game and Running is already false.
        button();
        if (Running)
            Engine.Step();
    }

    public void Press(KeyCode key)
    {
        // Engine.Step clears Input at its end, so the key is down for exactly one frame.
        Input.PressKey(key);
        Engine.Step();
    }

    /// <summary>
    /// Holds the Horizontal axis at the given value for that many seconds of frames.
    /// </summary>
    public void Hold(float axis, float seconds)
    {
        Input.SetAxis("Horizontal", axis);
        // The frame count is seconds divided by the step and rounded: 0.5 s at 1/60 s gives 30
        // frames, and anything under half a step gives none. Frames are counted, not game time, so
        // with Time.timeScale 0 the frames still run while game time stands still.
        for (int i = (int)Math.Round(seconds / Engine.StepSeconds); i > 0; i--)
            Engine.Step();
        Input.SetAxis("Horizontal", 0);
    }

    public void Wait(float seconds)
    {
        Hold(0, seconds);
    }

    private void Show()
    {
        string panel = "none";
        foreach (GameObject view in new[] { Controller.StartPanel, Controller.CreditPanel, Controller.GamePanel, Controller.PausePanel })
        {
            // If more than one panel is active, the last one in this order is named; "none" means
            // no panel is active.
            if (view.activeInHierarchy)
                panel = view.name;
        }
        // Invariant formatting keeps the decimal point a dot; the sky colour prints through
        // Color.ToString as RGBA with three decimals.
        Console.WriteLine(FormattableString.Invariant(
            $"panel: {panel}  goo: {Hud.GooLevelValue.text}  camera x: {Camera.transform.position.x:0.00}  sky: {Sky.color}"));
        if (Level.gameObject.activeInHierarchy)
            ShowObjects(Level.transform, "  ");
    }

    private static void ShowObjects(Transform parent, string indent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject child = parent.GetChild(i).gameObject;
            // An inactive object is skipped together with everything under it, because the
            // recursion below is never reached for it.
            if (!child.activeInHierarchy)
                continue;
            string line = FormattableString.Invariant($"{indent}{child.name} x={child.transform.position.x:0.00}");
            LevelObjectBase levelObject = child.GetComponent<LevelObjectBase>();
            // Level objects add their HP and Destroyed state, and structures add their level
            // between the two.
            if (levelObject != null)
                line += $" HP={levelObject.CurrentHP}";
            if (levelObject is StructureController structure)
                line += $" level={structure.CurrentLevel}";
            if (levelObject != null)
                line += $" Destroyed={levelObject.Destroyed}";
            Console.WriteLine(line);
            // Children are listed under their parent with two more spaces of indent, depth first.
            ShowObjects(child.transform, indent + "  ");
        }
    }
}
