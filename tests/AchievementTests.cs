/*
 * Tests the achievement page by raising achievement counts, opening the task page and reading its
 * rows, level header, progress bar and reward icons. Counts are raised either by upgrading a
 * building through PlayerData or directly through AchievementCheckManager. Tweened values are read
 * after World.Wait advances simulated time. xUnit builds a new instance for each test, so
 * World.Start runs before every one.
 */
using System.Linq;
using Xunit;

public class AchievementPageTests
{
    public AchievementPageTests() => World.Start();

    private static AchievementPage Page => AchievementPage.Instance;
    private static PlayerAchievementData Data => PlayerAchievementData.Instance;

    /// <summary>
    /// Row reads the i-th child of itemContent, which is the displayed order and changes as
    /// claimable rows sort first. Item keeps pointing at the same object whatever its position.
    /// </summary>
    private static AchievementItem Row(int i) => Page.itemContent.GetChild(i).GetComponent<AchievementItem>();

    // Rows in table order: MaxScore, CityUpgradeCount.
    private static AchievementItem Item(int i) => (AchievementItem)UnityEngine.Object.FindObjectsOfType(typeof(AchievementItem))[i];

    /// <summary>
    /// One flag per reward icon, in list order, telling whether that icon is active.
    /// </summary>
    private static bool[] Icons => Page.rewardIcons.Select(icon => icon.activeSelf).ToArray();

    private static void Show()
    {
        UIManager.Instance.ShowPanel(PanelType.TaskPage, null);
    }

    private static void Upgrade(int times)
    {
        for (int i = 0; i < times; i++)
        {
            // Each call raises city 0's building 0 by one level. That adds one to CityUpgradeCount
            // and one to the MaxScore count, which starts at 1.
            PlayerData.Instance.UpgradeBuilding(0, 0);
        }
    }

    [Fact]
    public void ShowListsClaimableRowsFirstWithTheLevelBarAndReward()
    {
        // Three upgrades put CityUpgradeCount at 3, filling its first target of 3 so that row is
        // claimable. MaxScore reaches 4 of 10 and is not claimable.
        Upgrade(3);
        Data.Experience = 3;
        Show();

        // Two rows of 260 plus 220 of extra height.
        Assert.Equal(260 * 2 + 220, Page.itemContent.sizeDelta.y);
        // The claimable city row (Index 2) is placed above the score row (Index 1).
        Assert.Equal(new[] { 2, 1 }, new[] { Row(0).Index, Row(1).Index });
        Assert.Equal(("城市建设", "等级 0/3", "3/3"), (Row(0).nameText.text, Row(0).levelText.text, Row(0).progressText.text));
        Assert.Equal(("分数达人", "4/10"), (Row(1).nameText.text, Row(1).progressText.text));
        Assert.Equal(("成就等级：1", "3/50"), (Page.levelText.text, Page.progressText.text));
        // The page reacts to a later Experience change without being reopened, as the check after
        // setting 4 shows.
        Assert.False(Page.jingDuEff.activeSelf);
        Assert.Equal("bg-cj-bxjld", Page.rewardBg.sprite.name);
        Assert.Equal(new[] { true, false, false, false }, Icons);

        // After 0.1 s the first row has grown further than the second, so the rows scale in one
        // after another. The bar is still tweening toward 3/50 = 0.06.
        World.Wait(0.1f);
        Assert.True(Row(0).transform.localScale.x > Row(1).transform.localScale.x);
        Assert.InRange(Page.progressBar.GetCurProgress(), 0.001f, 0.05f);
        World.Wait(0.6f);
        Assert.Equal(0.06f, Page.progressBar.GetCurProgress(), 3);
        Assert.Equal(1f, Row(1).transform.localScale.x);

        Data.Experience = 4;
        Assert.True(Page.jingDuEff.activeSelf);

        UIManager.Instance.HidePanel(PanelType.TaskPage);
        // Reopening in EXTEND mode shows the rows at full scale at once.
        TaskPage.Instance.CurPageType = ENUM_TASKPAGE_TYPE.EXTEND;
        Show();
        Assert.Equal(1f, Row(1).transform.localScale.x);
    }

    [Fact]
    public void ClaimRaisesTheLevelsAndMovesTheRowToTheBottom()
    {
        Upgrade(3);
        Show();
        World.Wait(1);
        AchievementItem city = Row(0), score = Row(1);

        // MaxScore is at 4 of 10, so this claim changes nothing.
        score.ClaimOnClick();
        Assert.Equal((1, 0, 0), (Data.Level, Data.Experience, Data.GetLevel("MaxScore")));

        // Claiming the city row plays the reward sound. It raises that row to level 1, whose next
        // target is 10, and takes the achievement level from 1 to 2 with 10 of 80 experience. The
        // second reward icon then becomes active.
        Assert.Contains("Sound: Reward", World.Log(city.ClaimOnClick));
        Assert.Equal(("等级 1/3", "3/10"), (city.levelText.text, city.progressText.text));
        Assert.Equal((2, 10), (Data.Level, Data.Experience));
        Assert.Equal(("成就等级：2", "10/80"), (Page.levelText.text, Page.progressText.text));
        Assert.Equal(new[] { false, true, false, false }, Icons);
        // The claimed row moves to the bottom of the list at once. Its TransformIndex stays 0
        // until the move tween ends about 0.7 s later.
        Assert.Same(city, Row(1));
        Assert.Equal(0, city.TransformIndex);

        World.Wait(0.2f);
        Assert.True(Page.levelText.transform.localScale.x > 1.1f);
        World.Wait(0.5f);
        Assert.Equal((260f, 0f), (score.transform.localPosition.y, city.transform.localPosition.y));
        Assert.Equal((0, 1), (score.TransformIndex, city.TransformIndex));
        Assert.Equal(1f, Page.levelText.transform.localScale.x, 3);
        // 10/80 = 0.125.
        Assert.Equal(0.125f, Page.progressBar.GetCurProgress(), 3);

        // At 3 of 10 the city row is not claimable again, so experience stays at 10.
        city.ClaimOnClick();
        Assert.Equal(10, Data.Experience);
        PlayerData.Instance.SaveData();
        // Fresh instances read the saved level 2 and city row level 1 back from disk.
        Assert.Equal((2, 1), (new PlayerAchievementData().Level, new PlayerAchievementData().GetLevel("CityUpgradeCount")));
    }

    [Fact]
    public void TopLevelRowsFinishHideAndShowTheAllDoneMark()
    {
        // Counts of 30 and 60 are enough to claim every city level and several score levels in a
        // row.
        AchievementCheckManager.Instance.Check(AchievementType.CityUpgradeCount, 30);
        AchievementCheckManager.Instance.Check(AchievementType.MaxScore, 60);
        Show();
        AchievementItem score = Item(0), city = Item(1);
        Assert.False(Page.IsHasFinish());

        // Only three of the four clicks take effect. The row stops at its top level 3, with 30/30.
        for (int i = 0; i < 4; i++)
        {
            city.ClaimOnClick();
        }

        Assert.Equal(("等级 3/3", "30/30"), (city.levelText.text, city.progressText.text));
        Assert.Equal((3, 50), (Data.Level, Data.Experience));
        Assert.True(Page.IsHasFinish());
        // Finishing one row makes IsHasFinish true, but finishGo appears only once the page is
        // complete.
        Assert.False(Page.finishGo.activeSelf);

        score.ClaimOnClick();
        score.ClaimOnClick();
        Assert.Equal((4, 10), (Data.Level, Data.Experience));
        // At level 4 the header keeps adding experience past 200 (190 + 40 = 230) without
        // levelling up. The last reward icon and the second background sprite then show.
        Data.Experience = 190;
        score.ClaimOnClick();
        Assert.Equal((4, "230/200"), (Data.Level, Page.progressText.text));
        Assert.True(Page.finishGo.activeSelf);
        Assert.Equal("bg-cj-bxjld2", Page.rewardBg.sprite.name);
        Assert.Equal(new[] { false, false, false, true }, Icons);

        UIManager.Instance.HidePanel(PanelType.TaskPage);
        Show();
        // When the page is reopened, rows at their top level are hidden.
        Assert.False(city.gameObject.activeSelf || score.gameObject.activeSelf);

        Page.canShowAd = false;
        // canShowAd turns back on between 29.9 s and 30.1 s after the reset call.
        Page.ResetSceneAchievementPageCDInvoke();
        World.Wait(29.9f);
        Assert.False(Page.canShowAd);
        World.Wait(0.2f);
        Assert.True(Page.canShowAd);
    }
}
