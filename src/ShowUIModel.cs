using UnityEngine;

/// <summary>
/// 界面模型展示: shows one role model at a time. The art is missing, so a model is a blank object
/// named for the role.
/// </summary>
public class ShowUIModel : MonoBehaviour
{
    private GameObject model;

    public void LoadModel(int roleId, PanelType panelType)
    {
        Destroy(model);
        model = new GameObject("Role" + roleId);
        model.transform.SetParent(transform);
    }
}
