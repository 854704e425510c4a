using UnityEngine;

/// <summary>
/// 资源管理: builds panels and UI items from their prefabs under Resources/UI.
/// </summary>
public class ResourcesManager : SingletonBase<ResourcesManager>
{
    public BasePanel LoadPanel(PanelType type)
    {
        GameObject prefab = Resources.Load<GameObject>("UI/Panel/" + type);
        return prefab == null ? null : Object.Instantiate(prefab).GetComponent<BasePanel>();
    }

    public GameObject LoadUIItem(string name)
    {
        return Object.Instantiate(Resources.Load<GameObject>("UI/Item/" + name));
    }
}
