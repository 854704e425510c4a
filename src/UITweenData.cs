using UnityEngine;

/// <summary>
/// A transform with the scale and position it had when the tween data was taken, to tween back to.
/// </summary>
public class UITweenData
{
    public Transform transform;
    public Vector3 oriLocalScale;
    public Vector3 oriLocalPos;

    public UITweenData(Transform transform)
    {
        this.transform = transform;
        oriLocalScale = transform.localScale;
        oriLocalPos = transform.localPosition;
    }

    public Vector3 GetOriScale()
    {
        return oriLocalScale;
    }
}
