using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 进度条 over an image fill.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Image fillImage;

    public void SetProgress(float progress)
    {
        fillImage.fillAmount = progress;
    }

    public float GetCurProgress()
    {
        return fillImage.fillAmount;
    }
}
