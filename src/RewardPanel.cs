/*
 * Shows reward popups. RewardItem turns a prop id or explicit sprite names into one icon slot.
 * RewardPanel fills its slots from a single reward or from parallel arrays and hides the unused
 * ones. Rewards added with AddQueueReward wait in a queue: each close click shows the next queued
 * reward in place of the current one, and the panel closes only when the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardItem : MonoBehaviour
{
    public Image bgImage;
    public Image iconImage;
    public TMPro.TextMeshProUGUI countText;
    public TMPro.TextMeshProUGUI nameText;

    /// <summary>
    /// Sprite names are used as given, and the icon scale is always reset to 1, with no per-prop or
    /// shop scaling.
    /// </summary>
    public void Init(string iconName, string bgName, string propName, int count)
    {
        iconImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, iconName);
        iconImage.SetNativeSize();
        bgImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, bgName);
        // countText and nameText may be left unassigned on a prefab; unassigned ones are skipped.
        if (countText != null)
        {
            countText.text = count.ToString();
        }

        if (nameText != null)
        {
            nameText.text = propName;
        }

        iconImage.transform.localScale = Vector2.one;
    }

    public void Init(int propId, int propCount, PanelType panelType = PanelType.None)
    {
        string iconName = PropTypeData.Instance.GetIconName(propId);
        iconImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, iconName);
        iconImage.SetNativeSize();

        PropType propType = (PropType)propId;
        // Any prop type not listed below keeps this default frame.
        string bgName = "bg-daoju-lan";
        switch (propType)
        {
            case PropType.CardC:
            case PropType.CardD:
                bgName = "bg-daoju-huang";
                break;
            case PropType.CardA:
                bgName = "wj-lvkuang";
                break;
            case PropType.CardB:
                bgName = "wj-lankuang";
                break;
            case PropType.Model:
                bgName = "wj-zikuang";
                break;
        }

        bgImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, bgName);
        if (countText != null)
        {
            countText.text = propCount.ToString();
        }

        if (nameText != null)
        {
            nameText.text = PropTypeData.Instance.GetName(propId);
        }

        // These five props draw at 0.7 scale. In the shop panel every icon is halved again, so a
        // Feather there ends at 0.35.
        if (propType == PropType.Feather || propType == PropType.HairyCaterpillar ||
            propType == PropType.YellowChick || propType == PropType.RoundLuminousStone ||
            propType == PropType.StrangeCreature)
        {
            iconImage.transform.localScale = Vector2.one * 0.7f;
        }
        else
        {
            iconImage.transform.localScale = Vector2.one;
        }

        if (panelType == PanelType.ShopPanel)
        {
            iconImage.transform.localScale = iconImage.transform.localScale * 0.5f;
        }
    }
}

/// <summary>
/// Holds one prop id and one count. CloseOnClick shows it through the single-item InitData.
/// </summary>
public class RewardQueue
{
    public int propType;
    public int propCount;

    public RewardQueue(int propType, int propCount)
    {
        this.propType = propType;
        this.propCount = propCount;
    }
}

public class RewardPanel : BasePanel
{
    public static RewardPanel Instance;
    public List<RewardItem> rewardList = new List<RewardItem>();

    //未加载完的奖励弹窗
    private Queue<RewardQueue> rewardQuenes = new Queue<RewardQueue>();

    public override void Init()
    {
        base.Init();
        Instance = this;
        rewardQuenes.Clear();
    }

    /// <summary>
    /// Shows one reward from explicit sprite names in the first slot and hides every other slot.
    /// </summary>
    public void Init(string iconName, string bgName, string propName, int count, System.Action closeAction = null)
    {
        for (int i = 0; i < rewardList.Count; i++)
        {
            if (i == 0)
            {
                rewardList[i].gameObject.SetActive(true);
                rewardList[i].Init(iconName, bgName, propName, count);
            }
            else
            {
                rewardList[i].gameObject.SetActive(false);
            }
        }
    }

    //刷新奖励队列
    public void AddQueueReward(RewardQueue rewardQueue)
    {
        rewardQuenes.Enqueue(rewardQueue);
    }

    public void InitData(int propType, int propCount)
    {
        for (int i = 0; i < rewardList.Count; i++)
        {
            if (i == 0)
            {
                rewardList[i].gameObject.SetActive(true);
                rewardList[i].Init(propType, propCount);
            }
            else
            {
                rewardList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Slot i shows entry i, and entries beyond rewardList.Count are dropped. propCountArr needs at
    /// least as many entries as the types shown. For example, two types with four slots fill slots
    /// 0–1 and hide slots 2–3.
    /// </summary>
    public void InitData(int[] propTypeArr, int[] propCountArr)
    {
        for (int i = 0; i < rewardList.Count; i++)
        {
            if (i < propTypeArr.Length)
            {
                rewardList[i].gameObject.SetActive(true);
                rewardList[i].Init(propTypeArr[i], propCountArr[i]);
            }
            else
            {
                rewardList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Works like the int overload, with each PropType cast to its int id.
    /// </summary>
    public void InitData(PropType[] propTypeArr, int[] propCountArr)
    {
        for (int i = 0; i < rewardList.Count; i++)
        {
            if (i < propTypeArr.Length)
            {
                rewardList[i].gameObject.SetActive(true);
                rewardList[i].Init((int)propTypeArr[i], propCountArr[i]);
            }
            else
            {
                rewardList[i].gameObject.SetActive(false);
            }
        }
    }

    public void CloseOnClick()
    {
        // Clicks during the open or close transition are ignored, so one click cannot skip two
        // queued rewards.
        if (isClosing || isOpening)
        {
            return;
        }

        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        // The next queued reward replaces the current content without the panel reopening.
        if (rewardQuenes.Count > 0)
        {
            RewardQueue temp = rewardQuenes.Dequeue();
            InitData(temp.propType, temp.propCount);
        }
        else
        {
            OnCloseClick();
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
        AudioManager.Instance.PlaySound(SoundName.Reward);
    }
}
