using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 打包设置: Resources/BuildSetting.json.
/// </summary>
public class BuildSetting
{
    public static BuildSetting Instance { get; } = JsonConvert.DeserializeObject<BuildSetting>(Resources.Load<TextAsset>("BuildSetting").text);

    public bool isOpenFreeToy;
    public string serverUrl;
}
