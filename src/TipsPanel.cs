/*
 * Fills the icon and text from PropTypeData for one prop type, then closes the panel and passes
 * callBack the ad's result, or false when the close button is used.
 */
using System;
using MyGameAnalytics;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// 道具不足提示: offers a video instead of the lacking prop and reports to callBack whether it was
/// watched.
/// </summary>
public class TipsPanel : BasePanel
{
    public static TipsPanel Instance;
    public Action<bool> callBack;
    public Image iconImage;
    public TextMeshProUGUI tipsText;

    public override void Init()
    {
        base.Init();
        Instance = this;
    }

    public void InitData(PropType propType)
    {
        iconImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, PropTypeData.Instance.GetIconName((int)propType));
        iconImage.SetNativeSize();
        tipsText.text = PropTypeData.Instance.GetName((int)propType) + "不足";
    }

    //看视频
    public void OnConfirmClick()
    {
        AdManager.Instance.ShowAD(ADSpot.VideoTips, Report, false);
    }

    public void OnCloseBtnClick()
    {
        Report(false);
    }

    private void Report(bool isSuccess)
    {
        Action<bool> action = callBack;
        // callBack is taken and cleared before the panel closes and before it runs, so a second
        // Report before callBack is set again invokes nothing; callers assign it anew for each
        // showing.
        callBack = null;
        OnCloseClick();
        action?.Invoke(isSuccess);
    }
}
