/*
 * Runs an achievement page. Init builds one AchievementItem row per data row under itemContent,
 * caches the entry tweens and subscribes to PlayerAchievementData level and experience events,
 * which rerun SetData to refresh the level text, experience bar and reward icon. ShowTween plays
 * the reward box entry animation and then calls SetSort, which hides maxed rows, pulls completed
 * rows to the top, re-enables the layout and renumbers TransformIndex. MoveItemToBottom and
 * ComplementAnim form a pair: the first turns off the VerticalLayoutGroup and parks a row below
 * the last one, and the second slides the rows below the gap up and turns the layout back on.
 * Instance is assigned in Init, so static access needs Init to have run.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 成就页面
/// </summary>
public class AchievementPage : BasePage
{
    /// <summary>
    /// Assigned in Init; null until then.
    /// </summary>
    public static AchievementPage Instance;

    public RectTransform itemContent;


    public ProgressBar progressBar;
    public TextMeshProUGUI levelText;//成就等级
    public TextMeshProUGUI progressText;//进度

    /// <summary>
    /// Holds the level text's original scale so the level-up pulse in SetData can grow from and
    /// return to it.
    /// </summary>
    private UITweenData levelTxtData;

    /// <summary>
    /// Cached by SetData; ShowTween reads curExperienct and targetExperience from here.
    /// </summary>
    private int curLevel;
    /// <summary>
    /// Shared by SetSort, where it is each achievement's max level, and SetData, where it is the
    /// experience table's row count; the last writer wins.
    /// </summary>
    private int maxLevel;
    private int curExperienct;
    private int targetExperience;

    #region reward
    /// <summary>
    /// Indexed by (int)PropType - 1 in SetData, so the list order must follow the PropType values
    /// starting at 1.
    /// </summary>
    public List<GameObject> rewardIcons;
    public GameObject shadowBg;
    public GameObject boxImg;
    public GameObject rewardTip;
    public Image rewardIcon;
    public Image rewardBg;
    public CanvasGroup boxCG;
    public CanvasGroup shadowCG;
    private UITweenData shadowData;
    private UITweenData boxImgData;
    private UITweenData tipData;
    #endregion


    public ScrollRect scrollRect;


    private List<AchievementItem> achievementItems;

    public GameObject finishGo;

    public GameObject jingDuEff;
    private bool isShowPage;
    /// <summary>
    /// Level shown at the last SetData; a change from it triggers the level text pulse.
    /// </summary>
    private int lastLevel;

    #region 页面表现
    public void ShowTween(float delay = 0)
    {
        // In EXTEND mode nothing animates and SetSort is skipped too.
        if (TaskPage.Instance.CurPageType == ENUM_TASKPAGE_TYPE.EXTEND)
        {
            return;
        }
        isShowPage = true;
        //进入开始动画表现
        shadowData.transform.localScale = Vector2.zero;

        // The shadow grows from zero to its original scale over 0.25 s, after the given delay.
        Sequence seq = DOTween.Sequence();

        seq.Append(shadowData.transform.DOScale(shadowData.oriLocalScale, 0.25f));
        seq.SetDelay(delay);

        shadowCG.alpha = 0;
        shadowCG.DOFade(1, 0.25f).SetDelay(delay);

        boxCG.alpha = 0;
        boxCG.DOFade(1, 0.18f).SetDelay(delay);

        // The box starts 260 units above its home and drops back with an InOutBack ease.
        boxImgData.transform.localPosition = new Vector2(boxImgData.oriLocalPos.x, boxImgData.oriLocalPos.y + 260);
        boxImgData.transform.DOLocalMoveY(boxImgData.oriLocalPos.y, 0.25f).SetEase(Ease.InOutBack).SetDelay(delay);

        Sequence seq2 = DOTween.Sequence();
        // Squash on landing: 1.15 wide by 0.92 tall for 0.11 s, then back over 0.09 s, starting
        // 0.17 s into the drop.
        seq2.Append(boxImgData.transform.DOScale(new Vector2(boxImgData.oriLocalScale.x * 1.15f, boxImgData.oriLocalScale.y * 0.92f), 0.11f));
        seq2.Append(boxImgData.transform.DOScale(boxImgData.oriLocalScale, 0.09f));
        seq2.SetDelay(delay + 0.17f);

        // The tip pops 0.65 s after the caller's delay: up to 1.25x over 0.15 s, then the second
        // tween, delayed by another 0.15 s, returns it to its original scale.
        delay += 0.65f;
        tipData.transform.localScale = Vector2.zero;
        tipData.transform.DOScale(tipData.oriLocalScale * 1.25f, 0.15f).SetDelay(delay);
        tipData.transform.DOScale(tipData.oriLocalScale, 0.15f).SetDelay(0.15f + delay);

        // The bar always refills from 0 here. Example: 30/200 gives 0.15, tweened over 0.6 s; a
        // fraction below 0.01 is not animated.
        float cur = 0;
        float target = curExperienct * 1f / targetExperience;
        if (Mathf.Abs(cur - target) >= 0.01f)
        {
            DOTween.To((value) =>
            {
                progressBar.SetProgress(value);
            }, cur, target, 0.6f);
        }

        SetSort();
    }
    #endregion
    #region Other Functions

    public void PageChangeRefresh()
    {
        for (int i = 0; i < achievementItems.Count; i++)
        {
            achievementItems[i].PageChangeRefresh();
        }
    }




    /// <summary>
    /// Slides every sibling from TransformIndex down up by one row (260 units, the row height used
    /// in Init), staggered 0.05 s apart. The layout group is re-enabled only after the last row's
    /// move, so it does not snap rows while they move.
    /// </summary>
    public void ComplementAnim(int TransformIndex)
    {
        int childCount = itemContent.childCount;

        if (TransformIndex >= childCount)
        {
            return;
        }
        float tweenTime = 0;
        // Each row starts 0.05 s after the previous one, so with 3 rows the delays are 0.05, 0.10
        // and 0.15 s.
        for (int i = TransformIndex; i < childCount; i++)
        {
            tweenTime += 0.05f;
            itemContent.GetChild(i).transform.DOLocalMoveY(itemContent.GetChild(i).transform.localPosition.y + 260, 0.15f).SetEase(Ease.OutQuad).SetDelay(tweenTime);
        }

        Sequence seq = DOTween.Sequence();
        // The interval is the last row's start delay plus its 0.15 s move, so re-layout and index
        // refresh come after the last row lands. Example: 4 rows below give 0.35 s.
        seq.AppendInterval(tweenTime + 0.15f);
        seq.OnComplete(() =>
        {
            itemContent.GetComponent<VerticalLayoutGroup>().enabled = true;
            RefreshTransformIndex();
        });
    }

    //这个对应的是开启调整动画
    public void MoveItemToBottom(int TransformIndex)
    {
        int childCount = itemContent.childCount;

        if (TransformIndex >= childCount)
        {
            return;
        }
        // The row is placed one row height (260) below the current last child.
        Transform lastChild = itemContent.GetChild(childCount - 1);
        float posX = lastChild.localPosition.x;
        float posY = lastChild.localPosition.y - 260;
        Transform _transform = itemContent.GetChild(TransformIndex);
        _transform.transform.localPosition = new Vector2(posX, posY);
        // With the layout off, the manual position survives the sibling move; TransformIndex is
        // only renumbered later, when ComplementAnim completes.
        itemContent.GetComponent<VerticalLayoutGroup>().enabled = false;
        _transform.SetAsLastSibling();
    }

    public void SetSort()
    {
        //获取所有成就类型
        for (int i = 0; i < achievementItems.Count; i++)
        {
            string type = AchievementData.Instance.GetAchievementType(achievementItems[i].Index);

            // Per-achievement max level, read from the row's own Index.
            maxLevel = AchievementData.Instance.GetMaxLevel(achievementItems[i].Index);

            //已经是满级了
            if (PlayerAchievementData.Instance.GetLevel(type) >= maxLevel)
            {
                achievementItems[i].gameObject.SetActive(false);
            }
            else
            {
                achievementItems[i].gameObject.SetActive(true);

                int curCount = PlayerAchievementData.Instance.GetCount(type);
                // The target count is taken from the array at the player's current level for this
                // type.
                int targetCount = AchievementData.Instance.GetTargetCountArr(achievementItems[i].Index)[PlayerAchievementData.Instance.GetLevel(type)];

                if (curCount >= targetCount)
                {
                    //已完成的状态到前面
                    achievementItems[i].transform.SetAsFirstSibling();
                }
            }
        }
        // Turned back on here in case MoveItemToBottom left it off.
        itemContent.GetComponent<VerticalLayoutGroup>().enabled = true;
        RefreshTransformIndex();
        scrollRect.verticalNormalizedPosition = 1;//回到最顶端

        //播放动画
        int childCount = itemContent.childCount;
        // Entry tweens are staggered by 0.05 s per child; inactive, maxed rows are still counted
        // in childCount and get a slot.
        if (gameObject.activeInHierarchy)
        {
            float startTime = 0f;
            for (int i = 0; i < childCount; i++)
            {
                startTime += 0.05f;
                //进来动画
                itemContent.GetChild(i).GetComponent<AchievementItem>().Tween(startTime);
            }
        }
    }

    //如果ui移动了修改变量值
    private void RefreshTransformIndex()
    {
        int count = itemContent.childCount;
        for (int i = 0; i < count; i++)
        {
            // Keeps TransformIndex equal to the sibling index that MoveItemToBottom and
            // ComplementAnim take.
            itemContent.GetChild(i).GetComponent<AchievementItem>().TransformIndex = i;
        }
    }
    #endregion

    #region IOC


    public override void Init()
    {
        base.Init();

        Instance = this;

        jingDuEff.SetActive(false);
        levelTxtData = new UITweenData(levelText.transform);
        shadowData = new UITweenData(shadowBg.transform);
        boxImgData = new UITweenData(boxImg.transform);
        tipData = new UITweenData(rewardTip.transform);

        // The list is reused across repeated Init calls and filled again below.
        if (achievementItems == null)
        {
            achievementItems = new List<AchievementItem>();
        }
        else
        {
            achievementItems.Clear();
        }

        int rowNum = AchievementData.Instance.GetDataRow();

        // 260 units per row plus 220 extra; example: 10 rows give a height of 2820.
        itemContent.sizeDelta = new Vector2(1080, 260 * rowNum + 220);

        for (int i = 0; i < rowNum; i++)
        {
            GameObject go = ResourcesManager.Instance.LoadUIItem("AchievementItem");
            go.transform.SetParent(itemContent);
            go.transform.localScale = Vector3.one;
            AchievementItem item = go.GetComponent<AchievementItem>();
            // Item indices are 1-based, matching the data lookups in SetSort.
            item.Init(i + 1);
            achievementItems.Add(item);
        }
        // Taking lastLevel before the first SetData keeps the level-up scale pulse from playing on
        // first open.
        lastLevel = PlayerAchievementData.Instance.Level;
        SetData();
        //监听数据改变
        PlayerAchievementData.Instance.LevelChange += DataChangeEvent;
        PlayerAchievementData.Instance.ExperienceChange += DataChangeEvent;

    }
    //数据发生改变
    private void DataChangeEvent(int data)
    {
        SetData();
    }



    private void SetData()
    {
        curLevel = PlayerAchievementData.Instance.Level;
        maxLevel = AchievementExperienceData.Instance.GetDataRow();
        curExperienct = PlayerAchievementData.Instance.Experience;
        targetExperience = AchievementExperienceData.Instance.GetExperience(curLevel);

        // The glow shows only above 6% fill; example: 10/200 = 0.05 keeps it hidden.
        jingDuEff.SetActive(curExperienct * 1f / targetExperience > 0.06f);

        float cur = progressBar.GetCurProgress();
        float target = curExperienct * 1f / targetExperience;
        // The bar continues from its current fill only when it grows at the same level; otherwise
        // it restarts from 0. Example: at 0.8 a level-up to 20/200 animates 0 to 0.1.
        if (Mathf.Abs(cur - target) >= 0.01f && target > cur && lastLevel == curLevel)
        {
            DOTween.To((value) =>
            {
                progressBar.SetProgress(value);
            }, cur, target, 0.6f);
        }
        else
        {
            DOTween.To((value) =>
            {
                progressBar.SetProgress(value);
            }, 0, target, 0.6f);
        }

        progressText.text = curExperienct + "/" + targetExperience;
        if (lastLevel != curLevel)
        {
            //等级文字动画
            lastLevel = curLevel;
            // Pulse to 1.22x over 0.23 s, then back over 0.18 s.
            Sequence seq = DOTween.Sequence();
            seq.Append(levelTxtData.transform.DOScale(levelTxtData.GetOriScale() * 1.22f, 0.23f));
            seq.Append(levelTxtData.transform.DOScale(levelTxtData.GetOriScale(), 0.18f));
        }

        levelText.text = "成就等级：" + curLevel;

        //奖励
        PropType type = AchievementExperienceData.Instance.GetRewardType(curLevel);
        // Coin and Card share one background and Pop and IceWand another; any other type keeps the
        // previous sprite.
        switch (type)
        {
            case PropType.Coin:
            case PropType.Card:
                rewardBg.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, "bg-cj-bxjld");
                break;
            case PropType.Pop:
            case PropType.IceWand:
                rewardBg.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, "bg-cj-bxjld2");
                break;
        }
        CheckFinishAll();
        for (int i = 0; i < rewardIcons.Count; i++)
        {
            // Only the icon at index type - 1 stays active; a type whose value is 1 shows the
            // first icon.
            rewardIcons[i].SetActive(i == (int)type - 1);
        }
    }

    /// <summary>
    /// Shows finishGo only when every item reports IsFinish; an empty list also counts as finished.
    /// </summary>
    public void CheckFinishAll()
    {
        bool isFinish = true;
        for (int i = 0; i < achievementItems.Count; i++)
        {
            if (!achievementItems[i].IsFinish())
            {
                isFinish = false;
                break;
            }
        }
        finishGo.SetActive(isFinish);
    }
    /// <summary>
    /// Returns true as soon as any one item reports IsFinish.
    /// </summary>
    public bool IsHasFinish()
    {
        for (int i = 0; i < achievementItems.Count; i++)
        {
            if (achievementItems[i].IsFinish())
            {
                return true;
            }
        }
        return false;
    }

    public void ResetSceneAchievementPageCDInvoke()
    {
        // Invoke resolves the method by name, so the string must match
        // ResetSceneAchievementPageCD; after 30 s it sets canShowAd back to true.
        Invoke("ResetSceneAchievementPageCD", 30);
    }
    public void ResetSceneAchievementPageCD()
    {
        canShowAd = true;
    }
    public bool canShowAd = true;//是否可以显示广告
    #endregion

}
