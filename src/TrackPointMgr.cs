using System.Collections.Generic;

/// <summary>
/// 红点管理: the red-dot state of each track point.
/// </summary>
public class TrackPointMgr : SingletonMonoBehaviour<TrackPointMgr>
{
    public Dictionary<TrackPointType, bool> pointStates = new Dictionary<TrackPointType, bool>();

    public void SetTrackPoint(TrackPointType type, bool isOn)
    {
        pointStates[type] = isOn;
    }
}
