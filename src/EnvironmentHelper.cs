using UnityEngine;

/// <summary>
/// Device to help spawn or otherwise move around game objects in the environment.
/// </summary>
public class EnvironmentHelper : MonoBehaviour
{
    /// <summary>
    /// Get rid of objects that are far off-screen.
    /// </summary>
    /// <param name="container">Objects in this container are culled</param>
    /// <param name="stageLeft">Left edge of the stage in Unity metrics</param>
    /// <param name="stageWidth">Stage width in Unity metrics</param>
    public void DespawnGameObjectsInContainer(GameObject container, float stageLeft, float stageWidth)
    {
        // E.g. left -8 and width 16 put the cull line at -32.
        float despawnPoint = stageLeft - stageWidth * CONSTS.ENVIRONMENT_DESPAWN_POINT_IN_STAGE_WIDTHS;

        foreach (Transform t in container.transform)
        {
            // destroy objects that are X widths behind the left edge of the stage
            if (t.position.x < despawnPoint)
            {
                // Destroy is deferred to end of frame, so removing children inside this loop does
                // not disturb the iteration.
                Destroy(t.gameObject);
            }
        }
    }

    /// <summary>
    /// Move all objects in a container game object to the left, so that the hero remains stationary.
    /// </summary>
    /// <param name="container">Container to move all objects in</param>
    /// <param name="amount">Amount, in Unity measurements, to move left</param>
    public void MoveChildrenInContainerLeft(GameObject container, float amount)
    {
        foreach (Transform t in container.transform)
        {
            float newX = t.transform.position.x - amount;
            // Z is dropped to 0 by the two-component constructor.
            t.position = new Vector3(newX, t.transform.position.y);
        }
    }
    
    /// <summary>
    /// Get the right-most transform in a container with respect to its world position on the x scale.
    /// Note, this is NOT with respect to position within the container.
    /// </summary>
    /// <param name="container"></param>
    /// <returns>The right-most transform or null if container is empty</returns>
    public Transform GetRightmostTransformInContainer(GameObject container)
    {
        Transform rightmostTransform = null;

        foreach (Transform t in container.transform)
        {
            // Need a baseline!
            if (rightmostTransform == null)
            {
                // The first child becomes the baseline; ties keep the earlier child.
                rightmostTransform = t;
                continue;
            }

            // World position is compared, so nested offsets or a moved container still rank
            // correctly.
            if (t.position.x > rightmostTransform.position.x)
            {
                rightmostTransform = t;
            }
        }

        return rightmostTransform;
    }
}
