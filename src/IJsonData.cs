using System.IO;
using UnityEngine;

/// <summary>
/// Base of the player data saves: one JSON file a class under Application.persistentDataPath.
/// </summary>
public class IJsonData<T> : SingletonBase<T> where T : class, new()
{
    private string fileName;

    /// <summary>
    /// Returns the saved JSON, or "{}" when nothing is saved yet. Every save is read from
    /// persistentDataPath as plain text.
    /// </summary>
    public string InitData(string name, bool isPersistentPath, bool isEncrypt)
    {
        fileName = name;
        string path = GetPath();
        return File.Exists(path) ? File.ReadAllText(path) : "{}";
    }

    public void SaveData(string json)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(GetPath(), json);
    }

    private string GetPath()
    {
        return Path.Combine(Application.persistentDataPath, fileName + ".json");
    }
}
