using Newtonsoft.Json;
using System;
using System.Collections.Generic;

/// <summary>
/// Achievement save: the achievement level and experience, and per achievement type (by name) its
/// claimed level and its count.
/// </summary>
public class PlayerAchievementData : IJsonData<PlayerAchievementData>
{
    public AchievementDataParam achievementData;

    public Action<int> LevelChange; //成就等级改变

    public Action<int> ExperienceChange; //成就经验改变

    public PlayerAchievementData()
    {
        var data = InitData(typeof(PlayerAchievementData).Name, true, false);
        achievementData = JsonConvert.DeserializeObject<AchievementDataParam>(data);
    }

    public int Level
    {
        get => achievementData.level;
        set
        {
            achievementData.level = value;
            LevelChange?.Invoke(value);
        }
    }

    public int Experience
    {
        get => achievementData.experience;
        set
        {
            achievementData.experience = value;
            ExperienceChange?.Invoke(value);
        }
    }

    public int GetLevel(string type)
    {
        achievementData.levelDic.TryGetValue(type, out int level);
        return level;
    }

    public int GetCount(string type)
    {
        achievementData.countDic.TryGetValue(type, out int count);
        return count;
    }

    public void SetCount(string type, int count)
    {
        achievementData.countDic[type] = count;
    }

    /// <summary>
    /// Claims the type's next level and adds its experience. Reaching the level's threshold raises
    /// Level and carries the rest; at the top level experience keeps adding up.
    /// </summary>
    public void Claim(string type, int experience)
    {
        achievementData.levelDic[type] = GetLevel(type) + 1;
        int threshold = AchievementExperienceData.Instance.GetExperience(Level);
        if (Experience + experience >= threshold && Level < AchievementExperienceData.Instance.GetDataRow())
        {
            Experience += experience - threshold;
            Level++;
        }
        else
        {
            Experience += experience;
        }
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(achievementData));
    }
}

[Serializable]
public class AchievementDataParam
{
    public int level = 1; //成就等级
    public int experience; //成就经验
    public Dictionary<string, int> levelDic = new Dictionary<string, int>(); //各成就已领取等级
    public Dictionary<string, int> countDic = new Dictionary<string, int>(); //各成就进度
}
