using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Base of the config tables: Resources/Data/&lt;ClassName&gt;.json, an array of rows keyed by ID.
/// </summary>
public class ConfigData<T> : SingletonBase<T> where T : class, new()
{
    private readonly Dictionary<int, JObject> rows;

    public ConfigData()
    {
        string json = Resources.Load<TextAsset>("Data/" + typeof(T).Name).text;
        rows = JArray.Parse(json).Cast<JObject>().ToDictionary(row => (int)row["ID"]);
    }

    public int GetDataRow()
    {
        return rows.Count;
    }

    public List<int> GetIDList()
    {
        return rows.Keys.ToList();
    }

    protected JObject GetRow(int id)
    {
        return rows[id];
    }
}
