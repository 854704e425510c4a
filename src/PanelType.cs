/// <summary>
/// 界面类型: each panel's prefab is Resources/UI/Panel/&lt;name&gt;.
/// </summary>
public enum PanelType
{
    None,
    RankPanel,
    RankRulePanel,
    RebornPanel,
    RewardPanel,
    TipsPanel,
    TaskPage,
    NickNamePanel,
    GetRollChangePanel,
    ScorePanel,
    GameUIPanel,
    ShopPanel,
}
