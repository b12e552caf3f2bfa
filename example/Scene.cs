// The game's scene, built in code as its Unity scene would hold it (the first commit has none): the
// objects, every field that the scripts read, the buttons wired as the scene's event lists would call
// them. Then the scene is loaded. The art and sounds are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Scene
{
    /// <summary>
    /// Handles that Program and Status read: root holds every manager, car is the object tagged
    /// Player, and tutorial and messages are the hidden four-step tutorial panel.
    /// </summary>
    public Root root;
    public GameObject car, tutorial;
    public GameObject[] messages;
    /// <summary>
    /// Each entry is one on-screen button. Its name may repeat (two play buttons, four next
    /// buttons). Its target's visibility decides whether it can be clicked. Its event makes the
    /// calls in the order they were given.
    /// </summary>
    readonly List<(string name, GameObject target, UnityEvent onClick)> buttons = new List<(string, GameObject, UnityEvent)>();

    public Scene()
    {
        Host.Reset();
        var game = new GameObject("Game");
        root = game.AddComponent<Root>();
        root.manager = game.AddComponent<GameManager>();
        root.prefs = game.AddComponent<PrefsManager>();
        var ui = root.ui = game.AddComponent<UiManager>();
        var audio = root.audioM = game.AddComponent<AudioManager>();
        var animations = root.transAnim = game.AddComponent<TransformAnimations>();
        root.enemyspawn = game.AddComponent<EnemySpawner>();
        var laneColors = root.lanecolorchanger = game.AddComponent<LaneColorChanger>();
        root.pool = game.AddComponent<Pool>();
        game.AddComponent<unityAds>();
        // One chained assignment gives the manager, prefs, UI and spawner the same Root, which in
        // turn holds every other manager.
        root.manager.root = root.prefs.root = ui.root = root.enemyspawn.root = root;
        root.enemyspawn.spawnLimit = new Vector2(1.2f, 0.5f);
        root.enemyspawn.speedLimit = new Vector2(5, 3);

        // Curve(0, 1) has keys (0, 0) and (1, 1), so it returns its input between 0 and 1. The
        // same instance serves the animations, the car mover, the battery and each enemy template.
        var linear = Curve(0, 1);
        animations.Linar = animations.tweenCurve = linear;
        // easeIn has covered only a quarter at t 0.5, while easeOut has covered three quarters
        // there. easeInOut's five keys sit at the quarters.
        animations.easeIn = Curve(0, 0.25f, 1);
        animations.easeOut = Curve(0, 0.75f, 1);
        animations.easeInOut = Curve(0, 0.1f, 0.5f, 0.9f, 1);

        var lanes = root.lanePoints = Make("Lanes").AddComponent<FixedPoints>();
        // Lane i sits at x = 2i - 2, that is -2, 0 and 2. Spawn points are at y 6 and end points
        // at y -7. LaneOf and the lane strips below rely on this spacing.
        lanes.points = Enumerable.Range(0, 3).Select(i => Make("Spawn" + i, lanes.transform, new Vector3(2 * i - 2, 6, 0)).transform).ToArray();
        lanes.endpoints = Enumerable.Range(0, 3).Select(i => Make("End" + i, lanes.transform, new Vector3(2 * i - 2, -7, 0)).transform).ToArray();
        // Tagged StartPoint and 20 wide, this strip spans all three lanes, just above the spawn
        // points.
        Make("StartPoint", null, new Vector3(0, 7.5f, 0), "StartPoint").AddComponent<BoxCollider>().size = new Vector3(20, 1, 10);

        // At x 0 the car starts in lane 1, the middle one.
        car = Make("Car", null, new Vector3(0, -4, 0), "Player");
        var carManager = root.car = car.AddComponent<CarManager>();
        carManager.root = root;
        var mover = carManager.mover = car.AddComponent<CarMover>();
        mover.car = carManager;
        mover.points = lanes;
        mover.ac = linear;
        mover.moveLimit = new Vector2(0.25f, 0.15f);
        var battery = carManager.battery = car.AddComponent<CarBattery>();
        battery.car = carManager;
        battery.anims = linear;
        var batteryView = Make("Battery", null, new Vector3(4, -6, 0));
        // Five cells are stacked 0.3 apart. Cells counts those whose y scale is still above 0.001,
        // so a cell shrunk to zero reads as empty.
        battery.batterySet = Enumerable.Range(0, 5).Select(i => Make("Cell" + i, batteryView.transform, new Vector3(0, 0.3f * i, 0)).AddComponent<SpriteRenderer>()).ToArray();
        battery.batteryOutter = Make("Outline", batteryView.transform).AddComponent<SpriteRenderer>();
        // One LaserShooter serves both as the car's shooter and as root.laser.
        var shooter = carManager.shooter = root.laser = car.AddComponent<LaserShooter>();
        shooter.root = root;
        shooter.car = carManager;
        shooter.LasePointLeft = Make("LaserLeft", car.transform, new Vector3(-0.3f, 0.9f, 0)).transform;
        shooter.LaserPointCenter = Make("LaserCenter", car.transform, new Vector3(0, 0.9f, 0)).transform;
        shooter.LaserPointRight = Make("LaserRight", car.transform, new Vector3(0.3f, 0.9f, 0)).transform;
        shooter.fireinterval = 0.2f;
        shooter.firefoce = 15;
        var effects = carManager.effects = car.AddComponent<CarEffects>();
        effects.carModel = Make("Model", car.transform);
        effects.carBlast = Make("Blast", car.transform).AddComponent<ParticleSystem>();
        effects.leftParticle = Make("ExhaustLeft", car.transform).AddComponent<ParticleSystem>();
        effects.rightParticles = Make("ExhaustRight", car.transform).AddComponent<ParticleSystem>();
        // Pressing on the car calls ui.ShootLaser and releasing it calls ui.StopLaser, through
        // these two events.
        var touch = car.AddComponent<CarTouchDetector>();
        touch.mouseDown = Event(ui.ShootLaser);
        touch.mouseUp = Event(ui.StopLaser);
        car.AddComponent<BoxCollider>().size = new Vector3(1, 1.6f, 1);
        car.AddComponent<Rigidbody>().isKinematic = true;

        // Pool templates live under Samples, a child of Game. Sample leaves each one inactive,
        // with its poolItem id and count.
        var samples = root.pool.sampleItem = Make("Samples", game.transform).transform;
        // Two enemy templates: six with id _rb tagged RedBox, and four with id _bb tagged Box.
        // Status calls the Box-tagged ones blue and any other red.
        foreach (var (id, tag, count) in new[] { ("_rb", "RedBox", 6), ("_bb", "Box", 4) })
        {
            var box = Sample(samples, id, count, tag);
            var unit = box.AddComponent<EnemyUnit>();
            unit.enemyParent = root.enemyspawn;
            // The poolItem and SpriteRenderer already come from Sample, so they are fetched here
            // rather than added again.
            unit.poolitem = box.GetComponent<poolItem>();
            unit.ac = linear;
            unit.fullHealth = 20;
            unit.blast = Make("Blast", box.transform).AddComponent<ParticleSystem>();
            unit.sp = box.GetComponent<SpriteRenderer>();
            unit.bx = box.AddComponent<BoxCollider>();
            unit.bx.size = new Vector3(1.2f, 1.2f, 1);
        }
        // Twelve laser templates, each given a sequence of five blank sprites named laser0 to
        // laser4.
        var laserSample = Sample(samples, "_l", 12, "Untagged");
        var laser = laserSample.AddComponent<Laser>();
        laser.poolitem = laserSample.GetComponent<poolItem>();
        laser.sequnce = Enumerable.Range(0, 5).Select(i => new Sprite { name = "laser" + i }).ToArray();
        laser.selfSp = laserSample.GetComponent<SpriteRenderer>();
        laser.rgbdSelf = laserSample.AddComponent<Rigidbody>();
        laser.rgbdSelf.isKinematic = true;
        laserSample.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.6f, 1);
        // The _1 and _5 templates carry only a poolItem and a sprite. Status lists active ones as
        // +1 and +5.
        Sample(samples, "_1", 3, "Untagged");
        Sample(samples, "_5", 3, "Untagged");

        ui.timertext = Make("Timer").AddComponent<Text>();
        ui.homescreen = Make("HomeScreen");
        ui.highScoreHomeScreen = Make("HighScore", ui.homescreen.transform).AddComponent<Text>();
        ui.gameoverscreen = Make("GameOverScreen");
        ui.currentScore = Make("Score", ui.gameoverscreen.transform).AddComponent<Text>();
        ui.highScoreGameover = Make("HighScore", ui.gameoverscreen.transform).AddComponent<Text>();
        ui.highScoreGameover.color = new Color(1, 0.8f, 0, 1);
        ui.videoAdMessage = Make("VideoAdMessage").AddComponent<Text>();
        ui.videoAdMessage.text = "A short video, then play again";
        // Alpha 0 keeps the message hidden. Status shows it only once its alpha passes 0.5.
        ui.videoAdMessage.color = new Color(1, 1, 1, 0);
        // Each of the two screens gets a play button that hides both screens and then calls
        // StartGame, in that order.
        foreach (var screen in new[] { ui.homescreen, ui.gameoverscreen })
            Button("play", screen, () => ui.homescreen.SetActive(false), () => ui.gameoverscreen.SetActive(false), root.manager.StartGame);

        tutorial = Make("Tutorial");
        var tuts = root.tut = tutorial.AddComponent<Tuts>();
        messages = Enumerable.Range(1, 4).Select(i => Make("Message" + i, tutorial.transform)).ToArray();
        (tuts.message1, tuts.message2, tuts.message3, tuts.message4) = (messages[0], messages[1], messages[2], messages[3]);
        // Each next button calls the following Tuts step and then ui.buttonClicked. Click reaches
        // only the button on the message being shown.
        Button("next", messages[0], tuts.SecondMessges, ui.buttonClicked);
        Button("next", messages[1], tuts.ThirdMessges, ui.buttonClicked);
        Button("next", messages[2], tuts.FourthMessges, ui.buttonClicked);
        // The last next button ends the session, hides the tutorial, calls updateFirstTime and
        // starts the game, in listener order.
        Button("next", messages[3], tuts.endSession, () => tutorial.SetActive(false), root.prefs.updateFirstTime, root.manager.StartGame, ui.buttonClicked);
        // Hiding the tutorial hides all four messages and their next buttons with it, since Click
        // and Status both check activeInHierarchy.
        tutorial.SetActive(false);

        laneColors.defaultColor = new Color(1, 1, 1, 0.2f);
        laneColors.splecialColor = new Color(1, 1, 1, 0.6f);
        laneColors.points = Enumerable.Range(0, 3).Select(i => Make("Strip" + i, null, new Vector3(2 * i - 2, 0, 0)).AddComponent<SpriteRenderer>()).ToArray();
        for (int i = 0; i < 3; i++)
        {
            // This keeps a copy of i for each pass. Otherwise the lambdas below would all capture
            // the one loop variable and see its final value, 3.
            int lane = i;
            laneColors.points[i].color = laneColors.defaultColor;
            // Clicking strip i calls ui.changeCarLane and then laneColors.setColor, both with that
            // lane.
            Button("lane" + i, laneColors.points[i].gameObject, () => ui.changeCarLane(lane), () => laneColors.setColor(lane));
        }

        audio.audioTemp = Make("AudioTemplate");
        audio.audioTemp.AddComponent<AudioSource>();
        audio.self = game.AddComponent<AudioSource>();
        // In the clips below, the two background clips last 60 seconds and every other clip 0.5,
        // Clip's default. The stub AudioSource counts as playing only that long unless it loops.
        audio.playingList = new List<AudioSource>();
        (audio.BgGame, audio.BgGame1) = (Clip("BgGame", 60), Clip("BgGame1", 60));
        (audio.button, audio.tap, audio.gameOver, audio.enemyBlast, audio.selfBlast) = (Clip("button"), Clip("tap"), Clip("gameOver"), Clip("enemyBlast"), Clip("selfBlast"));
        (audio.highScore, audio.shootLaser, audio.laserHit, audio.batteryFull) = (Clip("highScore"), Clip("shootLaser"), Clip("laserHit"), Clip("batteryFull"));
        Button("mute", Make("Mute"), audio.toggleMute, ui.buttonClicked);

        // Loading comes last, once every field above has been set.
        Host.Load();
    }

    // Clicks the shown buttons of that name; false when there is no such button at all.
    public bool Click(string name)
    {
        // The matches are copied with ToList before any call is made. So a button that a click
        // reveals, such as the next message's, is not pressed by that same click. Hidden buttons
        // are skipped.
        foreach (var b in buttons.Where(b => b.name == name && b.target.activeInHierarchy).ToList())
            b.onClick.Invoke();
        // This is true even when every button of that name is hidden, so Program then runs a frame
        // instead of printing help.
        return buttons.Any(b => b.name == name);
    }

    public int Lane => LaneOf(car.transform);
    /// <summary>
    /// Inverts the lane spacing: x -2, 0 and 2 give 0, 1 and 2, and x 0.9 gives 1.45, rounded to 1.
    /// Math.Round sends halves to even, so x 1 gives 2 and x -1 gives 0.
    /// </summary>
    public static int LaneOf(Transform t) => (int)System.Math.Round((t.position.x + 2) / 2);
    public int Cells => root.car.battery.batterySet.Count(c => c.transform.localScale.y > 0.001f);
    /// <summary>
    /// Active enemies whose sprite is still enabled. One with its sprite switched off is left out
    /// even while it is active.
    /// </summary>
    public IEnumerable<EnemyUnit> Boxes => InFlight<EnemyUnit>().Where(b => b.sp.enabled);
    /// <summary>
    /// Looks only at direct children of the pool holder that are active in the hierarchy, and drops
    /// any child without a T.
    /// </summary>
    public IEnumerable<T> InFlight<T>() => Enumerable.Range(0, root.pool.poolHolder.transform.childCount)
        .Select(i => root.pool.poolHolder.transform.GetChild(i).gameObject).Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null);

    // What a person would see.
    public string Status()
    {
        var ui = root.ui;
        // The time, to one decimal (for example t=3.0s), always comes first. Each later part is
        // added only for what is shown.
        var seen = new List<string> { $"t={Time.time:0.0}s" };
        if (ui.homescreen.activeInHierarchy)
            seen.Add($"home screen, high score {ui.highScoreHomeScreen.text}");
        if (ui.gameoverscreen.activeInHierarchy)
            seen.Add($"game over: score {ui.currentScore.text}, high score {ui.highScoreGameover.text}");
        if (ui.videoAdMessage.color.a > 0.5f)
            seen.Add($"\"{ui.videoAdMessage.text}\"");
        for (int i = 0; i < 4; i++)
            if (messages[i].activeInHierarchy)
                seen.Add($"tutorial message {i + 1}/4");
        // An empty timer text means no score is on screen.
        if (ui.timertext.text != "")
            seen.Add($"score {ui.timertext.text}");
        // A hidden car model is reported as the car blown up, in place of its lane.
        seen.Add(root.car.effects.carModel.activeSelf ? $"car in lane {Lane}" : "car blown up");
        var outline = root.car.battery.batteryOutter.color;
        // The outline starts white, with green at 1. Any green below 0.5 is reported as red.
        seen.Add($"battery {Cells}/5{(outline.g < 0.5f ? " (outline red)" : "")}");
        // Each box is listed as colour, lane and height, for example "red lane 2 y=3.5".
        seen.Add("boxes: " + (Boxes.Any() ? string.Join(", ", Boxes.Select(b => $"{(b.CompareTag("Box") ? "blue" : "red")} lane {LaneOf(b.transform)} y={b.transform.position.y:0.0}")) : "none"));
        seen.Add($"lasers: {InFlight<Laser>().Count()}");
        // p.id[1] is the digit of _1 or _5, giving +1 or +5.
        var popups = InFlight<poolItem>().Where(p => p.id == "_1" || p.id == "_5").Select(p => "+" + p.id[1]).ToList();
        if (popups.Any())
            seen.Add("popups: " + string.Join(" ", popups));
        return string.Join(" | ", seen);
    }

    /// <summary>
    /// Records a button under name. Click fires it only while target is active in the hierarchy.
    /// </summary>
    void Button(string name, GameObject target, params UnityAction[] calls) => buttons.Add((name, target, Event(calls)));

    static UnityEvent Event(params UnityAction[] calls)
    {
        // Listeners run in the order they are given.
        var e = new UnityEvent();
        foreach (var call in calls)
            e.AddListener(call);
        return e;
    }

    /// <summary>
    /// Parenting comes before the position, so position is taken relative to the parent. Objects
    /// are tagged Untagged unless a tag is given.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent);
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>
    /// The poolItem and SpriteRenderer are added before the template is deactivated. Callers add
    /// the rest and fetch these two with GetComponent.
    /// </summary>
    static GameObject Sample(Transform samples, string id, int count, string tag)
    {
        var g = Make(id, samples, default, tag);
        var item = g.AddComponent<poolItem>();
        item.id = id;
        item.numberOfObjs = count;
        g.AddComponent<SpriteRenderer>();
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// n values become keys at times i/(n-1). For example, Curve(0, 0.1, 0.5, 0.9, 1) puts keys at
    /// 0, 0.25, 0.5, 0.75 and 1.
    /// </summary>
    static AnimationCurve Curve(params float[] values)
        => new AnimationCurve(values.Select((v, i) => new Keyframe(i / (values.Length - 1f), v)).ToArray());

    /// <summary>
    /// Clips last half a second unless a length is given.
    /// </summary>
    static AudioClip Clip(string name, float length = 0.5f) => new AudioClip { name = name, length = length };
}
