using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Rigidbody property references and keep track of game state.
/// </summary>
public class GameController : MonoBehaviour
{
    private CameraHelper _cameraHelper; // shortcut to Camera.main.getComponent<CameraHelper>
    private GroundManager _groundManager;
    private Stage _stage;
    private int _gravityDirection;

    [SerializeField]
    private GameObject _hero; // the player controlled Rigidbody
    private float _heroWidth; // need when scaling ground to match hero width

    [SerializeField]
    private GameObject _environment; // Container Game Object to dynamically load ground and environment objects
    

    private void Start()
    {
        // load refs
        _cameraHelper = Camera.main.GetComponent<CameraHelper>();
        _groundManager = _environment.GetComponent<GroundManager>();
        
        _gravityDirection = CONSTS.GRAVITY_DOWN;    // start with downward gravity
        
        // setup hero metrics and scale uniformly
        ScaleHero();
        
        // dynamically set the stage boundaries
        UpdateStage();
        
        // start hero at left-ish side and on the ground
        float heroStartPointX = _cameraHelper.GetLeft() + (_heroWidth * 3 / 4); // do not start at the very left
        // Places the hero one hero-width above the stage bottom.
        float heroStartPointY = _stage.Bottom + _heroWidth; // split the difference so that the wheels (at heroWidth) touch the ground exactly
        _hero.transform.position = new Vector3(heroStartPointX, heroStartPointY, 0);
        
        // dynamically load the ground to fit the window
        _groundManager.Initialize(_stage);
    }

    // Input check
    private void Update()
    {
        // On Mac and PC, use SPACE to swtich gravity
        if (Input.GetKeyDown("space"))
        {
            SwitchGravityDirection();
        }

        // For mobile, use first-finger tap to trigger
        foreach (Touch touch in Input.touches)
        {
            // Only the first finger's initial contact flips gravity, so holding or multiple
            // fingers do not retoggle.
            if (touch.fingerId == 0 && touch.phase == TouchPhase.Began)
            {
                SwitchGravityDirection();
            }
            
        }
    }

    // frame update. This is likely better in Update or maybe in LateUpdate, but at this stage of the game development, FixedUpdate is fine.
    private void FixedUpdate()
    {
        /*
         * Update state in this respective order:
         * 1. Update stage (must be first-ish because all other calculations depend on stage state)
         * 2. Handle lose conditions
         * 3. Handle player-driven state
         * 4. Ground position
         */
        
        UpdateStage();
        // Runs before movement so a reload happens on the frame the hero crosses the left edge.
        HandleLoseConditions();
        HandleHeroVerticalFlip();

        // Returns 0 once the hero reaches the stage right edge, which makes the ground take the
        // full wheel speed.
        float heroNormalizedDeltaX = MoveHeroForward();

        // update ground and order. Stop the ground at the end of the stage, so that the hero can move forward in real time without losing ground.
        // The heroNormalizedDeltaX will be the amount of force that must be deducted from environment object speed to create the illusion
        // that the hero is moving. This is also what allow game objects to be in local container coordindates.
        _groundManager.UpdateGroundState(_stage, _hero, heroNormalizedDeltaX);
    }

    /// <summary>
    /// Scale the hero game object uniformly to target a height matching a percentage of the current stage height.
    ///
    /// Note: use a child game object relative to the hero Rigidbody component to accurately measure bounds and scale correctly.
    /// Wrap the actual rendering object in a child game object
    /// </summary>
    private void ScaleHero()
    {
        float heroTargetHeight = _cameraHelper.GetStageHeight() * CONSTS.HERO_HEIGHT_AS_STAGE_PERCENTAGE;
        _cameraHelper.ScaleGameObjectUniformlyToTargetHeight(_hero, heroTargetHeight);
        // Measured from the first child's renderer after scaling, so it reflects the final size.
        _heroWidth = _hero.transform.GetChild(0).GetComponent<Renderer>().bounds.size.x;
    }
    
    /// <summary>
    /// Dynamically recalculate expected hero position bounds based on its environment - camera and ground
    /// </summary>
    private void UpdateStage()
    {
        // pad in the the width. The hero should always be in the middle / 1/4 way / etc of the screen
        float stageLeft = _cameraHelper.GetLeft() - _heroWidth / 4;
        float stageRight = _cameraHelper.GetRight() - _heroWidth / 2;

        // Ground height insets both top and bottom, leaving the band between the two ground
        // strips.
        float stageBottom = _groundManager.GetGroundHeight() + _cameraHelper.GetBottom();
        float stageTop = _cameraHelper.GetTop() - _groundManager.GetGroundHeight();

        // Set state
        _stage.Left = stageLeft;
        _stage.Right = stageRight;
        _stage.Bottom = stageBottom;
        _stage.Top = stageTop;
    }

    /// <summary>
    /// Helper function to invert gravity. Set state, then set Rigidbody component.
    /// </summary>
    private void SwitchGravityDirection()
    {
        if (_gravityDirection == CONSTS.GRAVITY_DOWN)
        {
            _gravityDirection = CONSTS.GRAVITY_UP;
            // Negative scale pulls the hero upward.
            _hero.transform.GetComponent<Rigidbody2D>().gravityScale = -CONSTS.GRAVITY_SCALE;
        }
        else
        {
            _gravityDirection = CONSTS.GRAVITY_DOWN;
            _hero.transform.GetComponent<Rigidbody2D>().gravityScale = CONSTS.GRAVITY_SCALE;
        }
    }

    /// <summary>
    /// Vertically flip the hero if its y position is correctly above or below the stage mid-point.
    /// </summary>
    private void HandleHeroVerticalFlip()
    {
        if (_gravityDirection == CONSTS.GRAVITY_DOWN)
        {
            // if the hero is below the camera mid-point, it should be upright
            if (_hero.transform.position.y < _cameraHelper.GetStageMidpoint_y() && _hero.transform.localScale.y < 0)
            {
                // X scale stays positive and is reused as the magnitude for both axes.
                float uprightScale = _hero.transform.localScale.x;
                _hero.transform.localScale = new Vector3(uprightScale, uprightScale, 1);
            }
        }
        else
        {
            if (_hero.transform.position.y > _cameraHelper.GetStageMidpoint_y() && _hero.transform.localScale.y > 0)
            {
                float invertedScale = _hero.transform.localScale.x;
                _hero.transform.localScale = new Vector3(invertedScale, -invertedScale, 1);
            }
        }
    }

    /// <summary>
    /// Using Stage as boundaries, keep moving the hero forward until it reaches the stage's right boundary.
    /// </summary>
    /// <returns>A positive value, of _hero normalized amount that the hero moved this frame, or 0 if it has reached the end of the stage</returns>
    private float MoveHeroForward()
    {
        // Once at the right bound, the hero stops advancing and the world scrolls instead.
        if (_hero.transform.position.x >= _stage.Right)
        {
            return 0;
        }

        float traversalSpeed = _cameraHelper.GetStageWidth() / CONSTS.STAGE_TRAVERSAL_TIME_IN_SECONDS;
        // Uses Time.deltaTime, which inside FixedUpdate equals the fixed step.
        float amountTraversed = traversalSpeed * Time.deltaTime;
        _hero.transform.position = new Vector3(_hero.transform.position.x + amountTraversed, _hero.transform.position.y, _hero.transform.position.z);
        return amountTraversed;
    }

    /// <summary>
    /// Quick, single, destructive lose condition- let the hero slide off the left edge of the stage, then reload game state.
    /// </summary>
    private void HandleLoseConditions()
    {
        if (_hero.transform.position.x < _stage.Left)
        {
            // Reloading the active scene resets all components, including Wheelspin's time-based
            // speed.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name); // reload
        }
    }
}
