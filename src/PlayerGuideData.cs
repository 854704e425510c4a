using Newtonsoft.Json;
using System;

/// <summary>
/// 引导存档. Its content belongs to parts of the game outside these scripts; only SaveData is called here.
/// </summary>
public class PlayerGuideData : IJsonData<PlayerGuideData>
{
    public GuideDataParam guideData;

    public PlayerGuideData()
    {
        var data = InitData(typeof(PlayerGuideData).Name, true, false);
        guideData = JsonConvert.DeserializeObject<GuideDataParam>(data);
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(guideData));
    }
}

[Serializable]
public class GuideDataParam
{
}
