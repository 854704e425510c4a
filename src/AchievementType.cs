/// <summary>
/// Achievement kinds; their names are the keys of the achievement counts.
/// </summary>
public enum AchievementType
{
    MaxScore,
    CityUpgradeCount,
}
