/// <summary>
/// 任务界面: the panel holding the achievement page.
/// </summary>
public class TaskPage : BasePanel
{
    public static TaskPage Instance;

    public AchievementPage achievementPage;
    public ENUM_TASKPAGE_TYPE CurPageType;

    public override void Init()
    {
        base.Init();
        // Instance points at whichever TaskPage ran Init last, and stays null until one has.
        Instance = this;
        achievementPage.Init();
    }

    public override void Show()
    {
        base.Show();
        // The page's data is refreshed before its show tween starts, each time the panel shows.
        achievementPage.PageChangeRefresh();
        achievementPage.ShowTween();
    }
}
