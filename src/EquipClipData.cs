using System.Collections.Generic;

/// <summary>
/// 机械部件表: ids 1-12 are plane parts, 17-25 wing parts; Index is machine number then part number.
/// </summary>
public class EquipClipData : ConfigData<EquipClipData>
{
    public List<string> CanDrawIds()
    {
        return GetIDList().ConvertAll(id => id.ToString());
    }

    public string GetIndex(int id)
    {
        return (string)GetRow(id)["Index"];
    }
}
