/*
 * Shows the leaderboard. On Show it checks the network and reports the local score record to the
 * "score" endpoint. Only after that report succeeds does it fetch the top list from "rank". The
 * reply fills userDataList, which DynamicList renders, and its "self" entry drives the player's
 * own rank, score and dan display. While a request is pending or the device is offline, NetContent
 * covers RankContent and switches between a reconnect view and a no-network view.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row as the server returns it; Newtonsoft fills these fields from the JSON keys
/// of each entry. serial is the rank position, and SetSelfRank treats -1 as not on the board.
/// </summary>
public class UserData
{
    public int achievement;
    public int headImage;
    public string nickName;
    public int serial;
}

/// <summary>
/// 排行榜页面
/// </summary>
public class RankPanel : BasePanel
{
    public static RankPanel Instance;
    public GameObject RankContent;
    public GameObject NetContent;
    public GameObject ReconnectContent; //重连页面
    public GameObject DisconnectContent; //暂无网络页面
    public TextMeshProUGUI rankText; //我的排名
    public TextMeshProUGUI scoreText; //我的积分
    public TextMeshProUGUI nextScoreText; //下一段积分
    public TextMeshProUGUI descText; //积分提示描述
    public Image myRankIcon;
    public Text nameText; //我的昵称
    public Image danImage; //我的段位
    public Image nextDanImage; //下一个段位

    public DynamicList dynamicList;

    /// <summary>
    /// Cleared and rebuilt on every successful rank reply, then handed to dynamicList as its data
    /// provider.
    /// </summary>
    private List<UserData> userDataList = new List<UserData>();
    private UserData selfUserData;
    /// <summary>
    /// SetSelfRank replaces only the "N" with the next dan's name; the rest of the text, spaces
    /// included, is shown as written.
    /// </summary>
    private string descStr = "积分达到                   分晋升为N段位";

    public override void Init()
    {
        base.Init();
        Instance = this;
        // Starts under the cover on the reconnect view, so no stale ranking is visible before the
        // first reply.
        ShowNetContent();
        ShowReconnect();
        dynamicList.Init(null, null);
    }

    public override void Show()
    {
        base.Show();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Rank);
        // Every Show restarts the whole request chain, so the list is refreshed each time the
        // panel opens.
        CheckNetworkReachabe();
    }

    /// <summary>
    /// 检查网络
    /// </summary>
    private void CheckNetworkReachabe()
    {
        // If the network is reachable, the cover stays on the reconnect view and the score report
        // starts; if not, the no-network view shows and nothing is sent.
        if (DeviceTool.Instance.IsNetworkReachabe())
        {
            ShowNetContent();
            ShowReconnect();
            SendUpdateRequest();
        }
        else
        {
            ShowNetContent();
            ShowDisconnect();
        }
    }

    //显示网络页面
    private void ShowNetContent()
    {
        RankContent.SetActive(false);
        NetContent.SetActive(true);
    }

    //隐藏网络页面
    void HideNetContent()
    {
        RankContent.SetActive(true);
        NetContent.SetActive(false);
    }

    //显示重连
    private void ShowReconnect()
    {
        ReconnectContent.SetActive(true);
        DisconnectContent.SetActive(false);
    }

    //显示暂无网络
    private void ShowDisconnect()
    {
        ReconnectContent.SetActive(false);
        DisconnectContent.SetActive(true);
    }

    /// <summary>
    /// 设置自己的历史积分和段位
    /// </summary>
    void SetSelfRank()
    {
        nameText.text = selfUserData.nickName;
        scoreText.text = selfUserData.achievement.ToString();
        // A serial of -1 from the server means the player has no place on the board.
        if (selfUserData.serial == -1)
        {
            rankText.text = "未上榜";
        }
        else
        {
            rankText.text = selfUserData.serial.ToString();
        }

        int danIndex = DanData.Instance.GetDanIndex(selfUserData.achievement);
        string danName = DanData.Instance.GetSpriteName(danIndex);
        danImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, danName);
        danImage.SetNativeSize();

        // The next dan index stops at 6: index 3 shows dan 4 as the target, while index 6 shows
        // dan 6 again.
        int nextDanIndex = danIndex < 6 ? danIndex + 1 : danIndex;
        string nextDanName = DanData.Instance.GetSpriteName(nextDanIndex);
        nextDanImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, nextDanName);
        nextDanImage.SetNativeSize();

        nextScoreText.text = DanData.Instance.GetScore(nextDanIndex).ToString();

        descText.text = descStr.Replace("N", DanData.Instance.GetName(nextDanIndex));

        // Only ranks 1 to 3 get a medal icon instead of the number; -1, 0 and anything above 3
        // keep the plain text. For example, serial 2 loads "icon-dier" and hides rankText.
        if (selfUserData.serial > 3 || selfUserData.serial < 1)
        {
            myRankIcon.gameObject.SetActive(false);
            rankText.gameObject.SetActive(true);
            return;
        }

        string myIcon = "icon-diyi";
        switch (selfUserData.serial)
        {
            case 1:
                myIcon = "icon-diyi";
                break;
            case 2:
                myIcon = "icon-dier";
                break;
            case 3:
                myIcon = "icon-disan";
                break;
        }
        myRankIcon.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, myIcon);
        myRankIcon.SetNativeSize();
        myRankIcon.gameObject.SetActive(true);
        rankText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 更新积分
    /// </summary>
    public void SendUpdateRequest()
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("packageName", DeviceTool.Instance.GetPackageName());
        dictionary.Add("userMark", DeviceTool.Instance.GetUserId());
        // The local score record is uploaded first, so the rank reply already accounts for it.
        dictionary.Add("score", PlayerData.Instance.ScoreRecord);

        HttpTool.Instance.Get("score", dictionary, OnUpdateFinished);
    }

    public void SendTopRequest()
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("packageName", DeviceTool.Instance.GetPackageName());
        dictionary.Add("userMark", DeviceTool.Instance.GetUserId());
        // Fixed query for the first page of 30 entries; type 4 is passed unchanged.
        dictionary.Add("type", 4);
        dictionary.Add("page", 1);
        dictionary.Add("pageSize", 30);
        HttpTool.Instance.Get("rank", dictionary, OnTopFinished);
    }

    private void OnUpdateFinished(string result)
    {
        // If the text is not a JSON object, dictionary is null and the indexer below throws inside
        // the try, so the failure is only logged.
        Dictionary<string, object> dictionary = Json.Deserialize(result) as Dictionary<string, object>;
        try
        {
            // Unboxing must match the stored type exactly, so the number is unboxed as long first;
            // a missing key or any other type throws into the catch.
            int error = (int) (long) dictionary["error"];
            if (error == 0)
            {
                //积分上报成功
                SendTopRequest();
            }
            else if (error == 10006)
            {
                // Error 10006 opens the nickname panel instead of loading the ranking.
                UIManager.Instance.ShowPanel(PanelType.NickNamePanel, null);
            }
            else
            {
                // Any other error code leaves the cover on the reconnect view.
                ShowReconnect();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    private void OnTopFinished(string result)
    {
        // Any parse or shape failure here, including a missing "ranks" or "self" key, lands in the
        // catch and shows the maintenance toast.
        Dictionary<string, object> dictionary = Json.Deserialize(result) as Dictionary<string, object>;
        try
        {
            int error = (int) (long) dictionary["error"];
            if (error == 0)
            {
                HideNetContent();
                List<object> rankList = dictionary["ranks"] as List<object>;
                userDataList.Clear();
                for (int i = 0; i < rankList.Count; i++)
                {
                    // Each entry arrives as a MiniJSON dictionary; it is written back to JSON text
                    // so Newtonsoft can bind it to UserData.
                    UserData userData =
                        JsonConvert.DeserializeObject<UserData>(Json.Serialize(rankList[i]));
                    userDataList.Add(userData);
                }

                dynamicList.SetDataProvider(userDataList);
                dynamicList.BeforPlayShow();
                // Unity will not start a coroutine on an inactive object, so the animation is
                // skipped when the panel is hidden.
                if (gameObject.activeSelf)
                {
                    //避免切Tab 报错
                    StartCoroutine(PlayShowAnim());
                }

                // The player's own entry arrives in the same reply, so the self rank is refreshed
                // together with the list.
                selfUserData =
                    JsonConvert.DeserializeObject<UserData>(Json.Serialize(dictionary["self"]));
                SetSelfRank();
            }
            else
            {
                PlatformSetting.Instance.ShowToast("亲，服务器正在维护哦！");
            }
        }
        catch (System.Exception e)
        {
            PlatformSetting.Instance.ShowToast("亲，服务器正在维护哦！");
            Debug.LogError(e.Message);
        }
    }
    
    //因为有个选中的动画，所以延迟执行
    IEnumerator PlayShowAnim()
    {
        yield return new WaitForSeconds(0.1f);
        // UpdatePos is held false for the 1.05 s the show animation is given, then turned back on.
        dynamicList.UpdatePos = false;
        dynamicList.PlayShowAnim(0.1f);
        yield return new WaitForSeconds(1.05f);
        dynamicList.UpdatePos = true;
    }

    public void CloseOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        OnCloseClick();
    }

    public void RuleOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        UIManager.Instance.ShowPanel(PanelType.RankRulePanel, null);
    }

    public void ReconnectOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        // ShowReconnect gives immediate feedback; CheckNetworkReachabe then either keeps that view
        // and resends the report, or swaps to the no-network view.
        ShowReconnect();
        CheckNetworkReachabe();
    }
}
