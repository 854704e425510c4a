/// <summary>
/// 城市升级表: one row a city, ID = city index + 1.
/// </summary>
public class CityUpgradeData : ConfigData<CityUpgradeData>
{
    public int GetCityCount()
    {
        return GetDataRow();
    }

    public int GetBuildingCount(int cityIndex)
    {
        return (int)GetRow(cityIndex + 1)["BuildingCount"];
    }

    public int GetTotalLevel(int cityIndex)
    {
        return (int)GetRow(cityIndex + 1)["TotalLevel"];
    }
}
