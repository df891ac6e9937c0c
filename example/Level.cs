// The level scene, built in code the way a scene file would load; art is blank placeholders named after its use.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Level
{
    /// <summary>
    /// Indexed by player number minus one: Player1 is red, Player2 blue, Player3 green, Player4
    /// yellow.
    /// </summary>
    static readonly Color[] playerColors = { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0) };

    // Each "field=value" sets a field of the level's Base, as the inspector would.
    public static void Load(params string[] baseFields) => Engine.Load(() => Build(baseFields));

    /// <summary>
    /// Builds each part before the component that takes it as a field, the Game after all its
    /// parts, and the UI listeners last, once all their targets exist.
    /// </summary>
    static void Build(string[] baseFields)
    {
        // Set before Player and Crumball look up the Players and Crumball layers by name.
        LayerMask.layerNames = new[] { "Default", "Players", "Crumball" };

        var floor = Create("Floor");
        // Center -0.5 and height 1 put the floor's top at y 0, spanning x and z from -12 to 12.
        Add<BoxCollider>(floor, "center", new Vector3(0, -0.5f, 0), "size", new Vector3(24, 1, 24));
        Mesh(floor, "Floor");
        // A trigger 200 wide at y -6, spanning y -7 to -5, lies below the 24-wide floor and far
        // past its edges.
        var killzone = Create("Killzone", null, new Vector3(0, -6, 0));
        Add<BoxCollider>(killzone, "isTrigger", true, "size", new Vector3(200, 2, 200));
        Add<Killzone>(killzone);

        var baseObject = Create("Base", null, new Vector3(0, 0, 9));
        baseObject.tag = "Drop";
        // Center up and height 2 make the trigger span y 0 to 2 over a 3 by 3 area around z 9.
        Add<BoxCollider>(baseObject, "isTrigger", true, "center", Vector3.up, "size", new Vector3(3, 2, 3));
        Mesh(baseObject, "Base");
        var rules = Add<Base>(baseObject);
        // Runs after Add, so each given field=value overrides that field's initial value in Base.
        SetRules(rules, baseFields);
        // y 0.25 is half the collectibles' 0.5 box, so each one rests on the floor's top.
        foreach (var position in new[] { new Vector3(-8, 0.25f, -8), new Vector3(8, 0.25f, -8), new Vector3(0, 0.25f, -9) })
        {
            Collectible().transform.position = position;
        }

        var camera = Create("Camera", null, new Vector3(0, 14, -12));
        // Pitched 50 degrees down, the view's center meets the floor 14 / tan 50° ≈ 11.75 ahead,
        // at z ≈ -0.25, near the middle.
        camera.transform.rotation = Quaternion.Euler(50, 0, 0);
        Add<Camera>(camera);
        Add<CameraPositionInterpolator>(camera, "interpolationFactor", 2f);
        var zoom = Add<ZoomController>(camera);
        var rotater = Add<CameraRotater>(camera, "maxRotationSpeed", 0.2f, "rotationAcceleration", 0.2f);
        var blur = Add<BlurOptimized>(camera, "enabled", false);
        Add<ShakeController>(camera, "blur", blur, "maxBlur", 2f, "animateBlur", true);
        var listener = Add<AudioListener>(camera);
        Add<_CameraAutoRegister>(camera, "registerObjects", new[] { baseObject.transform });

        var ui = Create("UI").transform;
        var startScreen = Create("StartScreen", ui);
        Add<IngameStartScreen>(startScreen, "pointsText", Label("Points", startScreen, "First to {points} points wins!"), "displayTime", 3f);
        // Hidden once built; IngameStartScreen.Show activates it, and its coroutine hides it
        // again.
        startScreen.SetActive(false);
        var hud = Create("HUD", ui);
        // Score1 to Score4 in player order, as IngameHUD indexes them; each also parents that
        // player's leading particles below.
        var scoreTexts = Enumerable.Range(1, 4).Select(n => Label("Score" + n, hud, "Player " + n + ": {score}%")).ToArray();
        Add<IngameHUD>(hud, "scoreTexts", scoreTexts, "timeText", Label("Time", hud, "Time: {time}"));
        var pauseScreen = Create("PauseScreen", ui);
        var resume = Add<Button>(Create("Resume", pauseScreen.transform));
        var pauseMenuButton = Add<Button>(Create("Menu", pauseScreen.transform));
        Add<PauseScreen>(pauseScreen);
        pauseScreen.SetActive(false);
        var endScreen = Create("EndScreen", ui);
        // Rank1 to Rank4 in place order, first place first, matching EndScreen's ranking images.
        var ranking = Enumerable.Range(1, 4).Select(n => Add<Image>(Create("Rank" + n, endScreen.transform))).ToArray();
        var rematch = Add<Button>(Create("Rematch", endScreen.transform));
        var endMenuButton = Add<Button>(Create("Menu", endScreen.transform));
        // The end screen's audio source sits on the end screen itself, which stays inactive until
        // EndScreen.Show activates it before playing.
        Add<EndScreen>(endScreen, "winnerText", Label("Winner", endScreen, "Player {winner} wins!"), "rankingImages", ranking, "audioSource", Add<AudioSource>(endScreen));
        endScreen.SetActive(false);

        var spawnEffect = Effect("SpawnEffect", "Spawn1", "Spawn2");
        var disappearEffect = Effect("DisappearEffect", "Disappear");
        var gotHitEffect = Effect("GotHitEffect", "Hit");
        var lookAt = Create("LookAt").transform;
        var infos = Enumerable.Range(1, 4).Select(n =>
        {
            // Odd numbers go left and 1 and 2 go front: Player1 at (-4, -4), Player2 (4, -4),
            // Player3 (-4, 4), Player4 (4, 4) in x and z, at y 0.5.
            var spawn = Create("Spawn" + n, null, new Vector3(n % 2 == 1 ? -4 : 4, 0.5f, n <= 2 ? -4 : 4));
            return new Game.PlayerInformations
            {
                name = "Player" + n,
                spawnPosition = spawn.transform,
                spawnLookAt = lookAt,
                color = playerColors[n - 1],
                meshMaterial = new Material("Player" + n),
                crumballCarriedMeshMaterial = new Material("Player" + n + "Crumball"),
                walkSound = Clip("Walk"),
                jumpSound = Clip("Jump"),
                dashSound = Clip("Dash"),
                gotHitSound = Clip("GotHit"),
                endscreenSprite = new Sprite { name = "Player" + n + "Rank" },
                endscreenSound = Clip("Win" + n),
                leadingParticleSystems = new[] { Add<ParticleSystem>(Create("Leading" + n, scoreTexts[n - 1].gameObject), "enableEmission", false) },
                disappearEffectPrefab = disappearEffect,
                gotHitEffectPrefab = gotHitEffect
            };
        }).ToArray();
        // CrumballSpawn1 at the center, 2 at x -8, 3 at x 8; Select's index counts from 0, so
        // names start at 1.
        var crumballSpawns = new[] { new Vector3(0, 0.3f, 0), new Vector3(-8, 0.3f, 0), new Vector3(8, 0.3f, 0) }
            .Select((position, i) => Create("CrumballSpawn" + (i + 1), null, position).transform).ToArray();

        // Game comes after everything it references; all its fields are set in one go after it is
        // added.
        var game = Add<Game>(Create("Game"),
            "playerPrefab", Player(spawnEffect),
            "playerInformations", infos,
            "cameraZoomController", zoom,
            "cameraRotater", rotater,
            "startScreen", startScreen.GetComponent<IngameStartScreen>(),
            "pauseMenu", pauseScreen.GetComponent<PauseScreen>(),
            "pauseButtonNames", new[] { "Pause" },
            "ingameHUD", hud.GetComponent<IngameHUD>(),
            "endScreen", endScreen.GetComponent<EndScreen>(),
            "crumballPrefab", Crumball(spawnEffect, disappearEffect).GetComponent<DerCollectible>(),
            "crumballSpawnPositions", crumballSpawns);

        var menu = Create("MainMenu", ui);
        // Select is lazy: the four toggles are created only when ToArray runs in the MainMenu's
        // Add, and enumerating playerToggles again would create four more.
        var playerToggles = Enumerable.Range(1, 4).Select(n => new MainMenu.ToggleInformations { toggle = Add<Toggle>(Create("Player" + n, menu.transform)) });
        var play = Add<Button>(Create("Play", menu.transform));
        Add<BindParticlesToInteractibility>(Add<ParticleSystem>(Create("PlayParticles", play.transform)).gameObject, "button", play);
        var mainMenu = Add<MainMenu>(menu, "game", game, "playerToggles", playerToggles.ToArray(), "playButton", play);
        Add<ActivateCameraRotation>(menu, "cameraRotater", rotater);
        var settings = Add<Settings>(menu, "audioListener", listener);
        var mute = Add<Toggle>(Create("Mute", menu.transform));
        // Set before the listener below is added, so the stored setting only fills the toggle and
        // is not written back.
        mute.isOn = settings.isSoundMuted;

        // The listeners the scene's UI calls.
        play.onClick.AddListener(mainMenu.Play);
        mute.onValueChanged.AddListener(muted => settings.isSoundMuted = muted);
        resume.onClick.AddListener(game.TogglePause);
        rematch.onClick.AddListener(game.PlayRematch);
        // Both Menu buttons leave the game the same way: back to the main menu, pause screen and
        // HUD hidden, menu shown.
        foreach (var menuButton in new[] { pauseMenuButton, endMenuButton })
        {
            menuButton.onClick.AddListener(game.ReturnToMainMenu);
            menuButton.onClick.AddListener(pauseScreen.GetComponent<PauseScreen>().Hide);
            menuButton.onClick.AddListener(() => hud.SetActive(false));
            menuButton.onClick.AddListener(() => menu.SetActive(true));
        }
    }

    /// <summary>
    /// Builds the player prefab: Graphics holds the model, highlighter, dash trigger, crumball
    /// parent and effects; Collider and ScoreLabels hang from the root.
    /// </summary>
    static GameObject Player(GameObject spawnEffect)
    {
        var player = Engine.Prefab(Create("Player"));
        var graphics = Create("Graphics", player.transform);
        var model = Create("Model", graphics.transform);
        Add<Animator>(model);
        var body = Add<SkinnedMeshRenderer>(Create("Body", model.transform), "sharedMaterial", new Material("Player"));
        var colored = Create("Color", model.transform, new Vector3(0, 0.6f, 0));
        Mesh(colored, "PlayerColor");
        var highlighter = Create("LeadingHighlighter", graphics.transform, new Vector3(0, 1.6f, 0));
        Mesh(highlighter, "LeadingHighlighter");
        var collider = Create("Collider", player.transform);
        // Both player colliders go on the Players layer, which relies on the layer names set first
        // in Build.
        collider.layer = LayerMask.NameToLayer("Players");
        Add<BoxCollider>(collider);
        Add<KillzoneMessageForwarder>(collider, "forwardTarget", player);
        var dash = Create("DashCollider", graphics.transform, new Vector3(0, 0, 0.5f));
        dash.layer = LayerMask.NameToLayer("Players");
        Add<BoxCollider>(dash, "isTrigger", true, "size", new Vector3(1.2f, 1, 1.2f));
        var dashCollider = Add<PlayerDashCollider>(dash);
        var scoreLabels = Create("ScoreLabels", player.transform, new Vector3(0, 2, 0));
        Add<ApplyRotation>(scoreLabels);
        // A separate score-label prefab with a destruction delay of 1, given to PlayerController
        // with ScoreLabels as its container.
        var scoreLabel = Engine.Prefab(Create("ScoreLabel"));
        Mesh(scoreLabel, "ScoreLabel");
        Add<AutoDestroy>(scoreLabel, "destructionDelay", 1f);

        Add<Rigidbody>(player);
        Add<Animation>(player);
        // Dash, jump, land, collect and reload effects start at rate 0; walkdust starts at 20,
        // attention at 10.
        var controller = Add<PlayerController>(player,
            "rotationTransform", graphics.transform,
            "audioSource", Add<AudioSource>(player),
            "collectiblePrefab", Engine.Prefab(Collectible()),
            "playerGraphics", graphics.transform,
            "coloredObject", colored,
            "walkdustParticleSystem", Particles("Walkdust", graphics, 20),
            "walkdustRateScale", AnimationCurve.Linear(0, 0, 1, 1),
            "spawnEffectPrefab", spawnEffect,
            "playerRespawnDelay", 2f,
            "crumballParent", Create("CrumballParent", graphics.transform, new Vector3(0, 1.2f, 0)).transform,
            "knockbackForce", 5f,
            "speedModMultiplyer", 0.25f,
            "dasheffect", Particles("DashEffect", graphics, 0),
            "jumpeffect", Particles("JumpEffect", graphics, 0),
            "landeffect", Particles("LandEffect", graphics, 0),
            "collecteffect", Particles("CollectEffect", graphics, 0),
            "dashreload", Particles("DashReload", graphics, 0),
            "attentioneffect", Particles("AttentionEffect", graphics, 10),
            "scoreChangeLabelPrefab", scoreLabel,
            "scoreChangeLabelContainer", scoreLabels.transform,
            "dashMovementScale", AnimationCurve.Linear(0, 1, 1, 0.5f),
            "dashCollider", dashCollider,
            "crumballGrabSounds", new[] { Clip("Grab") },
            "meshRenderer", body,
            "leadingHighlighters", new[] { highlighter });
        // The dash collider was added before the controller existed, so its player field is filled
        // now, closing the two-way link.
        SetFields(dashCollider, "player", controller);
        // Particles start out playing as built; stopping attention here keeps it off the screen
        // until something plays it.
        controller.attentioneffect.Stop();
        return player;
    }

    static GameObject Crumball(GameObject spawnEffect, GameObject disappearEffect)
    {
        var crumball = Engine.Prefab(Create("Crumball"));
        crumball.layer = LayerMask.NameToLayer("Crumball");
        var graphics = Mesh(Create("CrumballGraphics", crumball.transform), "Crumball");
        var ring = Mesh(Create("Ring", crumball.transform), "Ring");
        var marker = Create("Marker", crumball.transform, new Vector3(0, 1, 0));
        Mesh(marker, "Marker");
        Add<Rigidbody>(crumball);
        Add<BoxCollider>(crumball, "size", Vector3.one * 0.6f);
        Add<DerCollectible>(crumball,
            "respawnDelay", 3f,
            "audioSource", Add<AudioSource>(crumball),
            "pickupSound", Clip("Pickup"),
            "disappearEffectPrefab", disappearEffect,
            "spawnEffectPrefab", spawnEffect,
            "crumbParticleSystem", Particles("Crumbs", crumball, 10),
            "carriedMaterial", new Material("CrumballCarried"),
            "crumballRenderer", graphics,
            "carriedRingMaterial", new Material("RingCarried"),
            "crumballRingRenderer", ring,
            "positionHighlightParticles", new[] { Particles("Highlight", crumball, 10) },
            "positionHighlightObjects", new[] { marker },
            "timeleft", 5f);
        return crumball;
    }

    /// <summary>
    /// Not a prefab by itself: three copies are placed in the scene, and Player wraps one in
    /// Engine.Prefab as its collectible prefab.
    /// </summary>
    static GameObject Collectible()
    {
        var collectible = Create("Collectible");
        collectible.tag = "Collectible";
        Add<BoxCollider>(collectible, "size", Vector3.one * 0.5f);
        Add<Rigidbody>(collectible);
        Add<Collectible>(collectible, "cooldown", 1f);
        Mesh(Create("CollectibleGraphics", collectible.transform), "Collectible");
        return collectible;
    }

    // An effect that plays one of its sounds and is removed after its delay.
    static GameObject Effect(string name, params string[] sounds)
    {
        // The mesh material bears the effect's name; AutoplayRandomSound picks from the named
        // clips, and AutoDestroy gets a delay of 1.
        var effect = Engine.Prefab(Create(name));
        Mesh(effect, name);
        Add<AudioSource>(effect);
        Add<AutoplayRandomSound>(effect, "sounds", sounds.Select(Clip).ToArray());
        Add<AutoDestroy>(effect, "destructionDelay", 1f);
        return effect;
    }

    /// <summary>
    /// A null parent leaves the object at the root, where its local position is also its world
    /// position; the default position is the origin.
    /// </summary>
    static GameObject Create(string name, Transform parent = null, Vector3 localPosition = default)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    static GameObject Create(string name, GameObject parent) => Create(name, parent.transform);

    /// <summary>
    /// Fields are set after AddComponent returns, so anything the component does while being added
    /// sees only its initial values.
    /// </summary>
    static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
    {
        var component = gameObject.AddComponent<T>();
        SetFields(component, fields);
        return component;
    }

    // Sets fields as the scene file would: pairs of a field's name and its value.
    static void SetFields(Component component, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            var field = Field(component.GetType(), (string)fields[i]);
            field.SetValue(component, fields[i + 1]);
        }
    }

    /// <summary>
    /// Climbs base types one by one because GetField never returns a base class's private fields; a
    /// name found nowhere ends at a null type and throws.
    /// </summary>
    static FieldInfo Field(Type type, string name) =>
        type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);

    /// <summary>
    /// Splits each pair at its first '=', so "a=b=c" sets a to "b=c"; only public fields of Base
    /// can be named.
    /// </summary>
    static void SetRules(Base rules, string[] fields)
    {
        foreach (var pair in fields.Select(f => f.Split('=', 2)))
        {
            // A pair without '=' or naming no such field throws inside the try and is reported,
            // and the load goes on.
            var field = typeof(Base).GetField(pair[0]);
            try
            {
                // Enums parse by member name, case-sensitive, or by number; other types convert
                // with the invariant culture, so "1.5" reads as 1.5 everywhere.
                field.SetValue(rules, field.FieldType.IsEnum
                    ? Enum.Parse(field.FieldType, pair[1])
                    : Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
            }
            catch (Exception)
            {
                Console.Error.WriteLine("not a field of the Base and its value: " + string.Join("=", pair));
            }
        }
    }

    /// <summary>
    /// The Text gets the template before ParameterizedText is added, so the first SetParameter
    /// takes it, such as "Time: {time}", as its template.
    /// </summary>
    static ParameterizedText Label(string name, GameObject parent, string template)
    {
        var label = Create(name, parent);
        Add<Text>(label, "text", template);
        return Add<ParameterizedText>(label);
    }

    static MeshRenderer Mesh(GameObject gameObject, string material) => Add<MeshRenderer>(gameObject, "sharedMaterial", new Material(material));

    static ParticleSystem Particles(string name, GameObject parent, float emissionRate) =>
        Add<ParticleSystem>(Create(name, parent), "emissionRate", emissionRate);

    /// <summary>
    /// Every clip lasts 0.5 and is known by its name, which is what the heard list shows.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name, length = 0.5f };
}
