/*
 * Plain value type grouping a prefab with its float position, width, velocity and orientation
 * flag.
 */
using UnityEngine;


internal struct WaveInfo
{
    public float OriginPosition;
    public float Width;
    public GameObject Prefab;
    public Vector2 Velocity;
    public bool IsHorizontal;
}
