using DG.Tweening;
using UnityEngine;

/// <summary>
/// 界面基类. Show pops the panel open and OnCloseClick shrinks it before UIManager hides it;
/// isOpening and isClosing are true while those tweens run.
/// </summary>
public class BasePanel : MonoBehaviour
{
    public PanelType panelType;
    protected bool isOpening;
    protected bool isClosing;
    private UITweenData panelData;

    public virtual void Init()
    {
        panelData = new UITweenData(transform);
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        isOpening = true;
        transform.localScale = panelData.oriLocalScale * 0.5f;
        transform.DOScale(panelData.oriLocalScale, 0.2f).OnComplete(() => isOpening = false);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnCloseClick()
    {
        isClosing = true;
        transform.DOScale(panelData.oriLocalScale * 0.5f, 0.15f).OnComplete(() =>
        {
            isClosing = false;
            UIManager.Instance.HidePanel(panelType);
        });
    }
}
