/// <summary>
/// 每日任务类型. The value is the id of the daily task it counts for.
/// </summary>
public enum DailyTaskType
{
    CityUpgrade = 1,
}
