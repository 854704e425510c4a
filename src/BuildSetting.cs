/*
 * Build settings filled at construction from the BuildSetting text asset's JSON, including the
 * server base URL.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 打包配置, read from Resources/BuildSetting.json.
/// </summary>
public class BuildSetting : SingletonBase<BuildSetting>
{
    public bool isOpenFreeToy;
    public string serverUrl;

    public BuildSetting()
    {
        JsonConvert.PopulateObject(Resources.Load<TextAsset>("BuildSetting").text, this);
    }
}
