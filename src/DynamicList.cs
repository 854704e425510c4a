using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 动态列表: one RankItem row a datum, laid out top-down in Update while UpdatePos is on.
/// </summary>
public class DynamicList : MonoBehaviour
{
    private const float RowHeight = 120;
    /// <summary>
    /// Rows past the first screenful pop in with its last row.
    /// </summary>
    private const int ScreenRows = 7;

    public bool UpdatePos = true;
    private readonly List<RankItem> rows = new List<RankItem>();
    private Action<RankItem> onRowFilled;
    private Action<RankItem> onRowShown;

    public void Init(Action<RankItem> onRowFilled, Action<RankItem> onRowShown)
    {
        this.onRowFilled = onRowFilled;
        this.onRowShown = onRowShown;
    }

    /// <summary>
    /// Rows are reused in order; rows past the data are destroyed.
    /// </summary>
    public void SetDataProvider(List<UserData> dataList)
    {
        for (int i = 0; i < dataList.Count; i++)
        {
            if (i == rows.Count)
            {
                GameObject row = ResourcesManager.Instance.LoadUIItem("RankItem");
                row.transform.SetParent(transform);
                rows.Add(row.GetComponent<RankItem>());
            }

            rows[i].Init(dataList[i]);
            onRowFilled?.Invoke(rows[i]);
        }

        for (int i = rows.Count - 1; i >= dataList.Count; i--)
        {
            Destroy(rows[i].gameObject);
            rows.RemoveAt(i);
        }
    }

    public void BeforPlayShow()
    {
        foreach (RankItem row in rows)
        {
            row.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Rows grow in one after another, delay apart.
    /// </summary>
    public void PlayShowAnim(float delay)
    {
        for (int i = 0; i < rows.Count; i++)
        {
            RankItem row = rows[i];
            row.transform.DOScale(Vector3.one, 0.3f).SetDelay(delay * Mathf.Min(i, ScreenRows))
                .SetEase(Ease.OutQuad).OnComplete(() => onRowShown?.Invoke(row));
        }
    }

    private void Update()
    {
        if (!UpdatePos)
        {
            return;
        }

        for (int i = 0; i < rows.Count; i++)
        {
            rows[i].transform.localPosition = new Vector3(0, -i * RowHeight, 0);
        }
    }
}
