/*
 * Checks, in the running game scene, how CameraHelper scales objects by sprite height, how
 * EnvironmentHelper finds the rightmost child and removes children past a line, and where spawned
 * obstacles are placed. The constructor starts the scene before any test runs, so each test works
 * on live scene objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches that the jobs rest on, in the scene that the example plays.
/// </summary>
public class RuleTests
{
    private readonly CameraHelper _cameraHelper;
    private readonly EnvironmentHelper _environmentHelper;

    /// <summary>
    /// The scene is registered before it is played, and the helpers are looked up only after Play,
    /// from the main camera and the Environment object.
    /// </summary>
    public RuleTests()
    {
        GameScene.Register();
        Application.Play(GameScene.Name);
        _cameraHelper = Camera.main.GetComponent<CameraHelper>();
        _environmentHelper = GameScene.Find("Environment").GetComponent<EnvironmentHelper>();
    }

    /// <summary>
    /// When withSprite is false the renderer holds no sprite, which lets a test mix sprited and
    /// spriteless objects.
    /// </summary>
    private static GameObject Sprited(string name, bool withSprite)
    {
        GameObject o = new GameObject(name);
        o.AddComponent<SpriteRenderer>().sprite = withSprite ? Resources.Load<Sprite>("Art/Body") : null;
        o.AddComponent<BoxCollider2D>();
        return o;
    }

    [Fact]
    public void ScalingUsesTheOwnSpriteElseTheFirstChildsElseLeavesTheObject()
    {
        GameObject own = Sprited("Own", true);
        _cameraHelper.ScaleGameObjectUniformlyToTargetHeight(own, 2);
        Assert.Equal(2, own.transform.localScale.y);
        Assert.Equal(1.5f, own.GetComponent<BoxCollider2D>().size.x);

        GameObject parent = new GameObject("Parent");
        GameObject child = Sprited("Child", true);
        child.transform.parent = parent.transform;
        Sprited("Second", false).transform.parent = parent.transform;
        // The parent has no renderer of its own, so its scale comes from its first child's sprite.
        _cameraHelper.ScaleGameObjectUniformlyToTargetHeight(parent, 0.5f);
        Assert.Equal(0.5f, parent.transform.localScale.x);
        Assert.Equal(1, child.GetComponent<BoxCollider2D>().size.y);

        GameObject bare = new GameObject("Bare");
        _cameraHelper.ScaleGameObjectUniformlyToTargetHeight(bare, 2);
        // With no sprite on the object or any child, the scale is left at its default of 1.
        Assert.Equal(1, bare.transform.localScale.y);
    }

    [Fact]
    public void RightmostChildAndDespawnLine()
    {
        GameObject container = new GameObject("Container");
        Assert.Null(_environmentHelper.GetRightmostTransformInContainer(container));
        // The largest x, 5, sits between the others, so the result cannot come from child order
        // alone.
        foreach (float x in new[] { -33f, 5, -31 })
        {
            Transform child = new GameObject("Child").transform;
            child.parent = container.transform;
            child.position = new Vector3(x, 0);
        }
        Assert.Equal(5, _environmentHelper.GetRightmostTransformInContainer(container).position.x);

        // Left -8 and width 16 put the line at -32.
        _environmentHelper.DespawnGameObjectsInContainer(container, -8, 16);
        // Destroyed objects leave the hierarchy only after a frame runs.
        Application.RunFrame();
        // Only -33 lies left of -32, so it is the one removed.
        Assert.Equal(new[] { 5f, -31 }, container.transform.Cast<Transform>().Select(t => t.position.x));
    }

    [Fact]
    public void ObstaclesStandOnTheFloorOrHangUpsideDownFromTheCeiling()
    {
        // With this seed the first obstacle hangs from the ceiling and the second stands on the floor.
        Random.InitState(1);
        // The scene runs for 4.02 seconds, long enough for both obstacles to appear.
        GameScene.Run(4.02);

        float groundHeight = GameScene.Find("Environment").GetComponent<GroundManager>().GetGroundHeight();
        // The obstacles are the children of the Environment's second child.
        Transform[] obstacles = GameScene.Find("Environment").transform.GetChild(1).Cast<Transform>().ToArray();
        Transform floor = obstacles.Single(t => t.rotation.eulerAngles.z == 0);
        Transform ceiling = obstacles.Single(t => t.rotation.eulerAngles.z == 180);
        // The floor obstacle sits 1.75 above the ground, and the ceiling one mirrors it below the
        // top, each checked to three decimal places.
        Assert.Equal(_cameraHelper.GetBottom() + groundHeight + 1.75f, floor.position.y, 3);
        Assert.Equal(_cameraHelper.GetTop() - groundHeight - 1.75f, ceiling.position.y, 3);
    }
}
