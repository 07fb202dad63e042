using UnityEngine;

/// <summary>
/// Given any sprite renderer, pick a random sprite if none has ben set
/// </summary>
public class GroundSegmentSpritePicker : MonoBehaviour
{
    private void Awake()
    {
        // Add randomization to ground segments that don't have a sprite renderer set
        if (!GetComponent<SpriteRenderer>().sprite)
        {
            // Random.Range with ints excludes the upper bound, so this picks 1 to 4.
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Jungle/Sprites/Ground" + UnityEngine.Random.Range(1,5));
        }
    }
}
