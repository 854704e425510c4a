/// <summary>
/// 本局数据: the state of the run being played.
/// </summary>
public class GameData : SingletonBase<GameData>
{
    public float ScoreCount { get; set; }
    public bool IsPause { get; set; }
}
