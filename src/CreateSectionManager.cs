using UnityEngine;

/// <summary>
/// 路段生成: lays the road sections of the run; a run starts on section 1.
/// </summary>
public class CreateSectionManager : SingletonMonoBehaviour<CreateSectionManager>
{
    private RoadBase curRoad;

    protected override void Awake()
    {
        base.Awake();
        curRoad = new GameObject("Section1").AddComponent<RoadBase>();
        curRoad.sectionId = 1;
        curRoad.transform.SetParent(transform);
    }

    /// <summary>
    /// The section the player is on.
    /// </summary>
    public RoadBase GetCurRoad()
    {
        return curRoad;
    }
}
