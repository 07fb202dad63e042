using UnityEngine;

/// <summary>
/// Struct to hold game boundary information based on stage state.
///
/// Note, coordinates are stored in Unity metrics.
/// </summary>
public struct Stage
{
    public float Top;
    public float Right;
    public float Bottom;
    public float Left;
}
