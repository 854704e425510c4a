/// <summary>
/// Keys for TrackPointMgr's red-dot states; two values, numbered 0 and 1.
/// </summary>
public enum TrackPointType
{
    MainFreeToy,
    ScorePanelFreeToy,
}
