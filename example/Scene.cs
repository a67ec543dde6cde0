// The host's part: builds in code what the Unity scene and its prefabs would hold, and plays it on the stand-in's frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using SmartLocalization.Editor;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the objects Build wires together, so the command methods can drive the game and State can
/// report on it.
/// </summary>
public class Scene
{
    public GameManager game;
    public UIManager ui;
    public Cube cube;
    public CubeControl control;
    public CameraController cameraController;
    public MazeGenerator generator;
    /// <summary>
    /// Set by the director's StartMenuAppearEvent handler that Build registers. Intro waits on it.
    /// </summary>
    public bool menuShown;

    /// <summary>
    /// These are names of public UIManager methods that Press invokes by reflection. Program only
    /// forwards names found in this array.
    /// </summary>
    public static readonly string[] Buttons = { "OnStartButtonClick", "OnNextLevelButtonClick", "OnRestartButtonClick",
        "OnAdsButtonClick", "OnShareButtonClick", "OnRateButtonClick", "GetLanternButtonClick", "OnClickEndGameButton" };

    /// <summary>
    /// SetParent with false keeps the new object's local transform values, so a child sits at its
    /// parent's origin.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    // Sets every empty public field that names a component type to that component of the object, as a scene's inspector would.
    static T Wire<T>(GameObject go) where T : Component
    {
        T script = go.GetComponent<T>();
        // Only public fields whose type derives from Component are considered. A field that
        // already holds a value is left alone. If the object lacks that component type, the field
        // stays null.
        foreach (FieldInfo field in typeof(T).GetFields())
            if (typeof(Component).IsAssignableFrom(field.FieldType) && field.GetValue(script) == null)
            {
                Component c = go.GetComponent(field.FieldType);
                if (c != null)
                    field.SetValue(script, c);
            }
        return script;
    }

    /// <summary>
    /// Vertex i takes x from bit 0, y from bit 1 times height, and z from bit 2. This puts x and z
    /// in the range -0.5 to 0.5 and y in the range 0 to height. For example, i = 5 (binary 101)
    /// gives (0.5, 0, 0.5). With height 0, only the two triangles of the bottom face over vertices
    /// 0, 1, 4 and 5 are kept, which gives a flat tile. Any other height gets all twelve triangles
    /// of the six faces.
    /// </summary>
    static Mesh Box(float height)
    {
        var mesh = new Mesh();
        var v = new List<Vector3>();
        for (int i = 0; i < 8; i++)
            v.Add(new Vector3((i & 1) - 0.5f, (i >> 1 & 1) * height, (i >> 2) - 0.5f));
        mesh.vertices = v.ToArray();
        mesh.triangles = height == 0 ? new[] { 0, 4, 5, 0, 5, 1 } : new[] { 0, 4, 5, 0, 5, 1, 2, 3, 7, 2, 7, 6, 0, 1, 3, 0, 3, 2,
            4, 6, 7, 4, 7, 5, 0, 2, 6, 0, 6, 4, 1, 5, 7, 1, 7, 3 };
        return mesh;
    }

    static T Item<T>(string name, Transform parent, Material material, params Type[] more) where T : Component
    {
        // Every item object carries a mesh renderer, light, animator and sprite renderer, so Wire
        // can fill any matching fields of the item script. Any extra types are added after these.
        var types = new List<Type> { typeof(MeshRenderer), typeof(Light), typeof(Animator), typeof(SpriteRenderer), typeof(T) };
        types.AddRange(more);
        var go = Make(name, parent, types.ToArray());
        go.GetComponent<MeshRenderer>().sharedMaterial = material;
        return Wire<T>(go);
    }

    /// <summary>
    /// Both door prefabs get identical open and close clips, each lasting 0.5. Each clip is
    /// registered with a method name for AddClip.
    /// </summary>
    static T DoorPrefab<T>(string name, Transform parent, Material material) where T : Door
    {
        T door = Item<T>(name, parent, material, typeof(MeshFilter));
        door.GetComponent<Animator>().AddClip("openDoor", 0.5f, "WhenDoorOpened");
        door.GetComponent<Animator>().AddClip("closeDoor", 0.5f, "WhenDoorClosed");
        return door;
    }

    /// <summary>
    /// The label object is named after its localisation key, and LocalizedText is given the same
    /// key.
    /// </summary>
    static void Label(string key, Transform parent)
    {
        Make(key, parent, typeof(RectTransform), typeof(Text), typeof(LocalizedText), typeof(RecolorableText))
            .GetComponent<LocalizedText>().localizedKey = key;
    }

    /// <summary>
    /// Labels are created in the order of the keys. A child's index therefore equals its key's
    /// position, and Build relies on this in its GetChild calls.
    /// </summary>
    static GameObject Dialog(string name, Transform parent, params string[] keys)
    {
        var go = Make(name, parent, typeof(RectTransform));
        foreach (string key in keys)
            Label(key, go.transform);
        return go;
    }

    public static Scene Build(bool animated)
    {
        // Engine.Reset runs before any object is created here.
        Engine.Reset();
        var s = new Scene();
        // Maze, cell and wall renderers share one material. Doors and items share the other.
        var mazeMaterial = new Material("Maze");
        var itemMaterial = new Material("Item");

        // Prefabs are kept under an inactive holder, so only their clones come alive.
        Transform prefabs = Make("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        // The generator clones this object through its mazePrefab field.
        var maze = Make("Maze", prefabs, typeof(MeshFilter), typeof(MeshRenderer), typeof(MazeMeshOptimizer), typeof(Maze)).GetComponent<Maze>();
        maze.GetComponent<MeshRenderer>().sharedMaterial = mazeMaterial;
        // Cell and wall prefabs carry the same components and differ only in mesh: Box(0) is a
        // flat tile and Box(1) is a box one unit tall. Maze.CreateCell picks the wall prefab only
        // for Wall cells.
        maze.cellPrefab = Make("Cell", prefabs, typeof(MeshFilter), typeof(MeshRenderer), typeof(MazeCell)).GetComponent<MazeCell>();
        maze.wallPrefab = Make("Wall", prefabs, typeof(MeshFilter), typeof(MeshRenderer), typeof(MazeCell)).GetComponent<MazeCell>();
        maze.cellPrefab.GetComponent<MeshFilter>().sharedMesh = Box(0);
        maze.wallPrefab.GetComponent<MeshFilter>().sharedMesh = Box(1);
        maze.cellPrefab.GetComponent<MeshRenderer>().sharedMaterial = mazeMaterial;
        maze.wallPrefab.GetComponent<MeshRenderer>().sharedMaterial = mazeMaterial;
        maze.doorPrefab = DoorPrefab<Door>("Door", prefabs, itemMaterial);
        // Maze.CreateCell uses this prefab for both DoorWithExit and GreatDoorWithExit cells.
        maze.doorWithExitPrefab = DoorPrefab<DoorWithExit>("DoorWithExit", prefabs, itemMaterial);
        maze.batteryPrefab = Item<Battery>("Battery", prefabs, itemMaterial);
        maze.boosterPrefab = Item<Booster>("Booster", prefabs, itemMaterial);
        maze.illuminatorPrefab = Item<Illuminator>("Illuminator", prefabs, itemMaterial);
        maze.crumbsIncreaserPrefab = Item<CrumbsIncreaser>("CrumbsIncreaser", prefabs, itemMaterial);
        // The exit prefab carries only its Exit script, with no renderer or mesh.
        maze.exitPrefab = Make("Exit", prefabs, typeof(Exit)).GetComponent<Exit>();

        // The player's cube with its lights, chandelier, crumbs, lamp indicator and energy text.
        var cubeGo = Make("Cube", null, typeof(MeshRenderer), typeof(Animator), typeof(Cube),
            animated ? typeof(CubeControlWithAnimation) : typeof(CubeControlSmooth));
        cubeGo.GetComponent<MeshRenderer>().sharedMaterial = new Material("Cube");
        var cubeAnimator = cubeGo.GetComponent<Animator>();
        cubeAnimator.AddClip("discharged", 1f, "DischargeAnimFinish");
        cubeAnimator.AddClip("resurrect", 1f);
        // Each move clip lasts 0.25 and carries a one-cell offset matching MazeDirections: forward
        // is +z (North), right is +x, back is -z and left is -x.
        cubeAnimator.AddClip("forward", 0.25f, new Vector3(0, 0, 1), "AnimFinished");
        cubeAnimator.AddClip("right", 0.25f, new Vector3(1, 0, 0), "AnimFinished");
        cubeAnimator.AddClip("back", 0.25f, new Vector3(0, 0, -1), "AnimFinished");
        cubeAnimator.AddClip("left", 0.25f, new Vector3(-1, 0, 0), "AnimFinished");
        s.cube = cubeGo.GetComponent<Cube>();
        s.control = cubeGo.GetComponent<CubeControl>();
        // Only the smooth control gets YMove. The linear curve from (0, 0) to (1, 0) stays at 0
        // throughout.
        var smooth = s.control as CubeControlSmooth;
        if (smooth != null)
            smooth.YMove = AnimationCurve.Linear(0, 0, 1, 0);
        s.cube.maxCharge = 60;
        s.cube.cubeLight = Make("CubeLight", cubeGo.transform, typeof(Light)).GetComponent<Light>();
        // The chandelier's light is also handed to the cube. Wire fills the Chandelier script's
        // component fields from this same object.
        var chandelier = Make("Chandelier", cubeGo.transform, typeof(Light), typeof(Animator), typeof(Chandelier));
        s.cube.chandelierLight = chandelier.GetComponent<Light>();
        Wire<Chandelier>(chandelier);
        chandelier.GetComponent<Animator>().AddClip("in", 1f, "OnInAnimationEnd");
        chandelier.GetComponent<Animator>().AddClip("out", 1f, "OnOutAnimationEnd");
        s.cube.crumbs = Make("Crumbs", cubeGo.transform, typeof(ParticleSystem), typeof(Crumbs)).GetComponent<ParticleSystem>();
        s.cube.lampIndicator = Make("Lamp", cubeGo.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        s.cube.textEnergy = Make("Energy", cubeGo.transform, typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();

        // The entrance door stands one cell south of the origin. It gets only a close clip, and it
        // is closed through SceneDirector.CloseDoor.
        var entranceDoor = Make("EntranceDoor", null, typeof(MeshRenderer), typeof(MeshFilter), typeof(Light), typeof(Animator), typeof(Door));
        entranceDoor.transform.position = new Vector3(0, 0, -1);
        entranceDoor.GetComponent<Animator>().AddClip("closeDoor", 0.5f, "WhenDoorClosed");
        var dummy = Make("DummyCube", null, typeof(Animator), typeof(DummyCube));
        // SceneDirector.Start moves this cube from (-2, 0, -4) to (-2, 0, -1), three cells along
        // +z.
        dummy.GetComponent<Animator>().AddClip("forward", 0.5f, new Vector3(0, 0, 1), "PlayNextFootstepSound", "AnimFinished");

        var cameraGo = Make("Camera", null, typeof(CameraController));
        s.cameraController = cameraGo.GetComponent<CameraController>();
        s.cameraController.target = cubeGo.transform;
        // The offset puts the camera 8 units above the cube and 4 units behind it along -z.
        s.cameraController.offset = new Vector3(0, 8, -4);

        var music = Make("Music", null, typeof(AudioSource), typeof(AudioSourceFader));
        Wire<AudioSourceFader>(music);

        // All managers share one object. This lets Wire<SoundManager> below fill the sound
        // manager's source field with the AudioSource on that object.
        var managers = Make("Managers", null, typeof(AudioSource), typeof(GameManager), typeof(MazeGenerator), typeof(ColorManager),
            typeof(SoundManager), typeof(SceneDirector), typeof(StoryTellerEventsManager), typeof(LocalizationManager),
            typeof(UnityAdsInitializer), typeof(UnityAdsManager), typeof(ChandelierTurnOn));
        s.game = managers.GetComponent<GameManager>();
        s.generator = managers.GetComponent<MazeGenerator>();
        // These lines set the cross-links by hand: game to cube and generator, generator back to
        // game, the colour manager, and the maze prefab.
        s.game.cube = s.cube;
        s.game.mazeGenerator = s.generator;
        s.generator.gameManager = s.game;
        s.generator.colorManager = managers.GetComponent<ColorManager>();
        s.generator.mazePrefab = maze;
        Wire<SoundManager>(managers);
        var director = managers.GetComponent<SceneDirector>();
        // The director starts the dummy's walk with animation type 0. When it finishes,
        // AnimationFinished raises StartMenuAppearEvent, whose handler here sets menuShown and
        // ends Intro's wait.
        director.dummyCube = dummy.GetComponent<DummyCube>();
        director.dummyFrom = new Vector3(-2, 0, -4);
        director.dummyTo = new Vector3(-2, 0, -1);
        // Wire returns the door's own Door component, which then serves as the director's entrance
        // door.
        director.entranceDoor = Wire<Door>(entranceDoor);
        director.cameraController = s.cameraController;
        director.StartMenuAppearEvent += () => s.menuShown = true;
        Wire<DummyCube>(dummy);
        if (animated)
            Wire<CubeControlWithAnimation>(cubeGo);

        // The UI with its dialogs, narrator, offers and swipe hint; every label is localised and recoloured.
        var uiGo = Make("UI", null, typeof(RectTransform), typeof(Animator), typeof(UIManager));
        s.ui = uiGo.GetComponent<UIManager>();
        Transform ui = uiGo.transform;
        s.ui.animator = uiGo.GetComponent<Animator>();
        s.ui.background = Make("Background", ui, typeof(RectTransform));
        s.ui.menu = Dialog("Menu", ui, "MenuTitle", "PlayButton", "RateButton");
        s.ui.narrator = Make("Narrator", ui, typeof(RectTransform), typeof(Text), typeof(RecolorableText));
        Dialog("WinDialog", ui, "WinTitle", "NextLevelButton");
        // Children of this dialog are, in order: 0 LooseTitle, 1 RechargeTitle, 2 RestartButton, 3
        // AdsButton, 4 ShareButton. The GetChild indexes below depend on that order.
        var loose = Dialog("LooseDialog", ui, "LooseTitle", "RechargeTitle", "RestartButton", "AdsButton", "ShareButton");
        s.ui.LooseDialog = loose.GetComponent<RectTransform>();
        s.ui.RechargeTitle = loose.transform.GetChild(1).gameObject;
        s.ui.AdsButton = loose.transform.GetChild(3).GetComponent<RectTransform>();
        s.ui.ShareButton = loose.transform.GetChild(4).GetComponent<RectTransform>();
        Dialog("GameEndDialog", ui, "GameEndTitle", "GameEndButton");
        Dialog("GetLantern", ui, "GetLanternTitle", "GetLanternButton");
        var tutorial = Dialog("Tutorial", ui, "SwipeTutorial");
        // No clips are added to the tutorial's animator here.
        s.ui.tutorialAnimator = tutorial.AddComponent<Animator>();
        Animator uiAnimator = s.ui.animator;
        // UI clips last 1 or 0.5, except the narrator clip, which lasts 2.
        uiAnimator.AddClip("main_menu_in", 1f, "OnMainMenuTextAppear", "OnMainMenuInFinished");
        uiAnimator.AddClip("main_menu_out", 1f, "OnMainMenuOutFinished");
        uiAnimator.AddClip("game_loose_in", 1f, "OnShowGameOverBtns");
        uiAnimator.AddClip("game_loose_out", 0.5f, "OnGameLoseMenuFinished");
        uiAnimator.AddClip("game_win_in", 1f, "OnWinMenuAppear");
        uiAnimator.AddClip("game_win_out", 0.5f);
        uiAnimator.AddClip("game_end_in", 1f);
        uiAnimator.AddClip("game_end_out", 0.5f, "OnEndGameDialogOutFinish");
        uiAnimator.AddClip("narrator_say", 2f, "StartNarration");
        return s;
    }

    // Runs frames until every animation, the cube and the camera rest, 60 s of game time at most.
    public void Settle()
    {
        // still counts consecutive resting frames, and any frame with motion resets it to 0. The
        // loop ends after 10 resting frames in a row or once t reaches 60. Because t grows by
        // Time.deltaTime, the frame cap depends on that value: at 0.02 per frame, it is at most
        // 3000 frames.
        int still = 0;
        for (float t = 0; t < 60 && still < 10; t += Time.deltaTime)
        {
            Engine.Frame();
            // A camera flying to the exit or back to the start counts as motion, so Settle waits
            // out both flights.
            bool flying = cameraController.cameraState == CameraStateEnum.FlightToExit
                || cameraController.cameraState == CameraStateEnum.BackToStart;
            still = Engine.AnimatorsIdle && !control.isMoving && !flying ? still + 1 : 0;
        }
    }

    public void Intro()
    {
        // Frames run until the start menu is shown or 30 seconds of game time pass, whichever
        // comes first. Settle then runs in either case.
        for (float t = 0; t < 30 && !menuShown; t += Time.deltaTime)
            Engine.Frame();
        Settle();
    }

    static void Touch(Vector2 position, TouchPhase phase)
    {
        // Exactly one touch is set and then one frame runs, so each touch phase is seen by a
        // single frame.
        Input.SetTouches(new Touch { position = position, phase = phase });
        Engine.Frame();
    }

    // A diagonal drag as the game reads it: north up-right, east down-right, south down-left, west up-left;
    // held still for holdFrames frames before it is released.
    public void Swipe(char direction, int holdFrames = 0)
    {
        // The letters map to directions as follows: n gives (1, 1), e gives (1, -1), s gives (-1,
        // -1) and w gives (-1, 1).
        var d = new Vector2("ne".IndexOf(direction) >= 0 ? 1 : -1, "nw".IndexOf(direction) >= 0 ? 1 : -1);
        var start = new Vector2(Screen.width / 2, Screen.height / 2);
        Touch(start, TouchPhase.Began);
        // The four Moved frames sit 60, 120, 180 and 240 pixels out along both axes. The last one
        // matches the point used for the hold and the release. For example, north ends at start +
        // (240, 240).
        for (int i = 1; i <= 4; i++)
            Touch(start + d * (60 * i), TouchPhase.Moved);
        // With the default of 0 hold frames, the touch is released on the frame right after the
        // last move.
        for (int i = 0; i < holdFrames; i++)
            Touch(start + d * 240, TouchPhase.Stationary);
        Touch(start + d * 240, TouchPhase.Ended);
        Settle();
    }

    public void DoubleTap()
    {
        // The two taps are four frames in a row at the screen centre, with no idle frame between
        // them.
        var at = new Vector2(Screen.width / 2, Screen.height / 2);
        for (int i = 0; i < 2; i++)
        {
            Touch(at, TouchPhase.Began);
            Touch(at, TouchPhase.Ended);
        }
        Settle();
    }

    public void Press(string button)
    {
        // GetMethod finds a public method by name, and Invoke passes no arguments. Every name in
        // Buttons must therefore be a parameterless public method of UIManager.
        typeof(UIManager).GetMethod(button).Invoke(ui, null);
        Settle();
    }

    // The maze tool: a random maze is generated, saved as MazeData and that data loaded again.
    public MazeData Generate(int width, int height)
    {
        // Order matters. SaveAsMazeData fills generator.data from the freshly generated maze, and
        // LoadMaze rebuilds the maze from that data. The returned object is the saved data, and
        // one frame runs after loading.
        generator.size = new IntVector2(width, height);
        generator.GenerateNewMaze();
        generator.SaveAsMazeData();
        MazeData data = generator.data;
        generator.LoadMaze();
        Engine.Frame();
        return data;
    }

    public string State()
    {
        // The result is the single line Program prints after every command.
        return "cube: cell " + control.coordinates + ", energy " + cube.charge + ", colour " + cube.color
            + ", illuminators " + SaveManager.Instance.IlluminatorCount;
    }
}
