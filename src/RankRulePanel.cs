/*
 * Fills the dan rules list. Each DanItem slot loads its badge sprite, name and score threshold
 * from DanData, and the panel's Init numbers the slots from 1, so slot 0 shows dan 1.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 段位规则条目
/// </summary>
public class DanItem : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI scoreText;
    public Image iconImage;

    /// <summary>
    /// index is a DanData dan index, used unchanged for the sprite, name and score lookups.
    /// </summary>
    public void Init(int index)
    {
        string spriteName = DanData.Instance.GetSpriteName(index);
        iconImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, spriteName);
        iconImage.SetNativeSize();
        nameText.text = DanData.Instance.GetName(index);
        scoreText.text = DanData.Instance.GetScore(index).ToString();
    }
}

/// <summary>
/// 段位排行榜积分规则
/// </summary>
public class RankRulePanel : BasePanel
{
    public List<DanItem> itemList = new List<DanItem>();

    public override void Init()
    {
        base.Init();
        for (var i = 0; i < itemList.Count; i++)
        {
            itemList[i].Init(i + 1);
        }
    }

    public void CloseOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        OnCloseClick();
    }
}
