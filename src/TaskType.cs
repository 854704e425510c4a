/// <summary>
/// Kinds of task progress; TaskCheckManager.Check treats CityUpgrade apart from every other value.
/// </summary>
public enum TaskType
{
    CityUpgrade,
    CityMaxUpgrade,
}
