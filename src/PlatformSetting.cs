using UnityEngine;

/// <summary>
/// 平台接口: there is no toast outside the phone, so the text is logged.
/// </summary>
public class PlatformSetting : SingletonBase<PlatformSetting>
{
    public void ShowToast(string text)
    {
        Debug.Log("Toast: " + text);
    }
}
