/*
 * Ends a run by counting it, keeping the higher of the saved record and the rounded score, then
 * saving.
 */
using UnityEngine;

/// <summary>
/// 游戏流程控制
/// </summary>
public class GameController : SingletonBase<GameController>
{
    //结束本局：记录次数和最高分并存档
    public void GameEnd()
    {
        PlayerData.Instance.GameCount++;
        PlayerData.Instance.ScoreRecord = Mathf.Max(PlayerData.Instance.ScoreRecord, Mathf.RoundToInt(GameData.Instance.ScoreCount));
        PlayerData.Instance.SaveData();
    }
}
