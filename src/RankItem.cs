/*
 * Fills one rank row with its rank number, nickname and achievement value from a UserData.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 排行榜条目
/// </summary>
public class RankItem : MonoBehaviour
{
    public TextMeshProUGUI serialText;
    public Text nickNameText;
    public TextMeshProUGUI achievementText;

    public void Init(UserData data)
    {
        serialText.text = data.serial.ToString();
        nickNameText.text = data.nickName;
        achievementText.text = data.achievement.ToString();
    }
}
