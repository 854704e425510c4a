using UnityEngine;

/// <summary>
/// 游戏启动: the behaviour the start scene carries.
/// </summary>
public class GameStart : MonoBehaviour
{
    private void Start()
    {
        //加载存档
        _ = PlayerData.Instance;
        UIManager.Instance.Init();
    }
}
