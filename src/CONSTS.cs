using UnityEngine;

/// <summary>
/// Store all non-configurable settings (that no effect balancing) in this static class.
/// Values MUST BE READONLY. DO NOT ADD SINGLETON INSTANCE.
/// </summary>
public static class CONSTS
{
    public static readonly bool DEBUG_MODE = false;
    /// <summary>
    /// Gravity states are compared as ints; only these two values are used.
    /// </summary>
    public static readonly int GRAVITY_DOWN = 0;
    public static readonly int GRAVITY_UP = 1;
    /// <summary>
    /// Applied as plus or minus this value to the hero Rigidbody2D gravityScale.
    /// </summary>
    public static readonly float GRAVITY_SCALE = 5;
    /// <summary>
    /// Linear speed is stage width divided by this, e.g. width 16 gives 0.8 units per second.
    /// </summary>
    public static readonly float STAGE_TRAVERSAL_TIME_IN_SECONDS = 20; // Given the width of the screen, how many seconds would the hero take to cover the entire stage width?
    public static readonly float HERO_HEIGHT_AS_STAGE_PERCENTAGE = 0.25f; // Percentage of the screen height that the hero should take up
    public static readonly float MAX_ANGULAR_VELOCITY = 5; // Max speed allowed for hero wheel angular velocity
    public static readonly float ACCELERATION_COEFFICIENT = 2; // ln(x^2+1) * some coefficient. Used to calculate angular velocity
    public static readonly float GROUND_HEIGHT_AS_STAGE_PERCENTAGE = 0.1f;
    public static readonly float OBSTACLE_HEIGHT_AS_STAGE_PERCENTAGE = 0.35f;
    public static readonly float ENVIRONMENT_SPAWN_POINT_IN_STAGE_WIDTHS = 2.5f; // multiplies the stage width. Dictates how many widths to the right to spawn more environment objects
    public static readonly float ENVIRONMENT_DESPAWN_POINT_IN_STAGE_WIDTHS = 1.5f; // multiplies the stage width. Dictates how many widths away to the left to despawn environment objects
    public static readonly float SECONDS_BETWEEN_OBSTACLE_SPAWNS = 2;

    /// <summary>
    /// E.g. a collider 2 wide loses 0.38 of width and is offset by -0.19, so the left edge stays
    /// put.
    /// </summary>
    public static readonly float OBSTACLE_COLLIDER_SHIFT_PERCENTAGE_AMOUNT = 0.19f; // collider size is w, shrink the collider from its right edge by this fraction
    public static readonly float DISTANCE_COEFFICIENT = 30; // multiplies distance traveled to create arbitrary score units
}
