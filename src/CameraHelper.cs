using UnityEngine;

/// <summary>
/// Device to handle calculations based on camera state.
/// </summary>
public class CameraHelper : MonoBehaviour
{
    private float _left;
    private float _right;
    private float _top;
    private float _bottom;

    /// <summary>
    /// Calculate camera boundaries once on load.
    /// </summary>
    private void Awake()
    {
        // Bounds are sampled once in Awake, so a later camera move, zoom or resize is not
        // reflected in any getter.
        _left = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0)).x;
        _right = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0)).x;
        _top = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0)).y;
        _bottom = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0)).y;
    }

    /// <returns> The left-most visible world coordinate away from the origin. Can be negative or positive.</returns>
    public float GetLeft()
    {
        return _left;
    }

    /// <returns> The right-most visible world coordinate away from the origin. Can be negative or positive.</returns>
    public float GetRight()
    {
        return _right;
    }

    /// <returns> The top-most visible world coordinate away from the origin. Can be negative or positive.</returns>
    public float GetTop()
    {
        return _top;
    }

    /// <returns> The bottom-most visible world coordinate away from the origin. Can be negative or positive.</returns>
    public float GetBottom()
    {
        return _bottom;
    }

    /// <returns>Read-only. The currently visible game area's width in Unity metrics.</returns>
    public float GetStageWidth()
    {
        return _right - _left;
    }
    
    /// <returns>Read-only. The currently visible game area's height in Unity metrics.</returns>
    public float GetStageHeight()
    {
        return _top - _bottom;
    }
    
    /// <returns>
    /// Read-only. The horizontal mid-point of the camera's visible area.
    /// Note, this is implemented the same as GetStageMidpoint_y and assumes that the camera's origin is at world (0,0)
    /// </returns>
    public float GetStageMidpoint_x()
    {
        return GetStageWidth() / 2 + _left;
    }
    
    /// <returns>
    /// Read-only. The vertical mid-point of the camera's visible area.
    /// Note, this is implemented the same as GetStageMidpoint_x and assumes that the camera's origin is at world (0,0)
    /// </returns>
    public float GetStageMidpoint_y()
    {
        return GetStageHeight() / 2 + _bottom;
    }

    /// <summary>
    /// Given any game object, scale it properly so that its height (and, implicitly, width) match with a known amount.
    /// </summary>
    /// <param name="o">Game object to scale</param>
    /// <param name="finalHeight">Height to scale to, in Unity measurement units, as though it were still attached to a Sprite. </param>
    public void ScaleGameObjectUniformlyToTargetHeight(GameObject o, float finalHeight)
    {
        float width;
        float height;
        Transform spriteChild = null;

        // Only the first child is considered when the object itself has no SpriteRenderer.
        if (o.transform.childCount > 0) spriteChild = o.transform.GetChild(0);

        if (o.GetComponent<SpriteRenderer>())
        {
            width = o.GetComponent<SpriteRenderer>().bounds.size.x;
            height = o.GetComponent<SpriteRenderer>().bounds.size.y;
        }
        else if (spriteChild)
        {
            // The first child is assumed to carry a SpriteRenderer; one without it fails here.
            width = spriteChild.GetComponent<SpriteRenderer>().bounds.size.x;
            height = spriteChild.GetComponent<SpriteRenderer>().bounds.size.y;
        }
        else
        {
            // Objects with no sprite on themselves or their first child are left unscaled.
            return;
        }
        
        // Uniform factor from current rendered height, e.g. 2 units tall with target 0.5 gives
        // 0.25. A zero height makes this infinite.
        float ratio = finalHeight / height;

        BoxCollider2D box = null;
        if (o.GetComponent<BoxCollider2D>())
        {
            box = o.GetComponent<BoxCollider2D>();
        }
        else if (spriteChild && spriteChild.GetComponent<BoxCollider2D>())
        {
            box = spriteChild.GetComponent<BoxCollider2D>();
        }

        if (box)
        {
            // Collider size is set from world bounds before the new scale is applied, so the
            // collider scales along with the sprite.
            box.size = new Vector2(width, height);
        }
        
        // Z stays 1 so a 2D sprite is not flattened in depth.
        o.transform.localScale = new Vector3(ratio, ratio, 1);
    }
}
