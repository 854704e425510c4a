/*
 * Keeps free-toy progress counts per FreeToyType, a draw count and an accumulated wheel value,
 * loaded from stored JSON on construction and written back by SaveData.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class PlayerFreeToyData : IJsonData<PlayerFreeToyData>
{
    public FreeToyDataParam freeToyData;

    public PlayerFreeToyData()
    {
        var data = InitData(typeof(PlayerFreeToyData).Name, true, false);
        freeToyData = JsonConvert.DeserializeObject<FreeToyDataParam>(data);
    }

    public int GetToyProgressCount(FreeToyType freeToyType)
    {
        int count = 0;
        // TryGetValue leaves count at 0 when the type has no entry yet.
        freeToyData.toyProgressDic.TryGetValue(freeToyType, out count);
        return count;
    }

    public void AddToyProgressCount(FreeToyType freeToyType, int count)
    {
        // Creates the entry on the first add, so later reads and reductions find it.
        if (freeToyData.toyProgressDic.ContainsKey(freeToyType))
        {
            freeToyData.toyProgressDic[freeToyType] += count;
        }
        else
        {
            freeToyData.toyProgressDic.Add(freeToyType, count);
        }
    }

    public void ReduceToyPregressCount(FreeToyType freeToyType, int count)
    {
        // Subtracts only when the stored count covers the whole amount. Stored 3 with count 5
        // stays 3, and a type with no entry stays absent.
        if (freeToyData.toyProgressDic.ContainsKey(freeToyType) && freeToyData.toyProgressDic[freeToyType] >= count)
        {
            freeToyData.toyProgressDic[freeToyType] -= count;
        }
    }

    public int DrawCount
    {
        get => freeToyData.drawCount;
        set
        {
            freeToyData.drawCount = value;
            // Each write also turns both free-toy track points on when draws remain, and off at 0
            // or below.
            TrackPointMgr.Instance.SetTrackPoint(TrackPointType.MainFreeToy, freeToyData.drawCount > 0);
            TrackPointMgr.Instance.SetTrackPoint(TrackPointType.ScorePanelFreeToy,
                freeToyData.drawCount > 0);
        } 
    }

    public int WheelPlay_Accumulate
    {
        get => freeToyData.wheelPlay_Accumulate;
        set => freeToyData.wheelPlay_Accumulate = value;
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(freeToyData));
    }
}

[Serializable]
public class FreeToyDataParam
{
    public int drawCount; //当前限时盲盒抽奖次数
    public int wheelPlay_Accumulate; //Toy工具人 累积的值
    public Dictionary<FreeToyType, int> toyProgressDic = new Dictionary<FreeToyType, int>();
}
