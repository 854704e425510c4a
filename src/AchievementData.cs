/// <summary>
/// 成就表: each row an achievement of one AchievementType, with one target count a level.
/// </summary>
public class AchievementData : ConfigData<AchievementData>
{
    public string GetAchievementType(int id)
    {
        return (string)GetRow(id)["Type"];
    }

    public string GetName(int id)
    {
        return (string)GetRow(id)["Name"];
    }

    /// <summary>
    /// The achievement experience each claim of this achievement gives.
    /// </summary>
    public int GetExperience(int id)
    {
        return (int)GetRow(id)["Experience"];
    }

    public int[] GetTargetCountArr(int id)
    {
        return GetRow(id)["TargetCount"].ToObject<int[]>();
    }

    public int GetMaxLevel(int id)
    {
        return GetTargetCountArr(id).Length;
    }
}
