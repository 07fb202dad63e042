using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mananger orchestrator in control of ground state and response.
/// Ground segments are placed below stage.Bottom and, rotated, above stage.Top.
/// </summary>
public class GroundManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _groundSegmentPrefab;

    [SerializeField]
    private GameObject _groundContainer;

    private EnvironmentHelper _environmentHelper;
    
    /// <summary>
    /// Fixed at startup from camera height; a resize does not change it.
    /// </summary>
    private float _groundHeight; // calculate once on initial scale. Thereafter, the ground can be moved
    private float _groundWidth; // Grab from the prefab not instance

    private float _lastObstacleInstantiationTime;

    private void Awake()
    {
        /*
         * Do all precalculations before Start
         */
         
        //scale ground height to be a certain percentage of the screen 
        _groundHeight = Camera.main.GetComponent<CameraHelper>().GetStageHeight() * CONSTS.GROUND_HEIGHT_AS_STAGE_PERCENTAGE;
        
        // temporarily instantiate 1 ground to grab width
        GameObject groundSegment = Instantiate(_groundSegmentPrefab);
        Camera.main.GetComponent<CameraHelper>().ScaleGameObjectUniformlyToTargetHeight(groundSegment, _groundHeight);
        // Reads the root SpriteRenderer, so the ground prefab must carry one on its root.
        _groundWidth = groundSegment.GetComponent<SpriteRenderer>().bounds.size.x;
        Destroy(groundSegment);
    }

    private void Start()
    {
        _environmentHelper = GetComponent<EnvironmentHelper>();
    }

    /// <summary>
    /// Spawn or despawn ground, using hero as anchor and constant, to create the illusion that the hero is in an infinitely generating world.
    /// At its core, this is a Super Mario-style camera. One difference is that the hero gets the full cut because the world is basically his to run on.
    /// </summary>
    /// <param name="stage">Play area in Unity metrics</param>
    /// <param name="hero">Keeps track of physics object state from Wheelspin.cs and moves ground accordingly</param>
    /// <param name="deductionAmount">Amount to deduct from traversalSpeed to create illusion that hero is moving. Keeps all environment objects confined to local coordinates</param>
    public void UpdateGroundState(Stage stage, GameObject hero, float deductionAmount)
    {
        // In order to create the illusion that the hero is moving, I have to move the ground left at the same rate.
        // I previously left the hero still and moved the ground; this worked, but I seemed to lose precision the further right I went,
        // unless I constantly shifted the hero over to 0 or just deleted objects that were behind. I opted to move the hero forward as
        // expected, and move the ground left, for consisent precision at all coordinates.
        
        // Determine how much the ground must be moved left to accommodate hero moving forward from the wheels' linear velocity
        float groundMoveAmount = hero.GetComponent<Wheelspin>().GetInstantaneousLinearVelocity() - deductionAmount;
        
        // Move the ground
        _environmentHelper.MoveChildrenInContainerLeft(_groundContainer, groundMoveAmount);
        
        // Spawning runs after the move so the rightmost check sees current positions.
        HandleGroundSegmentSpawns(stage);
        
        // Wait until segments are too far off screen and destroy them - after the move function above or destroy in Update.
        // Note: GameObject.Destroy will be called after Update already finished
        _environmentHelper.DespawnGameObjectsInContainer(_groundContainer, stage.Left, stage.Right - stage.Left);
        
        // Calculate deduction and move down and spawn any obstacles
        // The _groundContainer movement functions will trump the obstacle mover, but the ground mover uses the wrong
        // ref frame to calculate the proper anchor deduction amount. ObstacleManager has its own internal container
        // but is called from GroundManager since it also mamages obstacles
        gameObject.GetComponent<ObstacleManager>().UpdateObstacleState(stage, groundMoveAmount);
    }

    /// <summary>
    /// Calls the desired number of instantiations of the ground prefab to fill the initial screen.
    /// </summary>
    public void Initialize(Stage stage)
    {
        // fill in left to right
        for (int i = 0; i * _groundWidth < Camera.main.GetComponent<CameraHelper>().GetStageWidth() * CONSTS.ENVIRONMENT_SPAWN_POINT_IN_STAGE_WIDTHS; i++)
        {
            // First tile's centre sits half a tile left of stage left so the leftmost edge is
            // covered.
            InstantiateTopBottomGroundSegmentsAtPosition(stage.Left - _groundWidth / 2 + (i * _groundWidth), stage);
        }
    }

    /// <summary>
    /// Check if ground has been spawned to the desired amount of off-screen distance, continuing until it has.
    /// </summary>
    /// <param name="stage">Play area, in Unity measurement </param>
    private void HandleGroundSegmentSpawns(Stage stage)
    {
        Transform rightmostTerrain = _environmentHelper.GetRightmostTransformInContainer(_groundContainer);

        // Check if there is anything to spawn after
        if (rightmostTerrain)
        {
            // spawn objects until we have reliably loaded end
            float rightX = rightmostTerrain.position.x;

            // Threshold is a width multiple, not offset by stage.Left, so it matches the spawn x
            // used in ObstacleManager.
            while (rightX < (stage.Right - stage.Left) * CONSTS.ENVIRONMENT_SPAWN_POINT_IN_STAGE_WIDTHS)
            {
                // instantiate new ground
                InstantiateTopBottomGroundSegmentsAtPosition(rightX + _groundWidth, stage);
                // Each iteration adds one tile, so the loop ends even after a large gap.
                rightX += _groundWidth;
            }
        }
        else
        {
            // then fill it in with new objects
            Initialize(stage);
        }
    }

    /// <summary>
    /// Instantiate a ground prefab to the top and bottom of the stage
    /// </summary>
    /// <param name="x">Position to instantiate on the x axis</param>
    private void InstantiateTopBottomGroundSegmentsAtPosition(float x, Stage stage)
    {
        // Placed half a ground height below stage bottom so its top edge aligns with the stage
        // floor.
        GameObject groundSegment = Instantiate(_groundSegmentPrefab,
            new Vector3(x, stage.Bottom - _groundHeight / 2),
            transform.rotation, _groundContainer.transform);
        
        GameObject invertedGroundSegment = Instantiate(_groundSegmentPrefab,
            new Vector3(x, stage.Top + _groundHeight / 2),
            transform.rotation, _groundContainer.transform);

        // Rotated 180 degrees so the ceiling strip faces downward.
        invertedGroundSegment.transform.Rotate(new Vector3(0, 0, 180));

        // must re-scale because they are individually instantiated. _groundSegment was only used as reference for initial values.
        Camera.main.GetComponent<CameraHelper>().ScaleGameObjectUniformlyToTargetHeight(invertedGroundSegment, _groundHeight);
        Camera.main.GetComponent<CameraHelper>().ScaleGameObjectUniformlyToTargetHeight(groundSegment, _groundHeight);
    }

    public float GetGroundHeight()
    {
        return _groundHeight;
    }
}
