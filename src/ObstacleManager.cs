using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Handle spawning, traversing, and destroying obstacles.
/// </summary>
public class ObstacleManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _obstaclePrefab;
    
    [SerializeField]
    private GameObject _obstacleContainer;

    private float _lastSpawnTime; // use global elapsed time ref in Time.time for all spawns
    private float _obstacleHeight; // precalculated from Start

    private EnvironmentHelper _environmentHelper;

    // Start is called before the first frame update
    private void Start()
    {
        _environmentHelper = GetComponent<EnvironmentHelper>();
        // Zero start with Time.time means the first spawn happens once the interval has elapsed.
        _lastSpawnTime = 0;

        _obstacleHeight = Camera.main.GetComponent<CameraHelper>().GetStageHeight() * CONSTS.OBSTACLE_HEIGHT_AS_STAGE_PERCENTAGE;
    }

    /// <summary>
    /// Spawn and/or traverse obstacles - If needed.
    /// </summary>
    public void UpdateObstacleState(Stage stage, float amountToMoveLeft)
    {
        // Obstacles move before despawn so culling uses this step's positions.
        _environmentHelper.MoveChildrenInContainerLeft(_obstacleContainer, amountToMoveLeft);
        HandleObstacleSpawns(stage);
        _environmentHelper.DespawnGameObjectsInContainer(_obstacleContainer, stage.Left, stage.Right - stage.Left);
    }

    /// <summary>
    /// Spawn in objects at a cosntant rate dictated by CONSTS.SECONDS_BETWEEN_OBSTACLE_SPAWNS.
    /// </summary>
    private void HandleObstacleSpawns(Stage stage)
    {
        // Interval is measured from the last spawn, not a fixed schedule, so a late step delays
        // the next spawn.
        if (_lastSpawnTime + CONSTS.SECONDS_BETWEEN_OBSTACLE_SPAWNS <= Time.time)
        {
            // Int Range excludes 2, giving an even floor or ceiling choice.
            bool shouldFlip = Random.Range(0, 2) == 1;

            float obstacleSpawnPointX = (stage.Right - stage.Left) * CONSTS.ENVIRONMENT_SPAWN_POINT_IN_STAGE_WIDTHS;

            // Centre is offset by half height so the obstacle rests on the floor or hangs from the
            // ceiling.
            float obstacleSpawnPointY = !shouldFlip ? stage.Bottom + (_obstacleHeight / 2) : stage.Top - (_obstacleHeight / 2);
            
            GameObject obstacle = Instantiate(_obstaclePrefab,
                                             new Vector3(obstacleSpawnPointX, obstacleSpawnPointY),
                                                         transform.rotation, _obstacleContainer.transform);
            
            // Rotation happens before scaling; scale uses bounds, which for 180 degrees matches
            // the unrotated size.
            if (shouldFlip) obstacle.transform.Rotate(new Vector3(0, 0, 180));
            
            Camera.main.GetComponent<CameraHelper>().ScaleGameObjectUniformlyToTargetHeight(obstacle, _obstacleHeight);
            
            // shrink the collider a bit from its right edge.
            Vector2 boxSize = obstacle.GetComponent<BoxCollider2D>().size;
            float offsetAmount = boxSize.x * CONSTS.OBSTACLE_COLLIDER_SHIFT_PERCENTAGE_AMOUNT;
            // Collider size is read after scaling, which already resized it to sprite bounds.
            obstacle.GetComponent<BoxCollider2D>().size = new Vector2(boxSize.x - offsetAmount, boxSize.y);
            obstacle.GetComponent<BoxCollider2D>().offset = new Vector2(-offsetAmount / 2, 0);

            _lastSpawnTime = Time.time;
        }
    }
}
