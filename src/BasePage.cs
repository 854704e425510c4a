using UnityEngine;

/// <summary>
/// 页面基类: a page inside a panel.
/// </summary>
public class BasePage : MonoBehaviour
{
    public virtual void Init()
    {
    }
}
