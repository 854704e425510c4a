/*
 * Holds the player's daily task record, loaded from stored JSON when constructed and written back
 * only when SaveData is called. Tasks live in a list inside DailyTaskDataParam and can be reached
 * either by list position or by taskId, so most operations come in an index form and an Id form.
 * Setters that change a task or the current task index raise TaskInfoChange. Its argument is the
 * new TaskIndex, a list index, or a task id, depending on which setter fired it, so a listener has
 * to know the source.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class PlayerDailyTaskData : IJsonData<PlayerDailyTaskData>
{
    public DailyTaskDataParam dailyTaskData;
    public Action<int> TaskInfoChange;

    public PlayerDailyTaskData()
    {
        var data = InitData(typeof(PlayerDailyTaskData).Name, true, false);
        dailyTaskData = JsonConvert.DeserializeObject<DailyTaskDataParam>(data);
    }

    public int TaskIndex
    {
        get => dailyTaskData.taskIndex;
        set
        {
            dailyTaskData.taskIndex = value;
            TaskInfoChange?.Invoke(value);
        }
    }

    /// <summary>
    /// Clears without raising TaskInfoChange, so listeners are not told the list emptied, and
    /// TaskIndex keeps its old value.
    /// </summary>
    public void ClearTaskList()
    {
        dailyTaskData.taskList.Clear();
    }

    public int GetTaskId(int index)
    {
        return dailyTaskData.taskList[index].taskId;
    }

    public void AddTaskInfo(DailyTaskInfo taskInfo)
    {
        dailyTaskData.taskList.Add(taskInfo);
    }

    public void SetTaskInfo(int index, DailyTaskInfo taskInfo)
    {
        dailyTaskData.taskList[index] = taskInfo;
        TaskInfoChange?.Invoke(index);
    }

    public int GetTaskCount(int index)
    {
        return dailyTaskData.taskList[index].taskCount;
    }

    /// <summary>
    /// Searches by task id and returns the first match's count. An id that no task carries yields
    /// 0, which looks the same as a task with no progress.
    /// </summary>
    public int GetTaskCountId(int id)
    {
        for (int i = 0; i < dailyTaskData.taskList.Count; i++)
        {
            if (dailyTaskData.taskList[i].taskId == id)
            {
                return dailyTaskData.taskList[i].taskCount;
            }
        }

        return 0;
    }

    /// <summary>
    /// Uses the same first-match search as GetTaskCountId. An unknown id gives 0 here, not the -1 a
    /// new DailyTaskInfo starts with.
    /// </summary>
    public int GetSceneIndexById(int id)
    {
        for (int i = 0; i < dailyTaskData.taskList.Count; i++)
        {
            if (dailyTaskData.taskList[i].taskId == id)
            {
                return dailyTaskData.taskList[i].sceneIndex;
            }
        }

        return 0;
    }

    /// <summary>
    /// Index-based counterpart of AddTaskCountId. For example, count 2 at index 1 plus addCount 3
    /// stores 5 and raises TaskInfoChange(1); an index outside the list throws from the List
    /// indexer.
    /// </summary>
    public void AddTaskCount(int index, int addCount)
    {
        int count = GetTaskCount(index);
        SetTaskCount(index, count + addCount);
    }

    /// <summary>
    /// If no task has this id, the read gives 0 and SetTaskCountId then finds nothing to update, so
    /// the call has no effect and raises no event.
    /// </summary>
    public void AddTaskCountId(int id, int addCount)
    {
        int count = GetTaskCountId(id);
        SetTaskCountId(id, count + addCount);
    }

    /// <summary>
    /// Updates every task with this id, not just the first, and raises TaskInfoChange once per
    /// match with the id as its argument.
    /// </summary>
    public void SetTaskCountId(int id, int taskCount)
    {
        for (int i = 0; i < dailyTaskData.taskList.Count; i++)
        {
            if (dailyTaskData.taskList[i].taskId == id)
            {
                dailyTaskData.taskList[i].taskCount = taskCount;
                TaskInfoChange?.Invoke(id);
            }
        }
    }

    public void SetTaskCount(int index, int taskCount)
    {
        dailyTaskData.taskList[index].taskCount = taskCount;
        TaskInfoChange?.Invoke(index);
    }

    public int GetTargetCount(int index)
    {
        return dailyTaskData.taskList[index].targetCount;
    }

    public DateTime CreateTime
    {
        get => dailyTaskData.createTime;
        set => dailyTaskData.createTime = value;
    }

    public int RefreshCount
    {
        get => dailyTaskData.refreshCount;
        set => dailyTaskData.refreshCount = value;
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(dailyTaskData));
    }
}

[Serializable]
public class DailyTaskDataParam
{
    public int refreshCount;
    public int taskIndex;
    public DateTime createTime = DateTime.MinValue;
    public List<DailyTaskInfo> taskList = new List<DailyTaskInfo>();
}

[Serializable]
public class DailyTaskInfo
{
    public int taskId = 1;
    public int taskCount;
    public int targetCount;
    public int sceneIndex = -1;
}
