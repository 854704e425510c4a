using Newtonsoft.Json;
using System;

/// <summary>
/// 宝箱存档. Its content belongs to parts of the game outside these scripts; only SaveData is called here.
/// </summary>
public class PlayerTreasureData : IJsonData<PlayerTreasureData>
{
    public TreasureDataParam treasureData;

    public PlayerTreasureData()
    {
        var data = InitData(typeof(PlayerTreasureData).Name, true, false);
        treasureData = JsonConvert.DeserializeObject<TreasureDataParam>(data);
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(treasureData));
    }
}

[Serializable]
public class TreasureDataParam
{
}
