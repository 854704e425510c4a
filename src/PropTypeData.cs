/// <summary>
/// 道具表: name and icon of each PropType that is not a part, by its value.
/// </summary>
public class PropTypeData : ConfigData<PropTypeData>
{
    public string GetName(int id)
    {
        return (string)GetRow(id)["Name"];
    }

    public string GetIconName(int id)
    {
        return (string)GetRow(id)["Icon"];
    }
}
