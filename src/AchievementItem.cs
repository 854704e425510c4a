/*
 * Shows one achievement's name, its claimed level out of its top level, and its count against the
 * next target. Claiming is allowed only below the top level and once the count reaches that
 * target. A claim adds experience through PlayerAchievementData, refreshes this row, and asks
 * AchievementPage to move the row to the bottom and animate it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// 成就条目: one achievement row of the achievement page.
/// </summary>
public class AchievementItem : MonoBehaviour
{
    public int Index;
    public int TransformIndex;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI progressText;

    private string Type => AchievementData.Instance.GetAchievementType(Index);

    private int Level => PlayerAchievementData.Instance.GetLevel(Type);

    public void Init(int index)
    {
        Index = index;
        nameText.text = AchievementData.Instance.GetName(index);
        PageChangeRefresh();
    }

    /// <summary>
    /// At the top level the row keeps showing the last target.
    /// </summary>
    public void PageChangeRefresh()
    {
        int maxLevel = AchievementData.Instance.GetMaxLevel(Index);
        levelText.text = "等级 " + Level + "/" + maxLevel;
        // Level is capped at maxLevel - 1 so the index stays inside the target array: with 3
        // targets and Level 3, target index 2 is shown.
        progressText.text = PlayerAchievementData.Instance.GetCount(Type) + "/" + GetTargetCount(Mathf.Min(Level, maxLevel - 1));
    }

    public bool IsFinish()
    {
        return Level >= AchievementData.Instance.GetMaxLevel(Index);
    }

    public void Tween(float delay)
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.2f).SetDelay(delay);
    }

    //领取
    public void ClaimOnClick()
    {
        // Below the top level, the target at index Level is the next one to reach.
        if (IsFinish() || PlayerAchievementData.Instance.GetCount(Type) < GetTargetCount(Level))
        {
            return;
        }

        AudioManager.Instance.PlaySound(SoundName.Reward);
        PlayerAchievementData.Instance.Claim(Type, AchievementData.Instance.GetExperience(Index));
        PageChangeRefresh();
        // The row is refreshed before AchievementPage moves it by its TransformIndex.
        AchievementPage.Instance.MoveItemToBottom(TransformIndex);
        AchievementPage.Instance.ComplementAnim(TransformIndex);
    }

    private int GetTargetCount(int level)
    {
        return AchievementData.Instance.GetTargetCountArr(Index)[level];
    }
}
