/// <summary>
/// 成就检测: MaxScore keeps the highest value, the other types add.
/// </summary>
public class AchievementCheckManager : SingletonBase<AchievementCheckManager>
{
    public void Check(AchievementType type, int value)
    {
        PlayerAchievementData achievementData = PlayerAchievementData.Instance;
        string typeName = type.ToString();
        int count = achievementData.GetCount(typeName);
        achievementData.SetCount(typeName, type == AchievementType.MaxScore ? System.Math.Max(count, value) : count + value);
    }
}
