/// <summary>
/// 段位表: tiers 1-6 with the score that reaches each.
/// </summary>
public class DanData : ConfigData<DanData>
{
    public string GetName(int id)
    {
        return (string)GetRow(id)["Name"];
    }

    public int GetScore(int id)
    {
        return (int)GetRow(id)["Score"];
    }

    public string GetSpriteName(int id)
    {
        return (string)GetRow(id)["Sprite"];
    }

    /// <summary>
    /// The highest tier whose score is reached; tier 1 starts at 0.
    /// </summary>
    public int GetDanIndex(int score)
    {
        int index = 1;
        foreach (int id in GetIDList())
        {
            if (score >= GetScore(id))
            {
                index = id;
            }
        }

        return index;
    }
}
