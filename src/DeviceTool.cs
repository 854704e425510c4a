/*
 * Device queries: whether any network is reachable, the application identifier, and the device's
 * unique identifier.
 */
using UnityEngine;

/// <summary>
/// 设备信息
/// </summary>
public class DeviceTool : SingletonBase<DeviceTool>
{
    public bool IsNetworkReachabe()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public string GetPackageName()
    {
        return Application.identifier;
    }

    public string GetUserId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
