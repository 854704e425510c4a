using System;
using System.Collections.Generic;

/// <summary>
/// 界面管理: loads every panel at start and shows or hides them by type.
/// </summary>
public class UIManager : SingletonMonoBehaviour<UIManager>
{
    private readonly Dictionary<PanelType, BasePanel> panelDic = new Dictionary<PanelType, BasePanel>();
    private readonly Dictionary<PanelType, Action> closeActionDic = new Dictionary<PanelType, Action>();

    /// <summary>
    /// Loads each panel's prefab under this object and Inits it hidden. Types without a prefab are
    /// skipped.
    /// </summary>
    public void Init()
    {
        foreach (PanelType type in Enum.GetValues(typeof(PanelType)))
        {
            BasePanel panel = ResourcesManager.Instance.LoadPanel(type);
            if (panel == null)
            {
                continue;
            }

            panel.panelType = type;
            panel.transform.SetParent(transform);
            panel.gameObject.SetActive(false);
            panel.Init();
            panelDic[type] = panel;
        }
    }

    /// <summary>
    /// Shows the panel on top of the others. closeAction runs once, when the panel is next hidden.
    /// </summary>
    public void ShowPanel(PanelType type, Action closeAction)
    {
        closeActionDic[type] = closeAction;
        panelDic[type].transform.SetAsLastSibling();
        panelDic[type].Show();
    }

    public void HidePanel(PanelType type)
    {
        panelDic[type].Hide();
        closeActionDic.Remove(type, out Action closeAction);
        closeAction?.Invoke();
    }
}
