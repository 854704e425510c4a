using UnityEngine;

/// <summary>
/// 玩家控制: the runner.
/// </summary>
public class PlayerController : SingletonMonoBehaviour<PlayerController>
{
    //复活，继续跑
    public void Reborn()
    {
        GameData.Instance.IsPause = false;
        Debug.Log("Player: reborn");
    }
}
