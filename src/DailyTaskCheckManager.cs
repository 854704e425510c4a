/// <summary>
/// 每日任务检测: adds to the daily task whose id is the type's value.
/// </summary>
public class DailyTaskCheckManager : SingletonBase<DailyTaskCheckManager>
{
    public void Check(DailyTaskType type, int count)
    {
        PlayerDailyTaskData.Instance.AddTaskCountId((int)type, count);
    }
}
