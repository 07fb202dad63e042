/*
 * Checks the game's behaviour by driving the same scene the example plays and inspecting
 * transforms, renderers and scripts afterwards. xUnit builds a new instance per test, so the
 * constructor rebuilds the prefabs and reloads the scene before every test, with time at 0 and no
 * queued input. Tests advance play either one frame at a time or with GameScene.Run, which plays
 * round(seconds / 0.02) frames. Input is queued before the frame meant to see it. The helper
 * properties look objects up again on each use, because a reload replaces them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's scene, time and input are static: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One short test a job of the game, through the scene that the example plays.
/// </summary>
public class JobTests
{
    public JobTests()
    {
        // Register runs while no scene is loading, so its prefabs join no scene and never get
        // scripts woken or updated.
        GameScene.Register();
        Application.Play(GameScene.Name);
    }

    /// <summary>
    /// Find returns the first root object with that name and throws if there is none. A Transform
    /// kept across a scene reload stays the old, destroyed one.
    /// </summary>
    private static Transform Hero => GameScene.Find("Hero").transform;

    /// <summary>
    /// Ground and Obstacles are the Environment's first and second children, in the order Build
    /// added them.
    /// </summary>
    private static Transform Ground => GameScene.Find("Environment").transform.GetChild(0);

    private static Transform Obstacles => GameScene.Find("Environment").transform.GetChild(1);

    private static CameraHelper CameraHelper => Camera.main.GetComponent<CameraHelper>();

    /// <summary>
    /// The Body sprite's pixel width divided by 100, times the absolute world x scale.
    /// </summary>
    private static float HeroWidth => Hero.GetChild(0).GetComponent<Renderer>().bounds.size.x;

    /// <summary>
    /// GameController's stage: the camera's width less a quarter of the hero's.
    /// </summary>
    private static float StageWidth => CameraHelper.GetStageWidth() - HeroWidth / 4;

    [Fact]
    public void GameStartScalesHeroAndFillsFloorAndCeiling()
    {
        // Awake already ran during Play, so this first frame runs Start, then FixedUpdate and
        // Update.
        Application.RunFrame();

        Assert.Equal(2.5f, Hero.GetChild(0).GetComponent<Renderer>().bounds.size.y, 3);
        Assert.InRange(Hero.position.x, CameraHelper.GetLeft(), CameraHelper.GetLeft() + HeroWidth);
        Transform[] floor = Ground.Cast<Transform>().Where(t => t.position.y < 0).ToArray();
        Transform[] ceiling = Ground.Cast<Transform>().Where(t => t.position.y > 0).ToArray();
        Assert.Equal(floor.Length, ceiling.Length);
        Assert.All(ceiling, t => Assert.Equal(180, t.rotation.eulerAngles.z));
        float segmentWidth = floor[0].GetComponent<Renderer>().bounds.size.x;
        Assert.True(floor.Length * segmentWidth >= 2.5f * CameraHelper.GetStageWidth());
        Assert.All(Ground.Cast<Transform>(), t => Assert.Matches("^Ground[1-4]$", t.GetComponent<SpriteRenderer>().sprite.name));
    }

    [Fact]
    public void WheelsSpinUpToTheCapAndDistanceGrows()
    {
        Wheelspin wheelspin = Hero.GetComponent<Wheelspin>();

        // One second is 50 frames. Time reads frameCount * 0.02 = 1.00 afterwards, but the last
        // step ran at frame 49, so t = 0.98.
        GameScene.Run(1);
        float t = Time.fixedTime - Time.fixedDeltaTime;
        Assert.Equal(2 * Math.Log(t * t + 1), wheelspin.GetAngularVelocity(), 3);
        GameScene.Run(3);
        Assert.Equal(5, wheelspin.GetAngularVelocity());
        Assert.NotEqual(0, Hero.GetChild(1).rotation.eulerAngles.z);
        Assert.Equal(Hero.GetChild(1).rotation.eulerAngles.z, Hero.GetChild(2).rotation.eulerAngles.z);
        Assert.True(wheelspin.GetDistanceTraveled() > 0);

        // Capped, each step adds the displacement that the ground is moved by.
        int before = wheelspin.GetDistanceTraveled();
        GameScene.Run(1);
        // Velocity per step divided by 0.02 gives the displacement over this second's 50 steps.
        // The ±1 allows for the whole-number distance.
        float expected = wheelspin.GetInstantaneousLinearVelocity() / Time.fixedDeltaTime * CONSTS.DISTANCE_COEFFICIENT;
        Assert.InRange(wheelspin.GetDistanceTraveled() - before, expected - 1, expected + 1);
    }

    [Fact]
    public void CanvasShowsTheDistance()
    {
        GameScene.Run(3);

        // Canvas, then Panel, then Text: the path AddCanvas builds.
        string text = GameScene.Find("Canvas").transform.GetChild(0).GetChild(0).GetComponent<Text>().text;
        Assert.Equal("Distance: " + Hero.GetComponent<Wheelspin>().GetDistanceTraveled(), text);
    }

    [Fact]
    public void DebugCanvasTurnsItselfOffInRelease()
    {
        Application.RunFrame();

        Assert.False(GameScene.Find("Debug Canvas").activeSelf);
    }

    [Fact]
    public void HeroAdvancesUntilTheStageRightEdgeThenStays()
    {
        // Start has positioned the hero before start is read.
        Application.RunFrame();
        float start = Hero.position.x;
        GameScene.Run(1);
        Assert.Equal(CameraHelper.GetStageWidth() / 20, Hero.position.x - start, 3);

        GameScene.Run(20);
        float stopped = Hero.position.x;
        Transform segment = Ground.GetChild(Ground.childCount - 1);
        float segmentX = segment.position.x;
        // One step, so segmentX minus the new x is one frame's scroll.
        Application.RunFrame();
        Assert.True(stopped >= CameraHelper.GetRight() - HeroWidth / 2);
        Assert.Equal(stopped, Hero.position.x);
        // The world scrolls at the wheels' full speed instead.
        Assert.Equal(Hero.GetComponent<Wheelspin>().GetInstantaneousLinearVelocity(), segmentX - segment.position.x, 4);
    }

    [Fact]
    public void GroundScrollsLeftSpawnsAtTheRightAndDespawnsFarLeft()
    {
        Application.RunFrame();
        Transform first = Ground.GetChild(0);

        // Destroyed objects are marked at each frame's end. The implicit bool on first then turns
        // false, which Assert.False relies on.
        GameScene.Run(10);

        float despawnLine = CameraHelper.GetLeft() - HeroWidth / 4 - StageWidth * 1.5f;
        Assert.False(first);
        Assert.All(Ground.Cast<Transform>(), t => Assert.True(t.position.x >= despawnLine));
        float segmentWidth = Ground.GetChild(0).GetComponent<Renderer>().bounds.size.x;
        Assert.True(Ground.Cast<Transform>().Max(t => t.position.x) + segmentWidth >= StageWidth * 2.5f);
    }

    [Fact]
    public void ObstaclesComeEveryTwoSecondsScaledTrimmedAndScrolled()
    {
        // 100 frames, run at times 0.00 to 1.98, spawn nothing. The next frame, at 2.00, spawns
        // the first obstacle.
        GameScene.Run(2);
        Assert.Equal(0, Obstacles.childCount);
        Application.RunFrame();
        Assert.Equal(1, Obstacles.childCount);
        GameScene.Run(2);
        Assert.Equal(2, Obstacles.childCount);

        Transform obstacle = Obstacles.GetChild(0);
        Assert.Equal(3.5f, obstacle.GetComponent<Renderer>().bounds.size.y, 3);
        BoxCollider2D box = obstacle.GetComponent<BoxCollider2D>();
        Assert.Equal(0.81f, box.size.x, 3);
        Assert.Equal(-0.095f, box.offset.x, 3);

        float obstacleX = obstacle.position.x;
        float groundX = Ground.GetChild(0).position.x;
        Application.RunFrame();
        // In one frame the obstacle moves by the same amount as the ground.
        Assert.Equal(groundX - Ground.GetChild(0).position.x, obstacleX - obstacle.position.x, 4);
        GameScene.Run(15);
        Assert.False(obstacle);
    }

    [Fact]
    public void SpaceAndTheFirstFingersTouchSwitchGravity()
    {
        Rigidbody2D body = Hero.GetComponent<Rigidbody2D>();

        // PressKey only queues the key. RunFrame's first step makes it visible for that one frame.
        Input.PressKey("space");
        Application.RunFrame();
        Assert.Equal(-5, body.gravityScale);
        Input.AddTouch(0, TouchPhase.Began);
        Application.RunFrame();
        Assert.Equal(5, body.gravityScale);

        // Neither a second finger's touch nor finger 0 moving changes gravity.
        Input.AddTouch(1, TouchPhase.Began);
        Input.AddTouch(0, TouchPhase.Moved);
        Application.RunFrame();
        Assert.Equal(5, body.gravityScale);
    }

    [Fact]
    public void HeroFlipsAtTheStagesVerticalMiddle()
    {
        // The camera is moved after Build returns but before LoadNow wakes the objects, so every
        // Awake already sees the raised camera.
        SceneManager.Register("Raised", () =>
        {
            GameScene.Build();
            Camera.main.transform.position = new Vector3(0, 3, -10);
        });
        Application.Play("Raised");
        Application.RunFrame();
        // Queued here, the press is seen by the frame at the next RunFrame.
        Input.PressKey("space");

        Hero.position = new Vector3(Hero.position.x, 1);
        Application.RunFrame();
        Assert.True(Hero.localScale.y > 0);
        Hero.position = new Vector3(Hero.position.x, 4);
        Application.RunFrame();
        Assert.True(Hero.localScale.y < 0);

        Input.PressKey("space");
        Hero.position = new Vector3(Hero.position.x, 3.5f);
        Application.RunFrame();
        Assert.True(Hero.localScale.y < 0);
        Hero.position = new Vector3(Hero.position.x, 2);
        Application.RunFrame();
        Assert.Equal(Hero.localScale.x, Hero.localScale.y);
    }

    [Fact]
    public void HeroOffTheLeftEdgeReloadsTheScene()
    {
        Application.RunFrame();
        float start = Hero.position.x;
        Transform oldHero = Hero;
        // Runs 100 frames, so the old hero has moved well away from its start before being placed
        // off screen.
        GameScene.Run(2);

        oldHero.position = new Vector3(-20, 0);
        // A load asked for with SceneManager.LoadScene runs only at the end of a frame. The second
        // frame is then the new scene's first, in which its scripts Start and take one step.
        Application.RunFrame();
        Application.RunFrame();

        // The old scene's objects were destroyed during the reload, so the old Transform tests
        // false.
        Assert.False(oldHero);
        Assert.Equal(start, Hero.position.x, 3);
        Wheelspin wheelspin = Hero.GetComponent<Wheelspin>();
        // The new hero has driven one step.
        Assert.Equal(Mathf.FloorToInt(wheelspin.GetInstantaneousLinearVelocity() * CONSTS.DISTANCE_COEFFICIENT), wheelspin.GetDistanceTraveled());
    }
}
