using UnityEngine;

/// <summary>
/// 路段: one section of the runner's road.
/// </summary>
public class RoadBase : MonoBehaviour
{
    public int sectionId;
}
