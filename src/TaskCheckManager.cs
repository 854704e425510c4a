/// <summary>
/// 主线任务检测: records the progress that the player's state now shows.
/// </summary>
public class TaskCheckManager : SingletonBase<TaskCheckManager>
{
    public void Check(TaskType type, int count)
    {
        PlayerData playerData = PlayerData.Instance;
        int progress = type == TaskType.CityUpgrade ? playerData.GetCityTotalLevel() : playerData.MaxCityIndex + 1;
        PlayerTaskData.Instance.SetTaskProgress(type, progress);
    }
}
