/*
 * Keeps each TaskType's main-task progress in a JSON save. Setting a progress value raises
 * TaskProgressChange with the type, and ClearEvent removes every subscriber. The save is written
 * only when SaveData is called.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

/// <summary>
/// Main task save: the progress of each TaskType.
/// </summary>
public class PlayerTaskData : IJsonData<PlayerTaskData>
{
    public TaskDataParam taskData;

    public Action<TaskType> TaskProgressChange; //主线任务进度改变

    public PlayerTaskData()
    {
        var data = InitData(typeof(PlayerTaskData).Name, true, false);
        taskData = JsonConvert.DeserializeObject<TaskDataParam>(data);
    }

    public int GetTaskProgress(TaskType type)
    {
        // A type with no entry yet reads as progress 0.
        taskData.progressDic.TryGetValue(type, out int progress);
        return progress;
    }

    public void SetTaskProgress(TaskType type, int progress)
    {
        taskData.progressDic[type] = progress;
        TaskProgressChange?.Invoke(type);
    }

    public void ClearEvent()
    {
        TaskProgressChange = null;
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(taskData));
    }
}

[Serializable]
public class TaskDataParam
{
    public Dictionary<TaskType, int> progressDic = new Dictionary<TaskType, int>(); //主线任务进度
}
