/*
 * Tests the revive panel shown at the end of a run. It covers the countdown, the tier hint, the
 * ad, gem and tips paths, and the timeout that ends the run. Each test shows the panel through
 * UIManager, advances simulated time and reads the panel's fields, the player's revive info and
 * the logged "AD:", "Event:" and "Player:" lines. The constructor finds the panel once, and
 * Dispose restores the ad result and free-toy flag that some tests change.
 */
using System;
using System.IO;
using System.Linq;
using MyGameAnalytics;
using Xunit;

public class RebornPanelTests : IDisposable
{
    private readonly bool freeToy = BuildSetting.Instance.isOpenFreeToy;
    private readonly RebornPanel panel;

    public RebornPanelTests()
    {
        World.Start();
        panel = (RebornPanel)UnityEngine.Object.FindObjectsOfType(typeof(RebornPanel))[0];
    }

    public void Dispose()
    {
        AdManager.Instance.result = true;
        BuildSetting.Instance.isOpenFreeToy = freeToy;
    }

    /// <summary>
    /// Per-player revive state: how many gem revives were used and the login count that sets their
    /// price.
    /// </summary>
    private static RebornInfo Info => PlayerData.Instance.playerData.rebornInfo;

    /// <summary>
    /// Expects exactly one panel of the given type and tells whether it is active.
    /// </summary>
    private static bool Shown(PanelType type) => UnityEngine.Object.FindObjectsOfType(typeof(BasePanel)).Cast<BasePanel>()
        .Single(p => p.panelType == type).gameObject.activeSelf;

    private string Show() => World.Log(() => UIManager.Instance.ShowPanel(PanelType.RebornPanel, null));

    [Fact]
    public void ShowFillsTheScreenAndCountsDown()
    {
        GameData.Instance.ScoreCount = 1200;
        PlayerData.Instance.SetPropNum(PropType.Jewel, 7);
        Assert.Contains("AD: RebornPanelStart", Show());
        // Shows 7 gems, a price of 2 and a countdown starting at 6. 1200 is 300 short of the 1500
        // tier.
        Assert.Equal(("7", "2", "6"), (panel.jewelText.text, panel.costBtnTxt.text, panel.countDownTxt.text));
        Assert.Equal("还有 <color=#FFF6B5>300</color> 积分可以到达新段位！", panel.descTxt.text);
        Assert.Equal("Role1", panel.showUIModel.transform.GetChild(0).name);

        World.Wait(0.9f);
        // A reduce click at 0.9 s leaves the count at 6 and the ring full.
        panel.OnReduceCountDownClick();
        Assert.Equal(("6", 1f), (panel.countDownTxt.text, panel.circleImg.fillAmount));
        World.Wait(0.5f);
        Assert.Equal("5", panel.countDownTxt.text);
        // Here a reduce click drops the shown count from 5 to 4 within 0.02 s, and the ring reads
        // about 4.6/6.
        panel.OnReduceCountDownClick();
        World.Wait(0.02f);
        Assert.Equal("4", panel.countDownTxt.text);
        Assert.Equal(4.6 / 6, panel.circleImg.fillAmount, 0.02);
        World.Wait(1);
        // The gem button is hidden at about 2.4 s and appears by about 2.6 s.
        Assert.False(panel.costRebornBtn.gameObject.activeSelf);
        World.Wait(0.2f);
        Assert.True(panel.costRebornBtn.gameObject.activeSelf);

        // Top tier: no hint. Three gem revives used: no gem button. Price 5 days × 5^3.
        PlayerData.Instance.ScoreRecord = 8000;
        Info.loginTime = 9;
        Info.costRebornTime = 3;
        Assert.Contains("AD: RebornPanelEnd", World.Log(() => UIManager.Instance.HidePanel(PanelType.RebornPanel)));
        Show();
        Assert.Equal(("", "625"), (panel.descTxt.text, panel.costBtnTxt.text));
        // Reopening keeps a single role model under showUIModel.
        Assert.Equal(1, panel.showUIModel.transform.childCount);
        World.Wait(4);
        Assert.False(panel.costRebornBtn.gameObject.activeSelf);
    }

    [Fact]
    public void VideoRevivesOrResumesTheCountdown()
    {
        Show();
        // Clicks in the first second do nothing.
        Assert.Equal("", World.Log(panel.OnAdRebornClick));
        World.Wait(1.1f);
        string log = World.Log(panel.OnAdRebornClick);
        // A completed video logs the click event, the ad and the revive event in that order, then
        // revives the player and closes the panel within 0.2 s.
        Assert.Contains("Event: Level_Reborn_ADClick Level=1\nAD: VideoReborn\nEvent: Level_Reborn_AD Level=1 SectionID=1", log);
        Assert.Contains("Player: reborn", log);
        World.Wait(0.2f);
        Assert.False(panel.gameObject.activeSelf);

        // With free toys on, the ad opens the roll panel instead, and the revive happens when that
        // panel is hidden.
        BuildSetting.Instance.isOpenFreeToy = true;
        Show();
        World.Wait(1.1f);
        Assert.DoesNotContain("reborn", World.Log(panel.OnAdRebornClick));
        Assert.True(Shown(PanelType.GetRollChangePanel));
        Assert.Contains("Player: reborn", World.Log(() => UIManager.Instance.HidePanel(PanelType.GetRollChangePanel)));
        World.Wait(0.2f);

        // A failed ad does not revive. It clears IsPause and lets the countdown continue, so the
        // count shows 4 about a second later.
        AdManager.Instance.result = false;
        Show();
        World.Wait(1.1f);
        GameData.Instance.IsPause = true;
        Assert.DoesNotContain("reborn", World.Log(panel.OnAdRebornClick));
        Assert.False(GameData.Instance.IsPause);
        World.Wait(1);
        Assert.Equal("4", panel.countDownTxt.text);
        Assert.True(panel.gameObject.activeSelf);
    }

    [Fact]
    public void GemsReviveOrTipsOfferAVideo()
    {
        PlayerData.Instance.SetPropNum(PropType.Jewel, 3);
        Show();
        World.Wait(1.1f);
        string log = World.Log(panel.OnCostRebornClick);
        Assert.Contains("Player: reborn\nEvent: Level_Reborn_Money Level=1 SectionID=1", log);
        // One revive costs 2 of the 3 gems and counts one gem revive.
        Assert.Equal((1, 1, "1"), (PlayerData.Instance.GetPropNum(PropType.Jewel), Info.costRebornTime, panel.jewelText.text));
        World.Wait(0.2f);
        Assert.False(panel.gameObject.activeSelf);

        Show();
        World.Wait(1.1f);
        // With 1 gem the click only opens the tips panel, with the gem icon and a "宝石不足" text.
        Assert.DoesNotContain("reborn", World.Log(panel.OnCostRebornClick));
        TipsPanel tips = TipsPanel.Instance;
        Assert.Equal((true, "宝石不足", "icon-baoshi"), (tips.gameObject.activeSelf, tips.tipsText.text, tips.iconImage.sprite.name));
        World.Wait(1);
        tips.OnCloseBtnClick();
        // The countdown stays at 6 while tips are open and restarts from a full ring when they
        // close.
        Assert.Equal(("6", 1f), (panel.countDownTxt.text, panel.circleImg.fillAmount));
        World.Wait(1.1f);
        Assert.Equal("4", panel.countDownTxt.text);

        panel.OnCostRebornClick();
        // Confirming the tips plays a video and revives without spending gems. It still counts a
        // gem revive and clears the tips callback.
        log = World.Log(tips.OnConfirmClick);
        Assert.Contains("AD: VideoTips", log);
        Assert.Contains("Player: reborn", log);
        Assert.Equal((1, 2, null), (PlayerData.Instance.GetPropNum(PropType.Jewel), Info.costRebornTime, tips.callBack));
        World.Wait(0.2f);
        Assert.False(panel.gameObject.activeSelf || tips.gameObject.activeSelf);
    }

    [Fact]
    public void TimeOutEndsTheRunAndKeepsTheBestScore()
    {
        GameData.Instance.ScoreCount = 1200;
        UIManager.Instance.ShowPanel(PanelType.GameUIPanel, null);
        Show();
        // Without input the run ends by about 7.2 s: the revive and game panels close and the
        // score panel opens.
        World.Wait(7.2f);
        Assert.Equal((false, false, true), (panel.gameObject.activeSelf, Shown(PanelType.GameUIPanel), Shown(PanelType.ScorePanel)));
        Assert.Equal((1, 1200), (PlayerData.Instance.GameCount, PlayerData.Instance.ScoreRecord));
        // The new best score of 1200 is written to PlayerData.json.
        Assert.Contains("\"ScoreRecord\":1200", File.ReadAllText(Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerData.json")));

        GameData.Instance.ScoreCount = 100;
        Show();
        World.Wait(7.2f);
        // A lower score still counts a game but leaves the record at 1200.
        Assert.Equal((2, 1200), (PlayerData.Instance.GameCount, PlayerData.Instance.ScoreRecord));
    }
}
