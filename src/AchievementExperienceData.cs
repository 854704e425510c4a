using System;

/// <summary>
/// 成就等级表: by achievement level, the experience that completes it and its reward.
/// </summary>
public class AchievementExperienceData : ConfigData<AchievementExperienceData>
{
    public int GetExperience(int level)
    {
        return (int)GetRow(level)["Experience"];
    }

    public PropType GetRewardType(int level)
    {
        return Enum.Parse<PropType>((string)GetRow(level)["Reward"]);
    }
}
