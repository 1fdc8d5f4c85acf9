/*
 * Builds in code every scene and asset that the game's scripts load by name, and registers them
 * with Engine. Register must run first: it fills two shared picker assets with ten colors and ten
 * keys and builds the PlayerSelect prefab, and the scene builders read these from static fields.
 * Each scene is registered as a builder that Engine.LoadScene runs on every load, so each load
 * makes fresh objects, and a MenuScene load rebuilds the persistent ones too. Builders create
 * objects with Make, assign public fields directly and private ones through Set, and hook buttons
 * with persistent listeners that name a method on a component.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builds, in code, what each scene, prefab and resource holds for the scripts to run; Unity's
/// scene files can't be had here. Art is a blank placeholder.
/// Private [SerializeField] fields are set by reflection, as Unity's loader sets them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Both tables hold ten entries, as many as the Player objects and score cards that GameScene
    /// builds.
    /// </summary>
    static readonly Color[] Colors =
    {
        new Color(1, 0.2f, 0.2f), new Color(0.2f, 0.5f, 1), new Color(0.2f, 1, 0.3f), new Color(1, 0.9f, 0.2f), new Color(0.8f, 0.3f, 1),
        new Color(1, 0.6f, 0.1f), new Color(0.2f, 1, 1), new Color(1, 0.4f, 0.8f), new Color(1, 1, 1), new Color(0.6f, 0.4f, 0.2f),
    };
    static readonly KeyCode[] Keys = { KeyCode.A, KeyCode.L, KeyCode.Q, KeyCode.P, KeyCode.Z, KeyCode.M, KeyCode.C, KeyCode.N, KeyCode.T, KeyCode.Y };

    /// <summary>
    /// Only Register assigns these. Engine.Reset clears the registered scenes and resources but not
    /// these fields, and Register replaces them on the next boot.
    /// </summary>
    static ColorScriptableObject ColorPicker;
    static KeyCodeScriptableObject KeyCodePicker;
    static GameObject PlayerSelectPrefab;

    public static void Register()
    {
        ColorPicker = ScriptableObject.CreateInstance<ColorScriptableObject>();
        ColorPicker.AllPossibleColors.AddRange(Colors);
        KeyCodePicker = ScriptableObject.CreateInstance<KeyCodeScriptableObject>();
        KeyCodePicker.DefaultKeyCodes.AddRange(Keys);

        // BuildAsset keeps the prefab out of every scene and its messages. The same object is both
        // the registered resource and the template that PlayerSelectScene copies.
        PlayerSelectPrefab = Engine.BuildAsset(BuildPlayerSelect);
        Engine.RegisterResource("Prefabs/PlayerSelect", PlayerSelectPrefab);
        Engine.RegisterResource("Prefabs/PlayerDetector", Engine.BuildAsset(BuildPlayerDetector));
        // A controller carrying only a name, with no clips.
        Engine.RegisterResource("Animations/LaserBeam", new RuntimeAnimatorController { name = "LaserBeam" });

        Engine.RegisterScene("MenuScene", BuildMenuScene);
        Engine.RegisterScene("PlayerSelectScene", BuildPlayerSelectScene);
        Engine.RegisterScene("GameScene", BuildGameScene);
    }

    static GameObject Make(string name, Transform parent = null, bool ui = false)
    {
        // UI objects get a RectTransform from the start, and the RectTransform casts in
        // BuildPlayerSelectScene depend on it.
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
        {
            // With worldPositionStays false, the fresh child keeps its zero local position and so
            // starts at its parent's origin.
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    static void Set(object target, string field, object value)
    {
        // GetField without FlattenHierarchy finds a private field only when the target's own type
        // declares it, not a base class.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static T Text<T>(string name, Transform parent, string text) where T : Component
    {
        T t = Make(name, parent, true).AddComponent<T>();
        // Reflection reaches the public field named "text", which the Component constraint can't
        // name. A property of that name would not be found.
        typeof(T).GetField("text").SetValue(t, text);
        return t;
    }

    static Button MakeButton(string name, Transform parent, UnityEngine.Object target, string method, params object[] args)
    {
        Button button = Make(name, parent, true).AddComponent<Button>();
        if (target != null)
        {
            // With no target, as for Logo, the button gets no persistent listener, and the caller
            // adds a runtime one.
            button.onClick.AddPersistentListener(target, method, args);
        }
        return button;
    }

    static Button MenuButton<TSounds>(string name, Transform parent, UnityEngine.Object target, string method, params object[] args) where TSounds : Component
    {
        Button button = MakeButton(name, parent, target, method, args);
        button.gameObject.AddComponent<TSounds>();
        return button;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // The clips are mono at 44100 samples per second, and the count is truncated, so 0.5 s
        // gives 22050 samples.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static ParticleSystem Particle(string name, bool playOnAwake, bool active = true)
    {
        ParticleSystem system = Make(name).AddComponent<ParticleSystem>();
        // system.main returns a struct, so it is copied into a local before its settings change.
        // C# rejects setting a member directly on the property's value.
        ParticleSystem.MainModule main = system.main;
        main.playOnAwake = playOnAwake;
        system.gameObject.SetActive(active);
        return system;
    }

    // A burst of 1 s that turns its object off when it ends.
    static GameObject Burst(ParticleSystem system)
    {
        ParticleSystem.MainModule main = system.main;
        main.duration = 1;
        main.loop = false;
        main.stopAction = ParticleSystemStopAction.Disable;
        return system.gameObject;
    }

    static BoxCollider2D Box(GameObject go, float width, float height, int layer, bool trigger = false)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        // The layer is set on the whole object, not only on the collider.
        go.layer = layer;
        return box;
    }

    static void MakeCamera(Transform parent, params Type[] extra)
    {
        GameObject camera = Make("Main Camera", parent);
        // The MainCamera tag lets Camera.main find this camera. Its z of -10 puts it in front of
        // 2D content at z = 0.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        foreach (Type type in extra)
        {
            camera.AddComponent(type);
        }
    }

    // The persistent objects; a later MenuScene builds them again and their own Awake destroys the copies.
    static void BuildPersistent()
    {
        GlobalDataSingleton data = Make("GlobalData").AddComponent<GlobalDataSingleton>();
        // Each rebuilt GlobalData points at the same two picker assets that Register made.
        data.CurrentColorPicker = ColorPicker;
        data.CurrentKeyCodePicker = KeyCodePicker;

        GameObject loader = Make("SceneLoader", null, true);
        loader.AddComponent<SceneLoader>();
        GameObject transition = Make("Transition", loader.transform, true);
        AnimationClip close = new AnimationClip { name = "Close", length = 0.5f };
        // The transition's only clip, Close, lasts 0.5 s.
        transition.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { close } };
        Make("Top", transition.transform, true);
        Make("Bottom", transition.transform, true);
        Text<TextMeshProUGUI>("Progress", transition.transform, "");

        GameObject settings = Make("Settings", null, true);
        SettingsController controller = settings.AddComponent<SettingsController>();
        // Every settings button gets SettingsButtonSounds and a persistent listener on this one
        // controller. Score and the Back button under BackToSettings both call OpenPointsCanvas.
        controller.SettingsButton = MenuButton<SettingsButtonSounds>("SettingsButton", settings.transform, controller, "ToggleSettings").gameObject;
        controller.SettingsPanel = Make("SettingsPanel", settings.transform, true);
        MenuButton<SettingsButtonSounds>("Resume", controller.SettingsPanel.transform, controller, "ToggleSettings");
        controller.ScoreButton = MenuButton<SettingsButtonSounds>("Score", controller.SettingsPanel.transform, controller, "OpenPointsCanvas").gameObject;
        controller.MenuButton = MenuButton<SettingsButtonSounds>("Menu", controller.SettingsPanel.transform, controller, "MainMenu");
        MenuButton<SettingsButtonSounds>("Quit", controller.SettingsPanel.transform, controller, "QuitGame");
        // Panels are deactivated after their children are built. During a scene build Engine
        // ignores active changes, and the wake pass skips inactive children, so these get no Awake
        // until they are shown.
        controller.SettingsPanel.SetActive(false);
        controller.BackToSettings = Make("BackToSettings", settings.transform, true);
        MenuButton<SettingsButtonSounds>("Back", controller.BackToSettings.transform, controller, "OpenPointsCanvas");
        Text<TextMeshProUGUI>("Mashes", Make("Stats", controller.BackToSettings.transform, true).transform, "Button Mashes: 0");
        controller.BackToSettings.SetActive(false);

        GameObject audio = Make("Audio", settings.transform);
        AudioController sounds = audio.AddComponent<AudioController>();
        sounds.SFXGroup = new AudioMixerGroup { name = "SFX" };
        sounds.LoopSounds = new AudioClip[10];
        for (int i = 0; i < 10; i++)
        {
            sounds.LoopSounds[i] = Clip("LaserLoop" + i, 1);
        }
        List<AudioSource> sources = new List<AudioSource>();
        // There is one child AudioSource per Sounds value, in ascending value order.
        // MusicMenuIntro is tested first and gets 2 s. Any other value up to MusicMainRepeat gets
        // 8 s, and later values get 0.5 s.
        foreach (Sounds sound in Enum.GetValues(typeof(Sounds)))
        {
            AudioSource source = Make(sound.ToString(), audio.transform).AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = Clip(sound.ToString(), sound == Sounds.MusicMenuIntro ? 2 : sound <= Sounds.MusicMainRepeat ? 8 : 0.5f);
            sources.Add(source);
        }
        // AllSounds is private, hence Set. The array follows the same order as the children.
        Set(sounds, "AllSounds", sources.ToArray());
    }

    static void BuildMenuScene()
    {
        // The persistent objects are built on every MenuScene load, not only the first.
        BuildPersistent();
        MakeCamera(null);

        GameObject menu = Make("Menu", null, true);
        GUI gui = menu.AddComponent<GUI>();
        menu.AddComponent<CanvasResizer>().IsCanvas = true;
        // The Background's CanvasResizer keeps its default flags, unlike the Menu's, which has
        // IsCanvas set.
        Make("Background", menu.transform, true).AddComponent<Image>().gameObject.AddComponent<CanvasResizer>();

        gui.StartUI = Make("StartUI", menu.transform, true).AddComponent<Canvas>();
        Transform start = gui.StartUI.transform;
        MenuButton<ButtonSounds>("Start", start, gui, "StartGame");
        MenuButton<ButtonSounds>("Credits", start, gui, "OpenCredits");
        MenuButton<ButtonSounds>("Tutorial", start, gui, "OpenTutorial");
        // Logo's runtime listener reads AudioController.Instance when clicked, not when the scene
        // is built.
        MenuButton<ButtonSounds>("Logo", start, null, null).onClick.AddListener(() => AudioController.Instance.PlayFunnySound());
        Text<TextMeshProUGUI>("Hint", start, "Hold your key to fly and shoot, let go to turn").gameObject.AddComponent<AutoDisable>();

        gui.CreditsCanvas = Make("CreditsCanvas", menu.transform, true).AddComponent<Canvas>();
        // Credits and Tutorial are hidden by disabling the Canvas component, not the object. So
        // Host.Click refuses their buttons as not shown, while show still lists them.
        gui.CreditsCanvas.enabled = false;
        Transform credits = gui.CreditsCanvas.transform;
        MenuButton<ButtonSounds>("Back", credits, gui, "CloseCredits");
        // ClickLink gets a bool argument, true for Studio and false for Artist. Music passes its
        // address string to OpenLink instead.
        MenuButton<ButtonSounds>("Studio", credits, gui, "ClickLink", true);
        MenuButton<ButtonSounds>("Artist", credits, gui, "ClickLink", false);
        MenuButton<ButtonSounds>("Music", credits, gui, "OpenLink", "https://example.com/music");

        gui.TutorialCanvas = Make("TutorialCanvas", menu.transform, true).AddComponent<Canvas>();
        gui.TutorialCanvas.enabled = false;
        MenuButton<ButtonSounds>("Back", gui.TutorialCanvas.transform, gui, "CloseTutorial");

        // SettingsCanvas is left enabled and empty.
        gui.SettingsCanvas = Make("SettingsCanvas", menu.transform, true).AddComponent<Canvas>();
    }

    static GameObject BuildPlayerSelect()
    {
        GameObject root = Make("PlayerSelect", null, true);
        root.tag = "PlayerUI";

        GameObject color = Make("Color", root.transform, true);
        ColorChecker checker = color.AddComponent<ColorChecker>();
        // The Color object's own Button calls OnColorChanged on the ColorChecker beside it.
        color.AddComponent<Button>().onClick.AddPersistentListener(checker, "OnColorChanged");
        checker.CharacterImage = Make("Character", color.transform, true).AddComponent<Image>();
        checker.CharacterImage.gameObject.AddComponent<CanvasResizer>().IsSpawned = true;

        GameObject key = Make("Key", root.transform, true);
        CheckForButtonPress press = key.AddComponent<CheckForButtonPress>();
        // set_enabled is the setter of the enabled property, so clicking Key runs press.enabled =
        // true.
        key.AddComponent<Button>().onClick.AddPersistentListener(press, "set_enabled", true);
        Text<TextMeshProUGUI>("Label", key.transform, "");

        TMP_InputField field = Make("Name", root.transform, true).AddComponent<TMP_InputField>();
        field.gameObject.AddComponent<PlayerName>().T = field;
        return root;
    }

    static GameObject BuildPlayerDetector()
    {
        GameObject root = Make("PlayerDetector");
        root.AddComponent<AudioFadeOut>();
        // Layer 2 is Unity's built-in Ignore Raycast layer. The root and the detector's trigger
        // box both use it, and the box starts disabled.
        root.layer = 2;
        GameObject detector = Make("Detector", root.transform);
        Box(detector, 1, 1, 2, true).enabled = false;
        detector.AddComponent<AdditionalPlayerChecker>();
        return root;
    }

    static void BuildPlayerSelectScene()
    {
        MakeCamera(null);
        GameObject canvas = Make("Canvas", null, true);
        canvas.AddComponent<CanvasResizer>().IsCanvas = true;
        LoadLevel load = canvas.AddComponent<LoadLevel>();

        RectTransform stretch = (RectTransform)Make("Stretch", canvas.transform, true).transform;
        GameObject players = Make("Players", stretch, true);
        AddPlayer add = players.AddComponent<AddPlayer>();
        add.StretchCanvas = stretch;
        for (int i = 1; i <= 2; i++)
        {
            // The copy's "PlayerSelect(Clone)" name is replaced by "PlayerSelect (1)" or "(2)".
            // The slots sit 125 units either side of the centre and join AllPlayerButtons in that
            // order.
            GameObject slot = UnityEngine.Object.Instantiate(PlayerSelectPrefab, players.transform);
            slot.name = $"PlayerSelect ({i})";
            RectTransform rect = (RectTransform)slot.transform;
            rect.anchoredPosition = new Vector2(i == 1 ? -125 : 125, 0);
            add.AllPlayerButtons.Add(rect);
        }
        // Add and Remove call the same AddOrRemovePlayer, told apart by the bool.
        MakeButton("Add", canvas.transform, add, "AddOrRemovePlayer", true);
        MakeButton("Remove", canvas.transform, add, "AddOrRemovePlayer", false);
        load.GameSceneButton = MakeButton("Play", canvas.transform, load, "LoadGameScene");
    }

    static void BuildGameScene()
    {
        GameObject rig = Make("Camera Rig");
        rig.transform.position = new Vector3(0, 0, -10);
        // The rig sits at z = -10, and MakeCamera then sets the camera's world position to that
        // same point, so the camera's local offset is zero.
        MakeCamera(rig.transform, typeof(CameraShake));

        GameObject board = Make("Board");
        PlayerLoader loader = board.AddComponent<PlayerLoader>();
        board.AddComponent<SceneReseter>();

        GameObject walls = Make("Walls");
        walls.AddComponent<WallDistortion>();
        // The walls are solid, on layer 0. Top and bottom are 19.78 wide at y = ±5.5, and the
        // sides are 12 high at x = ±9.39. That leaves an open area from -8.89 to 8.89 in x and
        // from -5 to 5 in y.
        foreach ((string name, float x, float y, float width, float height) in new[] { ("Top", 0f, 5.5f, 19.78f, 1f), ("Bottom", 0f, -5.5f, 19.78f, 1f), ("Left", -9.39f, 0f, 1f, 12f), ("Right", 9.39f, 0f, 1f, 12f) })
        {
            GameObject wall = Make(name, walls.transform);
            wall.tag = "Wall";
            wall.transform.position = new Vector3(x, y, 0);
            Box(wall, width, height, 0);
        }

        List<GameObject> mirrors = new List<GameObject>();
        // Eight mirrors, turned 45° and inactive at the start, go to the loader's private
        // AllMirrors.
        for (int i = 1; i <= 8; i++)
        {
            GameObject mirror = Make($"Mirror ({i})");
            mirror.transform.eulerAngles = new Vector3(0, 0, 45);
            Box(mirror, 1, 1, 0);
            mirror.SetActive(false);
            mirrors.Add(mirror);
        }
        Set(loader, "AllMirrors", mirrors);

        Make("LaserContainer").tag = "LaserContainer";

        loader.AllPlayers = new List<GameObject>();
        List<PlayerInput> inputs = new List<PlayerInput>();
        // One Material is shared by every laser of every player.
        Material laserMaterial = new Material { name = "Laser" };
        for (int i = 1; i <= 10; i++)
        {
            GameObject player = Make($"Player ({i})");
            player.tag = "Player";
            player.AddComponent<Rigidbody2D>().drag = 2;
            // Players sit on layer 8 with drag 2. AllPlayers and AllPlayerInputs are filled in
            // step, so index i of each belongs to the same player.
            Box(player, 1, 1, 8);
            inputs.Add(player.AddComponent<PlayerInput>());
            loader.AllPlayers.Add(player);

            GameObject visual = Make("Visual", player.transform);
            PlayerImageController image = visual.AddComponent<PlayerImageController>();
            image.Player = new Sprite { name = "Player" };
            image.PlayerShield = new Sprite { name = "PlayerShield" };
            image.PlayerGun = new Sprite { name = "PlayerGun" };
            image.PlayerShieldGun = new Sprite { name = "PlayerShieldGun" };
            image.MaterialPlayer = new Material { name = "Player" };
            image.MaterialPlayerShield = new Material { name = "PlayerShield" };
            image.MaterialPlayerGun = new Material { name = "PlayerGun" };
            image.MaterialPlayerShieldGun = new Material { name = "PlayerShieldGun" };
            Make("Sprite", visual.transform).AddComponent<SpriteRenderer>();
            Make("Aura", visual.transform).AddComponent<ParticleSystem>();
            Make("Light", visual.transform).AddComponent<Light>();
            Make("Arrow", visual.transform);

            // Each player has two lasers: one 0.5 to the left at 0°, and one 0.5 to the right
            // turned 180°. Only the left one, where x < 0, starts active.
            foreach ((string name, float x, float angle) in new[] { ("Laser", -0.5f, 0f), ("SecondLaser", 0.5f, 180f) })
            {
                GameObject laser = Make(name, player.transform);
                laser.transform.localPosition = new Vector3(x, 0, 0);
                laser.transform.eulerAngles = new Vector3(0, 0, angle);
                ShootLaser shoot = laser.AddComponent<ShootLaser>();
                shoot.Width = 0.2f;
                shoot.material = laserMaterial;
                laser.SetActive(x < 0);
            }
        }
        Set(loader, "AllPlayerInputs", inputs);

        GameObject particles = Make("Particles");
        ParticleController particleController = particles.AddComponent<ParticleController>();
        particles.AddComponent<ParticleColorer>();
        // Each particle prefab is built apart from any scene. DeathParticle plays on awake but
        // starts inactive, and the speedline plays on awake; both are 1 s bursts. The pickup
        // particle doesn't play on awake, and LaserParticles is a single call returning three.
        particleController.DeathParticle = Engine.BuildAsset(() => Burst(Particle("DeathParticle", true, false)));
        particleController.Shrapnel = Engine.BuildAsset(BuildShrapnel);
        particleController.PowerupPickupParticle = Engine.BuildAsset(() => Particle("PowerupPickupParticle", false).gameObject);
        particleController.SpeedlineParticle = Engine.BuildAsset(() => Burst(Particle("SpeedlineParticle", true)));
        particleController.LaserParticles = Engine.BuildAsset(() => new[] { Particle("LaserStart", true).gameObject, Particle("LaserMiddle", true).gameObject, Particle("LaserEnd", true).gameObject });

        PowerupSpawner spawner = Make("Powerups").AddComponent<PowerupSpawner>();
        spawner.PowerupsToChooseFrom = Engine.BuildAsset(() => new[] { Pickup<ShieldPowerup>("Shield"), Pickup<DoubleShooterPowerup>("DoubleShooter") });

        GameObject readyBrawl = Make("ReadyBrawl", null, true);
        ReadyBrawlController ready = readyBrawl.AddComponent<ReadyBrawlController>();
        // The two animators are private fields, hence Set.
        Set(ready, "ReadyAnimator", Make("Ready", readyBrawl.transform, true).AddComponent<Animator>());
        Set(ready, "BrawlAnimator", Make("Brawl", readyBrawl.transform, true).AddComponent<Animator>());

        GameObject scoreCards = Make("ScoreCards", null, true);
        ScoreCardController cards = scoreCards.AddComponent<ScoreCardController>();
        // Ten cards, matching the ten players, start inactive with their kill and win text at
        // zero.
        cards.ScoreCards = new ScoreCard[10];
        for (int i = 0; i < 10; i++)
        {
            ScoreCard card = Make($"ScoreCard ({i + 1})", scoreCards.transform, true).AddComponent<ScoreCard>();
            card.Image = card.gameObject.AddComponent<Image>();
            card.NameField = Text<TextMeshProUGUI>("Name", card.transform, "");
            card.KillField = Text<TextMeshProUGUI>("Kills", card.transform, "Kills: 0");
            card.WinField = Text<TextMeshProUGUI>("Wins", card.transform, "Wins: 0");
            card.gameObject.SetActive(false);
            cards.ScoreCards[i] = card;
        }
    }

    static GameObject BuildShrapnel()
    {
        GameObject shrapnel = Make("Shrapnel");
        GameObject pieces = Make("Pieces", shrapnel.transform);
        // The Pieces animator gets no controller. Each of the four pieces gets its own Material.
        pieces.AddComponent<Animator>();
        for (int i = 1; i <= 4; i++)
        {
            Make($"Piece ({i})", pieces.transform).AddComponent<SpriteRenderer>().material = new Material { name = "Shrapnel" };
        }
        return shrapnel;
    }

    static GameObject Pickup<T>(string name) where T : Component
    {
        GameObject pickup = Make(name);
        // Each pickup is a 1 by 1 trigger on layer 2 carrying its powerup component.
        Box(pickup, 1, 1, 2, true);
        pickup.AddComponent<T>();
        return pickup;
    }
}
