using Newtonsoft.Json;
using System;

/// <summary>
/// 现金转盘存档. Its content belongs to parts of the game outside these scripts; only SaveData is called here.
/// </summary>
public class PlayerCashTurnTableData : IJsonData<PlayerCashTurnTableData>
{
    public CashTurnTableDataParam cashTurnTableData;

    public PlayerCashTurnTableData()
    {
        var data = InitData(typeof(PlayerCashTurnTableData).Name, true, false);
        cashTurnTableData = JsonConvert.DeserializeObject<CashTurnTableDataParam>(data);
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(cashTurnTableData));
    }
}

[Serializable]
public class CashTurnTableDataParam
{
}
