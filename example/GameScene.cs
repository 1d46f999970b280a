/*
 * Sets up a game and drives it from text commands. Begin creates the PlayerData and SceneData
 * assets, hooks Build to scene loading, loads the build index and runs one frame. Build then
 * creates the same objects on every load and wires their fields through Add, reading the assets
 * from the shared dictionary. Command splits a line into words: "wait" runs frames, "print"
 * follows a dotted member path through Read and TryGet, and anything else goes to Apply. Apply
 * calls a method or sets a field or property on the named asset, or on the named object or one of
 * its components, and Parse turns the text into that member's type. Any exception is caught and
 * printed, so a bad line never stops the input loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part: builds each scene's objects in code as the scene file would hold them (plain
/// placeholders for art and sound), runs the frames, and carries out typed commands as buttons,
/// PlayMaker actions and collisions would.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Instance, static, public and private members together, so reflection reaches Inspector-only
    /// private fields and private methods as well as public ones.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Thirty frames per game second, so Run(1) runs 30 frames.
    /// </summary>
    public const float Step = 1 / 30f;

    /// <summary>
    /// The assets, made once and kept across scene loads.
    /// </summary>
    public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

    /// <summary>
    /// Starts the game afresh at a build index and runs its first frame.
    /// </summary>
    public static void Begin(int buildIndex)
    {
        Engine.Reset();
        var playerData = ScriptableObject.CreateInstance<PlayerData>();
        playerData.ResetData();
        var sceneData = ScriptableObject.CreateInstance<SceneData>();
        sceneData.Level3Points = 30;
        sceneData.hasBoss = true;
        assets["PlayerData"] = playerData;
        assets["SceneData"] = sceneData;
        // Removing the handler before adding it keeps one subscription when Begin is called again;
        // with two, each load would run Build twice and every object would exist twice.
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
        // The load raises sceneLoaded, which runs Build. The frame that follows lets the new
        // components wake and start.
        SceneManager.LoadScene(buildIndex);
        Engine.Frame(Step);
    }

    public static void Run(float seconds)
    {
        // The frame count is rounded. For example, 0.5 s gives 15 frames, 0.01 s gives round(0.3)
        // = 0 frames, and a negative time gives none.
        for (int i = 0; i < Math.Round(seconds / Step); i++)
            Engine.Frame(Step);
    }

    /// <summary>
    /// The same objects for every build index.
    /// </summary>
    static void Build(Scene scene, LoadSceneMode mode)
    {
        // Every load takes the PlayerData instance made by Begin, so its values carry over from
        // scene to scene.
        var playerData = (PlayerData)assets["PlayerData"];
        GameObject bubble = Inactive("Bubble");
        // Each figure is an inactive child of the bubble, with a renderer and animator, and
        // BubbleSelect receives their transforms.
        Add<BubbleSelect>(bubble, "child", Figure("Child", bubble), "teenager", Figure("Teenager", bubble));

        GameObject player = Make("Player", z: 110);
        player.tag = "Player";
        Add<PlayerController>(player, "movement", 3f, "bubble", bubble);
        player.AddComponent<Collider>();

        GameObject camera = Make("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        // The boss is a child of this inactive root, so it stays inactive in the hierarchy until
        // the root, which is handed to GameManager as gm.boss, is switched on.
        GameObject bossRoot = Inactive("BossRoot");
        GameObject boss = Make("Boss", bossRoot, z: 80);
        Add<Boss>(boss, "particleHitPuff", Inactive("HitPuff"), "particleOffset", new Vector3(0, 2, 0));
        boss.AddComponent<EventManager>();
        boss.AddComponent<Collider>();

        var skybox = new Material { name = "Skybox" };
        skybox.SetFloat("_Rotation", 0);
        GameObject gameManager = Make("GameManager");
        var gm = Add<GameManager>(gameManager, "playerData", playerData);
        gameManager.AddComponent<EventManager>();
        gm.startSpeed = 10;
        gm.boostSpeed = 20;
        gm.increaseSpeed = 2;
        gm.minSpeed = 5;
        gm.totalBoosts = 3;
        gm.spawPowerUpTime = 10;
        gm.openRoads = 1;
        gm.skybox = skybox;
        gm.tutorialArray = new[] { Inactive("Tutorial0"), Inactive("Tutorial1"), Inactive("Tutorial2") };
        gm.startTutorial = Make("StartTutorial").transform;
        gm.endTutorial = Make("EndTutorial").transform;
        gm.boss = bossRoot;
        gm.gameCamFSM = camera.AddComponent<PlayMakerFSM>();
        gm.gameCam = camera.transform;
        gm.audiolistener = camera.AddComponent<AudioListener>();
        gm.fxSound = Make("FxSound").AddComponent<AudioSource>();
        gm.bgSound = Make("BgSound").AddComponent<AudioSource>();
        // Each pool sits at z 200, ahead of the player at 110, and is built inactive, so it
        // neither spawns nor moves anything until it is switched on.
        gm.obstacleManager = Manager("Obstacles", "Obstacle", 2);
        gm.itemManager = Manager("Items", "Item", 1.5f);
        gm.boostManager = Manager("Boosts", "Boost", 1);
        gm.sceneData = (SceneData)assets["SceneData"];
        var sound = ScriptableObject.CreateInstance<SoundManager>();
        sound.bgSound = Named<AudioClip>("Start", "Level1", "Level2", "Win", "Boss", "Credits");
        sound.fxSound = Named<AudioClip>("Point", "Hit");
        gm.soundmanager = sound;
        assets["SoundManager"] = sound;

        Add<GUIManager>(Make("GUI"), "bossTalk", Inactive("BossTalk"), "pausePanel", Inactive("PausePanel"),
            "tutoScreens", new[] { Inactive("TutoScreen0"), Inactive("TutoScreen1"), Inactive("TutoScreen2") });
        Add<LevelScroller>(Make("Level"), "rightSideLevel", Make("RightSide"));

        List<Sprite> sprites = Named<Sprite>("Ad0", "Ad1", "Ad2").ToList();
        // Each sprite gets a texture of its own name.
        sprites.ForEach(s => s.texture = new Texture { name = s.name });
        GameObject billboard = Make("Billboard");
        Add<BillboardText>(billboard, "_billboardSprites", sprites);
        Make("Screen", billboard).AddComponent<SpriteRenderer>();

        GameObject ground = Make("Ground");
        ground.layer = 8;
        ground.AddComponent<Collider>();
        // The mask is 1 << 8 = 256, which selects the ground's layer 8 only.
        Add<AlignObj>(Make("ShadowCaster", y: 5), "obj", Make("Shadow").transform, "mask", (LayerMask)(1 << ground.layer), "offset", new Vector3(0, 0.01f, 0));

        Add<FootParticle>(Make("FootFx"), "playerRoot", player, "footParticle", Inactive("FootPuff"), "handParticle", Inactive("HandPuff"),
            "jumParticle", Inactive("JumpPuff"), "offset", new Vector3(0, 0, 1), "offsetHand", new Vector3(0, 1, 0), "offsetJump", new Vector3(0, -1, 0));
        // Tagged colliders that commands can name as collision partners, for example a Collider
        // argument given as "Foot".
        foreach (string tag in new[] { "Foot", "Hand" })
            Make(tag).AddComponent<Collider>().gameObject.tag = tag;

        GameObject props = Make("Props");
        props.AddComponent<MeshFilter>().mesh = new Mesh();
        props.AddComponent<MeshRenderer>();
        props.AddComponent<MeshCombiner>();
        for (int i = 0; i < 2; i++)
        {
            // A single triangle. Two of these, at z 5 and z 10, are children of Props for
            // MeshCombiner to work on.
            var triangle = new Mesh { vertices = new[] { new Vector3(), new Vector3(1, 0, 0), new Vector3(0, 1, 0) }, triangles = new[] { 0, 1, 2 } };
            Make("Prop" + i, props, z: 5 + 5 * i).AddComponent<MeshFilter>().mesh = triangle;
        }

        Add<GameData>(Make("GameData"), "playerData", playerData);
        Add<GetLoadInfo>(Make("LoadInfo"), "boyInfo", new[] { Info("BoyInfo") }, "girlInfo", new[] { Info("GirlInfo") }, "playerData", playerData);
        Make("Loader").AddComponent<LoadNextLevel>();
        Make("MuteButton").AddComponent<MuteSoundBtn>();
        Make("SceneDataManager").AddComponent<SceneDataManager>();
    }

    /// <summary>
    /// The object is placed at world (0, y, z). With no parent it stays at the root, where a scene
    /// load destroys it.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float y = 0, float z = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(0, y, z);
        gameObject.transform.parent = parent?.transform;
        return gameObject;
    }

    static GameObject Inactive(string name, GameObject parent = null)
    {
        GameObject gameObject = Make(name, parent);
        gameObject.SetActive(false);
        return gameObject;
    }

    static Transform Figure(string name, GameObject bubble)
    {
        GameObject figure = Inactive(name, bubble);
        figure.AddComponent<MeshRenderer>();
        figure.AddComponent<Animator>();
        return figure.transform;
    }

    static Transform Info(string name)
    {
        return Inactive(name).transform;
    }

    static PullingManager Manager(string name, string prefab, float frequency)
    {
        // The object is made active and then switched off after Add, so the component exists
        // before the pool is deactivated.
        GameObject gameObject = Make(name, z: 200);
        var manager = Add<PullingManager>(gameObject, "prefab", Inactive(prefab), "maxfrequency", frequency, "stopMakeObj", true);
        gameObject.SetActive(false);
        return manager;
    }

    /// <summary>
    /// Plain named instances of T, made through its parameterless constructor, one for each name in
    /// order.
    /// </summary>
    static T[] Named<T>(params string[] names) where T : Object, new()
    {
        return names.Select(n => new T { name = n }).ToArray();
    }

    /// <summary>
    /// Adds a component and sets its fields, private ones too, as the Inspector would.
    /// </summary>
    static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
    {
        T component = gameObject.AddComponent<T>();
        // The arguments are read in pairs of a field name of T and a value. The value must be
        // assignable to that field's type.
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], Members).SetValue(component, fields[i + 1]);
        return component;
    }

    /// <summary>
    /// Carries out one command line; one that can't be carried out prints why.
    /// </summary>
    public static void Command(string line)
    {
        // Empty entries are dropped, so runs of spaces don't matter, and a blank line gives no
        // words and does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (words.Length == 0)
                return;
            if (words[0] == "wait")
                Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (words[0] == "print")
                Console.WriteLine($"{words[1]}.{words[2]} = {Read(words[1], words[2])}");
            else
                Apply(words[0], words[1], words.Length > 2 ? words[2] : null);
        }
        catch (Exception e)
        {
            // A member run through reflection throws its exception wrapped, so the inner message
            // is printed when there is one.
            Console.WriteLine($"cannot run \"{line}\": {(e.InnerException ?? e).Message}");
        }
    }

    /// <summary>
    /// The asset of that name, or the object (inactive and clones too) and its components.
    /// </summary>
    static IEnumerable<object> Targets(string name)
    {
        // An asset wins over a scene object of the same name.
        if (assets.TryGetValue(name, out Object asset))
            return new[] { asset };
        // Inactive objects are searched too. When several objects share the name, the first one
        // listed is used.
        GameObject found = Object.FindObjectsOfType<GameObject>(true).FirstOrDefault(o => o.name == name)
            ?? throw new ArgumentException("nothing is named " + name);
        // The GameObject comes first, then its components in the order they were added, with
        // Transform always first.
        return found.GetComponents<Component>().Prepend<object>(found);
    }

    static void Apply(string name, string member, string value)
    {
        foreach (object target in Targets(name))
        {
            Type type = target.GetType();
            // A method is matched by name and by count: one parameter when a value is given, none
            // otherwise. On a target, a method wins over a field, and a field over a property.
            MethodInfo method = type.GetMethods(Members).FirstOrDefault(m => m.Name == member && m.GetParameters().Length == (value == null ? 0 : 1));
            FieldInfo field = type.GetField(member, Members);
            PropertyInfo property = type.GetProperty(member, Members);
            if (method != null)
                method.Invoke(target, value == null ? null : new[] { Parse(value, method.GetParameters()[0].ParameterType) });
            else if (field != null)
                field.SetValue(target, Parse(value, field.FieldType));
            else if (property != null)
                property.SetValue(target, Parse(value, property.PropertyType));
            else
                continue;
            // Only the first target that has the member is changed. For "Player OpenRoad", the
            // GameObject and its Transform have no such member, so the PlayerController receives
            // the call.
            return;
        }
        // Reached only when none of the targets has the member.
        throw new ArgumentException($"{name} has no member {member}");
    }

    /// <summary>
    /// A component type takes the component of the object named by the value, as a collision would.
    /// </summary>
    static object Parse(string value, Type type)
    {
        if (typeof(Component).IsAssignableFrom(type))
            return Targets(value).FirstOrDefault(type.IsInstanceOfType) ?? throw new ArgumentException($"{value} has no {type.Name}");
        // Text is converted with the invariant culture, so "1.5" becomes 1.5 whatever the
        // machine's locale.
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    static object Read(string name, string path)
    {
        // A dotted path such as "transform.position.x" is read one member at a time.
        string[] parts = path.Split('.');
        object value = null;
        // Any stops at the first target that has the first member, and value keeps what that
        // target returned.
        if (!Targets(name).Any(t => TryGet(t, parts[0], out value)))
            throw new ArgumentException($"{name} has no member {parts[0]}");
        // Each further part is read from the value before it. A Vector3 arrives boxed, so its x
        // field is still found.
        foreach (string part in parts.Skip(1))
            if (!TryGet(value, part, out value))
                throw new ArgumentException($"{path} has no member {part}");
        return value;
    }

    static bool TryGet(object target, string member, out object value)
    {
        // When a field and a property share the name, the field is read.
        FieldInfo field = target.GetType().GetField(member, Members);
        PropertyInfo property = target.GetType().GetProperty(member, Members);
        value = field != null ? field.GetValue(target) : property?.GetValue(target);
        return field != null || property != null;
    }
}
