/*
 * Tests the host program and two small panels. HostTests resets the world, feeds a command script
 * to stdin and runs the Host assembly's entry point, checking the printed replies and which panels
 * end up active. The reward panel tests fill slots from the prop table and step through queued
 * rewards. The rank rule tests check its six tier rows and its close button.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void HostBootsTheGameAndRunsScriptedCommands()
    {
        World.Reset();
        // The script shows a panel, waits, calls a static method with an argument and prints
        // twice: once with no target and once for the panel.
        Console.SetIn(new StringReader("show RankRulePanel\nwait 0.3\ncall DanData GetName 6\nprint\nprint RankRulePanel\n"));
        string output = null;
        // The entry point takes a string array, so an empty one is passed.
        output = World.Log(() => AppDomain.CurrentDomain.Load("Host").EntryPoint.Invoke(null, new object[] { new string[0] }));

        Assert.Contains("> call DanData GetName 6\n王者\n", output);
        Assert.Contains("RankRulePanel\n  itemList[0]\n    nameText \"青铜\"\n    scoreText \"0\"\n    iconImage sprite=icon-duanwei1\n", output);
        // The dump lists only active panels and shows each text field and sprite name. RewardPanel
        // is hidden, so it does not appear.
        Assert.DoesNotContain("RewardPanel\n", output);
        Assert.Contains("  panelType = RankRulePanel", output);
        Assert.All(UnityEngine.Object.FindObjectsOfType(typeof(BasePanel)).Cast<BasePanel>(),
            panel => Assert.Equal(panel.panelType == PanelType.RankRulePanel, panel.gameObject.activeSelf));
        // The host creates one panel for each file in the panel resource folder.
        Assert.Equal(Directory.GetFiles("Resources/UI/Panel").Length, UnityEngine.Object.FindObjectsOfType(typeof(BasePanel)).Length);
    }
}

public class RewardPanelTests
{
    public RewardPanelTests() => World.Start();

    private static RewardPanel Panel => RewardPanel.Instance;

    private static (bool active, string icon, string bg, string name, string count, float scale) Slot(int i)
    {
        RewardItem item = Panel.rewardList[i];
        // A slot with no sprite reads as a null name.
        return (item.gameObject.activeSelf, item.iconImage.sprite?.name, item.bgImage.sprite?.name, item.nameText.text,
            item.countText.text, item.iconImage.transform.localScale.x);
    }

    [Fact]
    public void ShowFillsTheSlotsFromThePropTable()
    {
        string log = World.Log(() => UIManager.Instance.ShowPanel(PanelType.RewardPanel, null));
        Assert.Contains("Sound: Reward", log);

        Panel.InitData((int)PropType.Jewel, 30);
        // A single reward fills slot 0 and hides the others.
        Assert.Equal((true, "icon-baoshi", "bg-daoju-lan", "宝石", "30", 1f), Slot(0));
        Assert.False(Slot(1).active || Slot(2).active);

        Panel.InitData(new[] { PropType.CardC, PropType.YellowChick }, new[] { 1, 2 });
        Assert.Equal((true, "icon-card-c", "bg-daoju-huang", "C级卡", "1", 1f), Slot(0));
        // YellowChick's icon is drawn at 0.7 scale.
        Assert.Equal((true, "icon-xiaohuangji", "bg-daoju-lan", "小黄鸡", "2", 0.7f), Slot(1));
        Assert.False(Slot(2).active);

        Panel.InitData(new[] { (int)PropType.CardA, (int)PropType.CardB, (int)PropType.Model }, new[] { 3, 4, 5 });
        Assert.Equal(new[] { "wj-lvkuang", "wj-lankuang", "wj-zikuang" }, new[] { Slot(0).bg, Slot(1).bg, Slot(2).bg });
        Assert.Equal(1f, Slot(0).scale);

        // When ShopPanel is passed as the source, Feather is scaled to 0.35 and Coin to 0.5.
        Panel.rewardList[0].Init((int)PropType.Feather, 1, PanelType.ShopPanel);
        Assert.Equal(0.35f, Slot(0).scale, 3);
        Panel.rewardList[0].Init((int)PropType.Coin, 1, PanelType.ShopPanel);
        Assert.Equal(0.5f, Slot(0).scale, 3);
        // The string overload shows one custom slot and hides the rest.
        Panel.Init("icon-x", "bg-y", "奖励", 9);
        Assert.Equal((true, "icon-x", "bg-y", "奖励", "9", 1f), Slot(0));
        Assert.False(Slot(1).active);
    }

    [Fact]
    public void CloseTapsShowQueuedRewardsThenCloseAndAreIgnoredWhileTweening()
    {
        bool closed = false;
        UIManager.Instance.ShowPanel(PanelType.RewardPanel, () => closed = true);
        Panel.InitData((int)PropType.Coin, 100);
        Panel.AddQueueReward(new RewardQueue((int)PropType.Energy, 5));
        Panel.AddQueueReward(new RewardQueue((int)PropType.Crystal, 6));

        // Taps during the 0.3 s opening tween are ignored, so the first reward stays.
        Panel.CloseOnClick();
        Assert.Equal("100", Slot(0).count);
        World.Wait(0.3f);
        Assert.Contains("Sound: ButtonClick", World.Log(Panel.CloseOnClick));
        Assert.Equal(("体力", "5"), (Slot(0).name, Slot(0).count));
        // Each later tap shows the next queued reward right away.
        Panel.CloseOnClick();
        Assert.Equal(("晶石", "6"), (Slot(0).name, Slot(0).count));

        // The first tap with an empty queue starts closing, and the second is ignored. The panel
        // hides once the tween ends, and the close callback passed to ShowPanel then runs.
        Panel.CloseOnClick();
        Panel.CloseOnClick();
        Assert.True(Panel.gameObject.activeSelf);
        World.Wait(0.3f);
        Assert.False(Panel.gameObject.activeSelf);
        Assert.True(closed);
    }
}

public class RankRulePanelTests
{
    [Fact]
    public void RowsShowEachTierAndCloseButtonCloses()
    {
        World.Start();
        UIManager.Instance.ShowPanel(PanelType.RankRulePanel, null);
        var panel = (RankRulePanel)UnityEngine.Object.FindObjectsOfType(typeof(RankRulePanel))[0];

        Assert.Equal(new[] { "青铜", "白银", "黄金", "铂金", "钻石", "王者" }, panel.itemList.Select(i => i.nameText.text));
        // The six tier thresholds as shown in the score column.
        Assert.Equal(new[] { "0", "500", "1500", "3000", "5000", "8000" }, panel.itemList.Select(i => i.scoreText.text));
        Assert.Equal("icon-duanwei6", panel.itemList[5].iconImage.sprite.name);

        Assert.Contains("Sound: ButtonClick", World.Log(panel.CloseOnClick));
        World.Wait(0.2f);
        Assert.False(panel.gameObject.activeSelf);
    }
}
