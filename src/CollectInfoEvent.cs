using UnityEngine;

/// <summary>
/// 埋点: logs each event with its key/value pairs in place of the analytics services.
/// </summary>
public static class CollectInfoEvent
{
    public enum EventType
    {
        FirstPlayGameAndStart,
        ReYun,
        PlayerArriveNewCity,
        UI_Rank,
        Level_Reborn_ADClick,
        Level_Reborn_AD,
        Level_Reborn_Money,
    }

    public enum TrackType
    {
        event_1,
        event_11,
        event_12,
    }

    public static void SendEvent(EventType eventType, params string[] args)
    {
        string pairs = "";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            pairs += $" {args[i]}={args[i + 1]}";
        }

        Debug.Log("Event: " + eventType + pairs);
    }
}
