using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game scene, as a Unity scene file would hold it, built from the real scripts on the engine stand-in.
/// The example and the tests load this very scene.
/// </summary>
public static class GameScene
{
    public const string Name = "Game";

    private static GameObject _groundSegmentPrefab;
    private static GameObject _obstaclePrefab;

    /// <summary>
    /// Make the prefabs (assets, in no scene) and register the scene under Name.
    /// </summary>
    public static void Register()
    {
        _groundSegmentPrefab = new GameObject("Ground Segment");
        _groundSegmentPrefab.AddComponent<SpriteRenderer>();
        _groundSegmentPrefab.AddComponent<BoxCollider2D>();
        _groundSegmentPrefab.AddComponent<GroundSegmentSpritePicker>();

        _obstaclePrefab = new GameObject("Obstacle");
        _obstaclePrefab.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Art/Obstacle");
        _obstaclePrefab.AddComponent<BoxCollider2D>();

        SceneManager.Register(Name, Build);
    }

    /// <summary>
    /// Build the scene's objects; the engine wakes them once all are set.
    /// </summary>
    public static void Build()
    {
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = 5;
        camera.aspect = 16f / 9;
        camera.transform.position = new Vector3(0, 0, -10);
        camera.gameObject.AddComponent<CameraHelper>();

        GameObject hero = new GameObject("Hero");
        hero.AddComponent<Rigidbody2D>().gravityScale = CONSTS.GRAVITY_SCALE;
        hero.AddComponent<BoxCollider2D>();
        hero.AddComponent<Wheelspin>();
        Sprite wheel = Resources.Load<Sprite>("Art/Wheel");
        AddChild(hero, "Body", new Vector3(0, 0)).AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Art/Body");
        AddChild(hero, "Back Wheel", new Vector3(-0.5f, -0.5f)).AddComponent<SpriteRenderer>().sprite = wheel;
        AddChild(hero, "Front Wheel", new Vector3(0.5f, -0.5f)).AddComponent<SpriteRenderer>().sprite = wheel;

        GameObject environment = new GameObject("Environment");
        GroundManager groundManager = environment.AddComponent<GroundManager>();
        ObstacleManager obstacleManager = environment.AddComponent<ObstacleManager>();
        environment.AddComponent<EnvironmentHelper>();
        SetField(groundManager, "_groundSegmentPrefab", _groundSegmentPrefab);
        SetField(groundManager, "_groundContainer", AddChild(environment, "Ground", new Vector3(0, 0)));
        SetField(obstacleManager, "_obstaclePrefab", _obstaclePrefab);
        SetField(obstacleManager, "_obstacleContainer", AddChild(environment, "Obstacles", new Vector3(0, 0)));

        GameController gameController = new GameObject("GameController").AddComponent<GameController>();
        SetField(gameController, "_hero", hero);
        SetField(gameController, "_environment", environment);

        AddCanvas<UICanvas>("Canvas");
        AddCanvas<DebugCanvas>("Debug Canvas");
    }

    /// <returns>The active scene's root object of that name.</returns>
    public static GameObject Find(string name)
    {
        return SceneManager.GetActiveScene().GetRootGameObjects().First(o => o.name == name);
    }

    /// <summary>
    /// Play the given seconds of frames.
    /// </summary>
    public static void Run(double seconds)
    {
        for (long frames = (long)Math.Round(seconds / Time.fixedDeltaTime); frames > 0; frames--)
        {
            Application.RunFrame();
        }
    }

    private static GameObject AddChild(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    /// <summary>
    /// A canvas with the script, its child panel and the panel's child Text.
    /// </summary>
    private static void AddCanvas<T>(string name) where T : MonoBehaviour, new()
    {
        GameObject canvas = new GameObject(name);
        canvas.AddComponent<T>();
        AddChild(AddChild(canvas, "Panel", new Vector3(0, 0)), "Text", new Vector3(0, 0)).AddComponent<Text>();
    }

    /// <summary>
    /// Set a [SerializeField] private field, as Unity's scene loader does.
    /// </summary>
    private static void SetField(Component script, string field, object value)
    {
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
    }
}
