using Newtonsoft.Json;
using System;

/// <summary>
/// 设置存档. Its content belongs to parts of the game outside these scripts; only SaveData is called here.
/// </summary>
public class PlayerSettingData : IJsonData<PlayerSettingData>
{
    public SettingDataParam settingData;

    public PlayerSettingData()
    {
        var data = InitData(typeof(PlayerSettingData).Name, true, false);
        settingData = JsonConvert.DeserializeObject<SettingDataParam>(data);
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(settingData));
    }
}

[Serializable]
public class SettingDataParam
{
}
