/*
 * Runs a revive countdown. Show resets a six-second timer, and after a one-second delay Update
 * counts it down, pulses the ring about once a second and ends the game at zero. The player can
 * revive by watching an ad or by paying jewels. Both paths are gated on countDown, which is
 * cleared on the first click, so later clicks are ignored while the result is pending. The jewel
 * price grows with login days and with paid revives already used, and the pay button appears once
 * 3.5 seconds or less remain while fewer than maxRebornTime paid revives have been used.
 */
using DG.Tweening;
using MyGameAnalytics;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 复活界面
/// </summary>
public class RebornPanel : BasePanel
{
    [Header("超人模型")] public ShowUIModel showUIModel;
    public RawImage modelImg;

    public Image circleImg;
    public TMPro.TextMeshProUGUI countDownTxt;
    public TMPro.TextMeshProUGUI descTxt;

    public Button costRebornBtn;
    public TMPro.TextMeshProUGUI costBtnTxt;

    public GameObject circleImgBg;
    public UITweenData circleImgData;
    /// <summary>
    /// Seconds since the last ring pulse; Update pulses the ring and resets this once it reaches 1.
    /// </summary>
    private float circleTweenCD = 0f;

    public Image circleBgEff;

    public const int maxRebornTime = 3;
    public const int maxLoginDay = 5;

    private const int cost = 300; //消耗的钻石
    private const int countDownTime = 6; //倒计时

    public TMPro.TextMeshProUGUI jewelText;

    /// <summary>
    /// Remaining countdown seconds, reset to countDownTime on every Show and after a declined
    /// top-up.
    /// </summary>
    private float curTime = countDownTime;
    /// <summary>
    /// While this is false, Update, both revive buttons and the tap handler do nothing.
    /// </summary>
    private bool countDown; //倒计时开始
    /// <summary>
    /// Only the target of the one-second delay tween in Show; nothing else in this file reads it.
    /// </summary>
    private float timeCount = 0;

    public override void Init()
    {
        base.Init();
        circleImgData = new UITweenData(circleImgBg.transform);
        //跨天登录天数增加
        PlayerData.Instance.playerData.rebornInfo.CheckNewDay();
        // Keeps jewelText in step with every jewel change, not only the value read in Show.
        PlayerData.Instance.JewelChange += JewelChangeEvent;
    }

    private void JewelChangeEvent(int num)
    {
        jewelText.text = num.ToString();
    }

    public override void Hide()
    {
        base.Hide();
        AdManager.Instance.ShowAD(ADSpot.RebornPanelEnd, null, false); //复活界面退出广告
    }

    public override void Show()
    {
        base.Show();
        AdManager.Instance.ShowAD(ADSpot.RebornPanelStart, null, false); //复活界面播放广告

        jewelText.text = PlayerData.Instance.GetPropNum(PropType.Jewel).ToString();
        showUIModel.LoadModel(PlayerData.Instance.CurRoleId, PanelType.RebornPanel);
        circleBgEff.color = new Color(255, 255, 255, 0);

        int curScore = Mathf.RoundToInt(GameData.Instance.ScoreCount);
        int oldScore = PlayerData.Instance.ScoreRecord;

        // The dan comes from the better of this run and the stored record, but the remaining
        // points are measured from this run's score. With a next threshold of 1000 and a run score
        // of 820, the text shows 180.
        int curDanLevel = DanData.Instance.GetDanIndex(Mathf.Max(curScore, oldScore));

        if (curDanLevel < DanData.Instance.GetIDList().Count)
        {
            int surplusScore = DanData.Instance.GetScore(curDanLevel + 1) -
                               Mathf.RoundToInt(GameData.Instance.ScoreCount);
            descTxt.text = $"还有 <color=#FFF6B5>{surplusScore}</color> 积分可以到达新段位！";
        }
        else
        {
            descTxt.text = "";
        }

        // Hidden on each Show; Update brings it back near the end of the countdown.
        costRebornBtn.gameObject.SetActive(false);

        
        int loginDayNum = Mathf.Min(PlayerData.Instance.playerData.rebornInfo.loginTime, maxLoginDay);
        // The price is min(loginTime, 5) × 5^costRebornTime. Three login days and one paid revive
        // cost 3 × 5 = 15; seven days and two revives cost 5 × 25 = 125. OnCostRebornClick uses
        // the same formula, so the label matches the charge.
        int price = Mathf.RoundToInt(Mathf.Pow(maxLoginDay, PlayerData.Instance.playerData.rebornInfo.costRebornTime));
        costBtnTxt.text = (loginDayNum * price).ToString();

        curTime = countDownTime;
        circleImg.fillAmount = 1;
        // Starting at 0.3 brings the first periodic pulse 0.7 s into the countdown, on top of the
        // immediate pulse here and the one invoked at 0.9 s.
        circleTweenCD = 0.3f;
        Invoke(nameof(PlayScoreBgTween), 0.9f);
        PlayScoreBgTween();

        countDownTxt.text = countDownTime.ToString();
        
        // Tweens a dummy value for one second purely as a delay; the countdown starts only when it
        // completes.
        DOTween.To(() => timeCount, a => timeCount = a, 0.2f, 1).OnComplete(() =>
        {
            countDown = true;
        });
    }

    //广告复活
    public void OnAdRebornClick()
    {
        if (!countDown)
        {
            return;
        }

        // Cleared before the ad, so the timer stops and further clicks are ignored until the ad
        // result arrives.
        countDown = false;

        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Level_Reborn_ADClick, "Level",
            (PlayerData.Instance.CurCityIndex + 1).ToString());

        AdManager.Instance.ShowAD(ADSpot.VideoReborn, (isSuccess) =>
        {
            if (isSuccess)
            {
                RoadBase curRoad = CreateSectionManager.Instance.GetCurRoad();
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Level_Reborn_AD, "Level",
                    (PlayerData.Instance.CurCityIndex + 1).ToString(), "SectionID", curRoad.sectionId.ToString());
                // The panel closes first. With isOpenFreeToy set, the revive waits for the
                // GetRollChangePanel callback; otherwise it happens at once.
                OnCloseClick();

                //开启几率出发玩法
                if (BuildSetting.Instance.isOpenFreeToy)
                {
                    //获取到其他玩法
                    UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel, () => { PlayerController.Instance.Reborn(); });
                    return;
                }

                PlayerController.Instance.Reborn();
            }
            else
            {
                // A failed ad resumes the countdown from where it stopped and sets IsPause back to
                // false.
                countDown = true;
                GameData.Instance.IsPause = false;
            }
        }, false);
    }

    //钻石复活
    public void OnCostRebornClick()
    {
        if (!countDown)
        {
            return;
        }

        countDown = false;
        int loginDayNum = Mathf.Min(PlayerData.Instance.playerData.rebornInfo.loginTime, maxLoginDay);
        int price = Mathf.RoundToInt(Mathf.Pow(maxLoginDay, PlayerData.Instance.playerData.rebornInfo.costRebornTime));
        int curPrice = loginDayNum * price;
        int curJewel = PlayerData.Instance.GetPropNum(PropType.Jewel);
        // Without enough jewels, a handler is added to TipsPanel.callBack and the tips panel
        // opens. On success the handler revives and counts the paid revive; on failure it resets
        // the timer to the full six seconds and resumes.
        if (curPrice > curJewel)
        {
            TipsPanel.Instance.callBack += (isSuccess) =>
            {
                if (isSuccess)
                {
                    PlayerController.Instance.Reborn();
                    PlayerData.Instance.playerData.rebornInfo.costRebornTime++;
                    OnCloseClick();
                }
                else
                {
                    curTime = countDownTime;
                    circleImg.fillAmount = 1;
                    circleTweenCD = 0.3f;
                    countDownTxt.text = countDownTime.ToString();
                    countDown = true;
                    Invoke(nameof(PlayScoreBgTween), 0.7f);
                }
            };
            TipsPanel.Instance.InitData(PropType.Jewel);
            UIManager.Instance.ShowPanel(PanelType.TipsPanel, null);
        }
        else
        {
            // With enough jewels, the price is deducted and the paid-revive count goes up, which
            // makes the next price five times higher. The player then revives at once.
            PlayerData.Instance.ReducePropNum(PropType.Jewel, curPrice);
            PlayerData.Instance.playerData.rebornInfo.costRebornTime++;
            PlayerController.Instance.Reborn();
            RoadBase curRoad = CreateSectionManager.Instance.GetCurRoad();
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Level_Reborn_Money, "Level",
                (PlayerData.Instance.CurCityIndex + 1).ToString(), "SectionID", curRoad.sectionId.ToString());
            OnCloseClick();
        }

        // Plays on both branches, but not when the click is ignored because countDown is false.
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
    }

    private void Update()
    {
        if (!countDown)
        {
            return;
        }

        curTime -= Time.deltaTime;
        circleTweenCD += Time.deltaTime;
        //3秒时，出现付费复活按钮
        if (curTime <= 3.5f && !costRebornBtn.gameObject.activeSelf && PlayerData.Instance.playerData.rebornInfo.costRebornTime < maxRebornTime)
        {
            // Shown only once, because the activeSelf check stops it re-triggering; it pops from
            // 0.5 to 0.85 scale and settles at 0.75.
            costRebornBtn.transform.localScale = Vector2.one * 0.5f;
            costRebornBtn.gameObject.SetActive(true);
            var seq = DOTween.Sequence();
            seq.Append(costRebornBtn.transform.DOScale(Vector2.one * 0.85f, 0.3f));
            seq.Append(costRebornBtn.transform.DOScale(Vector2.one * 0.75f, 0.1f));
        }

        if (curTime <= 0)
        {
            // countDown is cleared before GameEnd, so this branch runs only once.
            countDown = false;
            //结束游戏，显示结算界面
            GameEnd();
        }
        else
        {
            circleImg.fillAmount = curTime / countDownTime;
            // Seconds are truncated: with 5.4 s left the label shows 5. Show starts the label at
            // 6.
            countDownTxt.text = ((int)curTime).ToString();
        }

        if (circleTweenCD >= 1)
        {
            circleTweenCD = 0;
            PlayScoreBgTween();
        }
    }

    /// <summary>
    /// Each pulse plays the countdown sound and resets the ring to its original scale. It then
    /// scales to 1.16×, 0.95× and back over 0.41 s, while circleBgEff fades in over 0.23 s and out
    /// over 0.13 s.
    /// </summary>
    public void PlayScoreBgTween()
    {
        AudioManager.Instance.PlaySound(SoundName.CountDown);
        var seq = DOTween.Sequence();
        circleImgData.transform.localScale = circleImgData.oriLocalScale;
        seq.Append(circleImgData.transform.DOScale(circleImgData.oriLocalScale * 1.16f,
            0.23f));
        seq.Append(
            circleImgData.transform.DOScale(circleImgData.oriLocalScale * 0.95f, 0.12f));
        seq.Append(circleImgData.transform.DOScale(circleImgData.oriLocalScale, 0.06f));
        
        
        
        circleBgEff.color = new Color(255, 255, 255, 0);
        var seq2 = DOTween.Sequence();
        seq2.Append(circleBgEff.DOFade(1, 0.23f));
        seq2.Append(circleBgEff.DOFade(0, 0.13f));
    }

    //点击界面，倒计时减少1秒
    public void OnReduceCountDownClick()
    {
        if (!countDown)
        {
            return;
        }

        // A tap takes one second off, never going below 0; at 0 the next Update ends the game.
        curTime--;
        curTime = Mathf.Max(curTime, 0);
    }

    //复活时间结束
    private void GameEnd()
    {
        // Closes this panel, swaps the game UI for the score panel, then tells GameController the
        // run is over.
        OnCloseClick();
        UIManager.Instance.HidePanel(PanelType.GameUIPanel);
        UIManager.Instance.ShowPanel(PanelType.ScorePanel, null);
        GameController.Instance.GameEnd();
    }
}
