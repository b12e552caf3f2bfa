// The game's jobs, played through the scene that the start builds: keys, clicks, touches and waits,
// then what a person would see. The engine stand-in's world is static, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test and calls Dispose after it, so every test gets its own
/// scene and console capture.
/// </summary>
public class GameTests : IDisposable
{
    readonly Scene scene;
    readonly Root root;
    /// <summary>
    /// Collects everything the game prints, such as the "♪ name" sound lines and the ad line, so
    /// tests can check what was heard.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public GameTests()
    {
        // Output is redirected before the scene is built so that lines printed while building are
        // captured too. Random is seeded with 1 so that spawns and chance rolls repeat.
        // PlayerPrefs is emptied so the high score and first-time key start unset. One frame then
        // runs Start on every behaviour before the test acts.
        Console.SetOut(output);
        UnityEngine.Random.InitState(1);
        PlayerPrefs.DeleteAll();
        scene = new Scene();
        root = scene.root;
        Host.Frame();
    }

    public void Dispose() => Console.SetOut(console);

    string Score => root.ui.timertext.text;
    /// <summary>
    /// A hidden car model is taken as the sign that the car has crashed.
    /// </summary>
    bool Crashed => !root.car.effects.carModel.activeSelf;

    void Play()
    {
        // One play click and four next clicks step through the four tutorial messages, as the
        // tutorial test shows, so boxes start coming.
        scene.Click("play");
        for (int i = 0; i < 4; i++)
            scene.Click("next");
        Host.Frame();
    }

    // Plays frames until the condition holds; false when it did not within the time.
    static bool Until(Func<bool> condition, float seconds = 30)
    {
        // The condition is checked before each frame, so one that already holds returns with no
        // frame played. With 30 s and steps of 1/30 s there are about 900 checks, and the frame
        // played after the last false check is not checked again.
        for (int i = 0; i < seconds / Host.step; i++, Host.Frame())
            if (condition())
                return true;
        return false;
    }

    string Heard()
    {
        string heard = output.ToString();
        // Clearing makes the next call return only lines printed since this one.
        output.GetStringBuilder().Clear();
        return heard;
    }

    // Plays a game: breaks a box with the lasers when asked, then drives into a red box in an outer lane.
    void PlayUntilCrash(bool scoreFive)
    {
        Play();
        if (scoreFive)
        {
            // Space stays held until the first box breaks for 5 points, and releasing it keeps the
            // lasers from breaking the red box chosen next.
            Host.Press(KeyCode.Space);
            Assert.True(Until(() => Score == "5"));
            Host.Release(KeyCode.Space);
        }
        EnemyUnit red = null;
        // x != 0 picks a box in an outer lane, and y < 1 is part of the pick, along with the
        // RedBox tag and that x.
        Assert.True(Until(() => (red = scene.Boxes.FirstOrDefault(b => b.CompareTag("RedBox") && b.transform.position.x != 0 && b.transform.position.y < 1)) != null));
        // A negative x means the left lane, so the car is sent into the red box's lane.
        scene.Click(red.transform.position.x < 0 ? "lane0" : "lane2");
        Assert.True(Until(() => Crashed, 3));
        // Some cells must be left, so the crash came from the red box and not from an empty
        // battery, which the battery test shows also crashes the car.
        Assert.True(scene.Cells > 0);
    }

    // Sends a box down the middle lane from the given height, as EnemySpawner does.
    EnemyUnit Spawn(string id, float height)
    {
        var box = root.pool.getObj(id);
        box.SetActive(true);
        // A height of 6 puts the box on lane 1's spawn point, and lower heights start it nearer
        // the bottom, so 4 sits 2 below that point.
        box.transform.position = root.lanePoints.points[1].position + new Vector3(0, height - 6, 0);
        box.GetComponent<EnemyUnit>().MoveObject(root.lanePoints.endpoints[1].position, 2);
        return box.GetComponent<EnemyUnit>();
    }

    [Fact]
    public void Launch_ShowsHomeScreenWithHighScoreZero_FillsPool_InitialisesAds()
    {
        Assert.True(root.ui.homescreen.activeSelf);
        Assert.False(root.ui.gameoverscreen.activeSelf);
        Assert.Equal("0", root.ui.highScoreHomeScreen.text);
        // With these pool settings the pool is expected to hold 28 items before any game starts.
        Assert.Equal(6 + 4 + 12 + 3 + 3, root.pool.poolList.Count);
        Assert.True(unityAds.ins.IsVideoReady());
    }

    [Fact]
    public void FirstPlay_FadesMusicIn_StartsCar_ShowsTutorialInsteadOfBoxes()
    {
        scene.Click("play");
        Host.Run(0.5f);
        Assert.False(root.ui.homescreen.activeSelf);
        Assert.True(root.audioM.self.isPlaying);
        Assert.True(root.audioM.self.volume > 0.95f);
        Assert.True(root.car.effects.leftParticle.isPlaying && root.car.effects.rightParticles.isPlaying);
        Assert.True(scene.messages[0].activeInHierarchy);
        Host.Run(5);
        // On a first play the tutorial stays up, and no box appears in 5 s.
        Assert.Empty(scene.Boxes);
    }

    [Fact]
    public void Tutorial_FourTaps_StartGameAndMarkItSeen()
    {
        scene.Click("play");
        for (int i = 1; i < 4; i++)
        {
            scene.Click("next");
            // Each next click shows message i and hides message i−1.
            Assert.True(scene.messages[i].activeInHierarchy && !scene.messages[i - 1].activeInHierarchy);
        }
        scene.Click("next");
        Assert.False(scene.tutorial.activeSelf);
        // The first-time flag is saved under "first", so a relaunch skips the tutorial, as
        // PlayAgain checks at its end.
        Assert.False(root.prefs.getFirstTime());
        Assert.True(PlayerPrefs.HasKey("first"));
        Assert.Equal("0", Score);
        Assert.True(Until(() => scene.Boxes.Any(), 3));
    }

    [Fact]
    public void Boxes_ComeDownEveryLane_FasterWithTime_BackToPoolAtTheBottom()
    {
        Play();
        Host.Press(KeyCode.Space);
        // Tag and lane pairs seen over 12 s, expected to cover both box tags and all three lanes.
        var seen = new System.Collections.Generic.HashSet<(string, int)>();
        EnemyUnit aside = null;
        float lastHeight = 0;
        bool pooled = false;
        Until(() =>
        {
            foreach (var box in scene.Boxes)
                seen.Add((box.gameObject.tag, Scene.LaneOf(box.transform)));
            // The first box off the middle lane is followed. lastHeight keeps its height while it
            // is active, and pooled turns true once it is back in the pool list.
            aside ??= scene.Boxes.FirstOrDefault(b => b.transform.position.x != 0);
            if (aside != null && !pooled && aside.gameObject.activeSelf)
                lastHeight = aside.transform.position.y;
            else if (aside != null && !pooled)
                pooled = root.pool.poolList.Contains(aside.poolitem);
            return false;
        }, 12);
        Assert.False(Crashed);
        Assert.Equal(new[] { "Box", "RedBox" }, seen.Select(s => s.Item1).Distinct().OrderBy(t => t));
        Assert.Equal(new[] { 0, 1, 2 }, seen.Select(s => s.Item2).Distinct().OrderBy(l => l));
        Assert.True(root.enemyspawn.ingamespeed < root.enemyspawn.speedLimit.x);
        // The box must have gone below −6.5 before it was returned to the pool.
        Assert.True(lastHeight < -6.5f && pooled);
    }

    [Fact]
    public void LaneKeys_MoveOneLaneWithClick_StayWithinLanesZeroToTwo()
    {
        Play();
        Heard();
        Host.Press(KeyCode.LeftArrow);
        Host.Run(0.5f);
        // From the start lane 1, LeftArrow gives lane 0. A second left press with A stays at 0,
        // then Right, D and D give 1, 2 and 2 again.
        Assert.Equal(0, scene.Lane);
        Assert.Contains("♪ button", Heard());
        Host.Press(KeyCode.A);
        Host.Run(0.5f);
        Assert.Equal(0, scene.Lane);
        foreach (var key in new[] { KeyCode.RightArrow, KeyCode.D, KeyCode.D })
        {
            Host.Press(key);
            Host.Run(0.5f);
        }
        Assert.Equal(2, scene.Lane);
        // Once the lane change is over the car's tilt is expected back at zero.
        Assert.Equal(0, root.car.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void LaneStrip_MovesCarThere_AndLightsThatStrip()
    {
        Play();
        scene.Click("lane2");
        Host.Run(0.5f);
        Assert.Equal(2, scene.Lane);
        var strips = root.lanecolorchanger.points;
        Assert.Equal(root.lanecolorchanger.splecialColor, strips[2].color);
        Assert.Equal(root.lanecolorchanger.defaultColor, strips[0].color);
    }

    [Fact]
    public void Lasers_FireAnimatedPairsWhileHeld_StopWhenLetGo()
    {
        Play();
        // The same checks run twice, once for holding Space and once for touching the car, so both
        // inputs must fire the same way.
        foreach (var (hold, letGo) in new (Action, Action)[] { (() => Host.Press(KeyCode.Space), () => Host.Release(KeyCode.Space)), (() => Host.Touch(scene.car), Host.Untouch) })
        {
            hold();
            Host.Run(0.25f);
            var pair = scene.InFlight<Laser>().ToList();
            // After 0.25 s of holding there is exactly one pair of lasers, both above the car.
            Assert.Equal(2, pair.Count);
            Assert.All(pair, l => Assert.True(l.transform.position.y > root.car.transform.position.y));
            var sprite = pair[0].selfSp.sprite;
            Host.Run(0.1f);
            // The sprite changes within 0.1 s, which shows the laser is animated.
            Assert.NotSame(sprite, pair[0].selfSp.sprite);
            Host.Run(0.5f);
            Assert.True(scene.InFlight<Laser>().Count() > 2);
            letGo();
            Host.Run(1.5f);
            // 1.5 s after letting go, every laser has left flight.
            Assert.Empty(scene.InFlight<Laser>());
        }
    }

    [Fact]
    public void LaserHits_BreakBox_ForFivePoints_PopupAndSound()
    {
        Play();
        Host.Press(KeyCode.Space);
        Assert.True(Until(() => Score == "5"));
        // A "_5" popup comes out of the pool along with the five points.
        Assert.Contains(scene.InFlight<poolItem>(), p => p.id == "_5");
        var heard = Heard();
        Assert.Contains("♪ laserHit", heard);
        Assert.Contains("♪ enemyBlast", heard);
    }

    [Fact]
    public void BoxTakesHitsUntilHealthBelowZero_ThenNoLongerCollides()
    {
        Play();
        var box = Spawn("_rb", 4);
        // The first hit of 20 leaves the red box whole and scores nothing. The second disables its
        // sprite and collider and adds 5.
        box.SendMessage("TakeDamage", 20);
        Assert.True(box.sp.enabled && box.bx.enabled);
        Assert.Equal("0", Score);
        box.SendMessage("TakeDamage", 20);
        Assert.False(box.sp.enabled || box.bx.enabled);
        Assert.Equal("5", Score);
        // With its collider off, the broken box can sit on the car without a crash.
        box.transform.position = root.car.transform.position;
        Host.Run(0.5f);
        Assert.False(Crashed);
    }

    [Fact]
    public void BlueBoxDrivenInto_AddsOne_PopupAndRefillsBattery()
    {
        Play();
        Host.Run(4.5f);
        // Cells are lost every 2 s from 5, as the battery test shows, so after 4.5 s two are gone,
        // leaving 3.
        Assert.Equal(3, scene.Cells);
        Heard();
        var box = Spawn("_bb", 0);
        Host.Run(0.3f);
        Assert.True(Until(() => Score == "1", 2));
        Host.Frame();
        // A frame after scoring, the blue box has been taken off the road.
        Assert.False(box.gameObject.activeSelf);
        Assert.Contains(scene.InFlight<poolItem>(), p => p.id == "_1");
        Assert.Contains("♪ batteryFull", Heard());
        Host.Run(0.3f);
        // Within 0.3 s of the merge the battery is back at 5 cells.
        Assert.Equal(5, scene.Cells);
        // A crash while the battery still refills stops it for good: no draining, no second game over.
        Heard();
        Spawn("_bb", -2.5f);
        // The red box starts 0.1 above the blue one, so it hits the car while the battery is still
        // refilling.
        Spawn("_rb", -2.4f);
        Assert.True(Until(() => Crashed, 0.2f));
        Host.Run(16);
        // 16 s is more than the roughly 10 s five cells would take to drain, yet the battery stays
        // at 5 and only one selfBlast is heard.
        Assert.Equal(5, scene.Cells);
        Assert.Single(Heard().Split('\n'), line => line == "♪ selfBlast");
    }

    [Fact]
    public void Battery_LosesACellEveryTwoSeconds_ThenBlinks_ThenCrashes()
    {
        Play();
        Host.Press(KeyCode.Space);
        // 2.1 s takes 63 frames, and one cell is gone. After 8 s more, about 10.1 s in all, the
        // battery is empty.
        Host.Run(2.1f);
        Assert.Equal(4, scene.Cells);
        Host.Run(8);
        Assert.Equal(0, scene.Cells);
        Assert.Equal(Color.red, root.car.battery.batteryOutter.color);
        Host.Run(1);
        // One second after it empties, the outer frame has changed from red to green.
        Assert.Equal(Color.green, root.car.battery.batteryOutter.color);
        Host.Run(2.8f);
        Assert.False(Crashed);
        Host.Run(0.3f);
        // The total is 13.9 s without a crash and 14.2 s with one, so the car crashes about 4 s
        // after the battery empties.
        Assert.True(Crashed);
    }

    [Fact]
    public void RedBoxCrash_Blasts_StopsBoxesAndLasers_SavesHighScore_GameOverAfterFourSeconds()
    {
        PlayUntilCrash(scoreFive: true);
        Assert.Contains("♪ selfBlast", Heard());
        Assert.True(root.car.effects.carBlast.isPlaying);
        // The high score is saved under "HS" at the moment of the crash, not at game over.
        Assert.Equal(5, PlayerPrefs.GetInt("HS"));
        // Space pressed after the crash must fire no lasers.
        Host.Press(KeyCode.Space);
        Host.Run(3.8f);
        Assert.False(root.ui.gameoverscreen.activeSelf);
        Assert.Empty(scene.InFlight<Laser>());
        // The game over screen is still hidden at 3.8 s and shown by 4.1 s after the crash.
        Host.Run(0.3f);
        Assert.True(root.ui.gameoverscreen.activeSelf);
        Assert.Contains("♪ gameOver", Heard());
        Assert.Equal(("5", "5", "5"), (root.ui.currentScore.text, root.ui.highScoreGameover.text, root.ui.highScoreHomeScreen.text));
        // The score text is expected to grow past scale 1.4 within 2 s of game over.
        Assert.True(Until(() => root.ui.currentScore.transform.localScale.x > 1.4f, 2));
        Host.Run(1);
        Assert.Empty(scene.Boxes);
    }

    [Fact]
    public void GameOverWithoutNewHighScore_ShowsVideoAdWhenChanceSaysSo()
    {
        PlayUntilCrash(scoreFive: false);
        // Random is seeded again after the crash, so the chance roll at game over no longer
        // depends on how much randomness the play used.
        UnityEngine.Random.InitState(1);
        Host.Run(4.5f);
        // After 4.5 s the ad message is showing but no ad has played yet, and the ad plays within
        // the next second.
        Assert.True(root.ui.videoAdMessage.color.a > 0.9f);
        Assert.DoesNotContain("[video ad shown]", Heard());
        Host.Run(1);
        Assert.Contains("[video ad shown]", Heard());
        Assert.True(root.ui.gameoverscreen.activeSelf);
    }

    [Fact]
    public void PlayAgain_ResetsScoreBatteryAndLane_KeepsHigherHighScore_NoTutorial()
    {
        PlayUntilCrash(scoreFive: true);
        Host.Run(5);
        scene.Click("play");
        Host.Run(0.2f);
        Assert.False(scene.tutorial.activeSelf);
        Assert.Equal(("0", 5, 1), (Score, scene.Cells, scene.Lane));
        // With no input the car is left to crash, which the battery alone forces in about 14 s.
        Assert.True(Until(() => Crashed));
        Host.Run(5);
        Assert.Equal(("0", "5"), (root.ui.currentScore.text, root.ui.highScoreGameover.text));
        // The new scene reads the "HS" saved by the first game, because PlayerPrefs was emptied
        // only in the constructor.
        var relaunched = new Scene();
        Host.Frame();
        Assert.Equal("5", relaunched.root.ui.highScoreHomeScreen.text);
        relaunched.Click("play");
        Assert.False(relaunched.tutorial.activeSelf);
    }

    [Fact]
    public void Sound_MusicFadesOutAtGameOver_MuteSilencesAllAndUnmutes()
    {
        PlayUntilCrash(scoreFive: false);
        Assert.True(root.audioM.self.isPlaying);
        Heard();
        scene.Click("mute");
        // 4.6 s reaches game over while muted. Music must end muted, faded below 0.05 and stopped,
        // and the host prints nothing for a muted source.
        Host.Run(4.6f);
        Assert.True(root.audioM.self.mute && root.audioM.self.volume < 0.05f && !root.audioM.self.isPlaying);
        Assert.DoesNotContain("♪", Heard());
        scene.Click("mute");
        Host.Frame();
        Assert.False(root.audioM.self.mute);
        // Unmuting is heard at once as the button sound on the next frame.
        Assert.Contains("♪ button", Heard());
    }

    [Fact]
    public void TransformAnimations_ReachTargetAfterDelay_OverTime_OnNamedCurve()
    {
        var anim = root.transAnim;
        var target = new GameObject("Target");
        var turned = new GameObject("Turned").transform;
        var sound = target.AddComponent<AudioSource>();
        var material = new Material();
        var graphics = (target.AddComponent<UnityEngine.UI.RawImage>(), target.AddComponent<UnityEngine.UI.Image>(), target.AddComponent<SpriteRenderer>(), target.AddComponent<UnityEngine.UI.Text>());
        // Every animation below has a 0.5 s delay and lasts 1 s, so after 0.5 s nothing has moved.
        anim.scaleDownObj(target.transform, new Vector3(3, 3, 3), 1, "ei", 0.5f);
        anim.makeObjMove(target.transform, new Vector3(4, 0, 0), "w", 1, "eo", 0.5f);
        anim.makeObjRotate(target.transform, new Vector3(0, 0, 90), "l", 1, "l", 0.5f);
        anim.makeObjRotate(turned, new Quaternion(0, 0, 0.7071068f, 0.7071068f), "w", 1, "l", 0.5f);
        anim.volumeChange(sound, 0, 1, "l", 0.5f);
        anim.changeColor(material, Color.red, 1, "l", 0.5f);
        anim.changeColor(graphics.Item1, Color.red, 1, "l", 0.5f);
        anim.changeColor(graphics.Item2, Color.red, 1, "l", 0.5f);
        anim.changeColor(graphics.Item3, Color.red, 1, "l", 0.5f);
        anim.changeColor(graphics.Item4, Color.red, 1, "l", 0.5f);
        Host.Run(0.5f);
        Assert.Equal((1f, 0f, 1f), (target.transform.localScale.x, target.transform.position.x, sound.volume));
        Host.Run(0.5f);
        // At half time the curve named "ei" gives 1.5, a quarter of the way from 1 to 3, and "eo"
        // gives 3, three quarters of 4. Both "l" calls give half: 45 of 90 degrees and green 0.5
        // on the way to red.
        Assert.Equal(1.5f, target.transform.localScale.x, 2);
        Assert.Equal(3f, target.transform.position.x, 2);
        Assert.Equal(45f, target.transform.localEulerAngles.z, 1);
        Assert.Equal(0.5f, material.color.g, 2);
        // 0.5, 0.5 and 0.6 make 1.6 s, past the 1.5 s of delay and run, so every animation sits at
        // its end value.
        Host.Run(0.6f);
        Assert.Equal((3f, 4f, 0f), (target.transform.localScale.x, target.transform.position.x, sound.volume));
        Assert.Equal(90f, target.transform.eulerAngles.z, 3);
        Assert.Equal(90f, turned.eulerAngles.z, 3);
        Assert.All(new[] { material.color, graphics.Item1.color, graphics.Item2.color, graphics.Item3.color, graphics.Item4.color }, c => Assert.Equal(Color.red, c));
        anim.tweenObj(turned, 0.5f, 1);
        Host.Run(0.5f);
        // tweenObj is expected to give a scale of 0.5 after 0.5 s and back to 1 after 0.6 s more.
        Assert.Equal(0.5f, turned.localScale.x, 1);
        Host.Run(0.6f);
        Assert.Equal(1f, turned.localScale.x, 1);
    }

    [Fact]
    public void Pool_MakesCopiesWhenNoneIsFree_SoEveryMergeStillScoresAndShowsItsPopup()
    {
        Play();
        for (int i = 0; i < 5; i++)
        {
            // The five blue boxes merge one a frame, so each needs its own "_1" popup. The test
            // expects 5 points, five popups in flight and no "Id Not Found".
            Spawn("_bb", -4);
            Host.Frame();
        }
        Assert.Equal("5", Score);
        Assert.Equal(5, scene.InFlight<poolItem>().Count(p => p.id == "_1"));
        Assert.DoesNotContain("Id Not Found", Heard());
        // A sample holder's child without poolItem is passed over.
        var samples = new GameObject("Samples");
        new GameObject("Label").transform.SetParent(samples.transform);
        UnityEngine.Object.Instantiate(root.pool.sampleItem.GetChild(4).gameObject, Vector3.zero, Quaternion.identity, samples.transform);
        var holder = new GameObject("Pool");
        // The holder is inactive while sampleItem is set, so the pool is not set up until
        // SetActive(true). The label child gives nothing, and the one sample gives 3 items.
        holder.SetActive(false);
        var pool = holder.AddComponent<Pool>();
        pool.sampleItem = samples.transform;
        holder.SetActive(true);
        Assert.Equal(3, pool.poolList.Count);
    }
}
