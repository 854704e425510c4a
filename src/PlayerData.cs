/*
 * Keeps the player's main save record: profile, cities and buildings, role, currency props, score,
 * monster kills, ad counters and quit time, all grouped under PlayerDataParam and loaded from
 * stored JSON on construction. Properties wrap the nested fields, and the values the UI follows
 * raise an Action<int> event after each write. On a fresh save the constructor builds one CityData
 * per configured city with every building at level 0. UpgradeBuilding is the busiest path: it
 * raises levels, may unlock the next city, bumps the score multiple and reports to the task, daily
 * task and achievement checkers. SaveData stamps the quit time, then saves this record followed by
 * the other player stores.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerData : IJsonData<PlayerData>
{
    public PlayerDataParam playerData;
    #region 事件
    public Action<int> EnergyChange; //体力改变

    public Action<int> CrystalChange; //晶石改变

    public Action<int> JewelChange; //宝石改变

    public Action<int> CapsuleChange; //胶囊改变

    public Action<int> ScoreMultipleChange; //积分倍数改变

    public Action<int> ScoreRecordChange; //成绩改变

    public Action<int> MonsterChange; //怪物击杀量改变

    public Action<int> CurRoleIdChange; //当前角色id改变

    public Action<int> CurCityIndexChange; //当前城市索引改变

    public Action<int> MaxCityIndexChange; //解锁城市索引改变
    #endregion

    public PlayerData()
    {
        var data = InitData(typeof(PlayerData).Name, true, false);
        playerData = JsonConvert.DeserializeObject<PlayerDataParam>(data);
        // An empty city list means nothing was stored, so one CityData is built per city that
        // CityUpgradeData reports, with one level-0 entry per building. For example, 2 cities with
        // 3 and 4 buildings give buildingList lengths of 3 and 4, each with totalLevel 0.
        if (playerData.cityInfo.CityList.Count == 0)
        {
            //无存储数据则初始化
            int cityCount = CityUpgradeData.Instance.GetCityCount();
            for (int i = 0; i < cityCount; i++)
            {
                CityData cityData = new CityData();
                cityData.totalLevel = 0;
                int buildingCount = CityUpgradeData.Instance.GetBuildingCount(i);
                for (int j = 0; j < buildingCount; j++)
                {
                    cityData.buildingList.Add(0);
                }

                playerData.cityInfo.CityList.Add(cityData);
            }
        }

        // The first-entry events fire only while the flag is set. Clearing it here changes only
        // the in-memory record, so it lasts only once SaveData writes the record; until then, a
        // fresh load from storage still sees it set.
        if (playerData.playerInfo.isFirstEnterGame)
        {
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.FirstPlayGameAndStart);
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ReYun,
                new[]
                {
                    "TrackType",
                    CollectInfoEvent.TrackType.event_1.ToString(),
                });

            playerData.playerInfo.isFirstEnterGame = false;
        }
    }

    #region 游戏基本

    public string NickName //昵称
    {
        get => playerData.playerInfo.NickName;
        set => playerData.playerInfo.NickName = value;
    }

    public int ScoreRecord //最高记录
    {
        get => playerData.scoreInfo.ScoreRecord;
        set
        {
            playerData.scoreInfo.ScoreRecord = value;
            ScoreRecordChange?.Invoke(value);
        }
    }

    public int ScoreMultiple //分数倍数
    {
        get => playerData.scoreInfo.ScoreMultiple;
        set
        {
            playerData.scoreInfo.ScoreMultiple = value;
            ScoreMultipleChange?.Invoke(value);
        }
    }

    public int HitMonster //怪物击杀数
    {
        get => playerData.monsterInfo.HitMonster;
        set
        {
            playerData.monsterInfo.HitMonster = value;
            MonsterChange?.Invoke(value);
        }
    }

    public int CurRoleId //角色id
    {
        get => playerData.roleInfo.CurRoleId;
        set
        {
            playerData.roleInfo.CurRoleId = value;
            CurRoleIdChange?.Invoke(value);
        }
    }

    public int RoleEffectLevel //角色特效
    {
        get => playerData.roleInfo.RoleEffectLevel;
        set => playerData.roleInfo.RoleEffectLevel = value;
    }

    public int Level_CheckAdd
    {
        get => playerData.turnTableInfo.level_CheckAdd;
        set => playerData.turnTableInfo.level_CheckAdd = value;
    }

    public int Level_CheckRewardSucceed
    {
        get => playerData.turnTableInfo.level_CheckRewardSucceed;
        set => playerData.turnTableInfo.level_CheckRewardSucceed = value;
    }
    #endregion

    #region 道具资源

    /// <summary>
    /// Only the four currency types are stored here. Any other PropType, such as the clip types,
    /// reads as 0.
    /// </summary>
    public int GetPropNum(PropType propType) //获取道具数量
    {
        int count = 0;
        switch (propType)
        {
            case PropType.Energy:
                count = playerData.propInfo.Energy;
                break;
            case PropType.Crystal:
                count = playerData.propInfo.Crystal;
                break;
            case PropType.Jewel:
                count = playerData.propInfo.Jewel;
                break;
            case PropType.Capsule:
                count = playerData.propInfo.Capsule;
                break;
        }

        return count;
    }

    public int GetHitMonsterNum()
    {
        return HitMonster;
    }

    /// <summary>
    /// Both AddHitMonsterNum and ReduceHitMonsterNum go through the HitMonster setter, so each
    /// change raises MonsterChange with the new total.
    /// </summary>
    public void AddHitMonsterNum(int hitNum)
    {
        HitMonster += hitNum;
    }

    public void ReduceHitMonsterNum(int hitNum)
    {
        HitMonster -= hitNum;
    }

    public bool HasProp(PropType propType, int count) //是否足够
    {
        return GetPropNum(propType) >= count;
    }

    /// <summary>
    /// Casts the raw int to PropType. A value outside the four currency types reads as 0, so it
    /// passes only when count is 0 or less.
    /// </summary>
    public bool HasProp(int propType, int count) //是否足够
    {
        return GetPropNum((PropType)propType) >= count;
    }

    public void AddPropNum(PropType propType, int addCount) //增加道具数量
    {
        // Clip props are not counted but recorded as owned parts through PlayerEquipData. The
        // range tests rely on the enum declaring the plane clip members contiguously from
        // PLANE_CLIP_1_1 to PLANE_CLIP_4_3, and the wing ones from WING_CLIP_1_1 to WING_CLIP_3_3.
        if (propType >= PropType.PLANE_CLIP_1_1 && propType <= PropType.PLANE_CLIP_4_3)
        {
            // The digits are read from the member name. In PLANE_CLIP_2_3, the characters at 11
            // and 13 are 2 and 3, so plane 2 gets clip 3.
            int machineIndex = int.Parse(propType.ToString().Substring(11, 1));
            int clipIndex = int.Parse(propType.ToString().Substring(13, 1));
            PlayerEquipData.Instance.AddPlaneClip(machineIndex, clipIndex);
        }
        else if ((propType >= PropType.WING_CLIP_1_1 && propType <= PropType.WING_CLIP_3_3))
        {
            // The wing prefix is one character shorter, so in WING_CLIP_3_1 positions 10 and 12
            // give wing 3, clip 1.
            int machineIndex = int.Parse(propType.ToString().Substring(10, 1));
            int clipIndex = int.Parse(propType.ToString().Substring(12, 1));
            PlayerEquipData.Instance.AddWingClip(machineIndex, clipIndex);
        }
        else
        {
            // Currency path. For example, 50 Crystal plus 20 stores 70 and raises
            // CrystalChange(70).
            int count = GetPropNum(propType);
            SetPropNum(propType, count + addCount);
        }
    }

    /// <summary>
    /// Subtracts as given with no lower bound; HasProp is the check for enough stock.
    /// </summary>
    public void ReducePropNum(PropType propType, int reduceCount) //减少道具数量
    {
        int count = GetPropNum(propType);
        SetPropNum(propType, count - reduceCount);
    }

    /// <summary>
    /// Writes the new total and raises the matching change event with it. Other PropType values
    /// change nothing and raise nothing.
    /// </summary>
    public void SetPropNum(PropType propType, int propCount) //设置道具数量
    {
        switch (propType)
        {
            case PropType.Energy:
                playerData.propInfo.Energy = propCount;
                EnergyChange?.Invoke(propCount);
                break;
            case PropType.Crystal:
                playerData.propInfo.Crystal = propCount;
                CrystalChange?.Invoke(propCount);
                break;
            case PropType.Jewel:
                playerData.propInfo.Jewel = propCount;
                JewelChange?.Invoke(propCount);
                break;
            case PropType.Capsule:
                playerData.propInfo.Capsule = propCount;
                CapsuleChange?.Invoke(propCount);
                break;
        }
    }

    #endregion

    #region 建筑

    public int CurCityIndex
    {
        get => playerData.cityInfo.CurCityIndex;
        set
        {
            // The stored index is kept within 0..4; for example, 6 stores 4.
            playerData.cityInfo.CurCityIndex = Mathf.Clamp(value, 0, 4);
            CurCityIndexChange?.Invoke(value);
        }
    }

    public int MaxCityIndex
    {
        get => playerData.cityInfo.MaxCityIndex;
        set
        {
            playerData.cityInfo.MaxCityIndex = Mathf.Clamp(value, 0, 4);
            MaxCityIndexChange?.Invoke(value);
        }
    }

    /// <summary>
    /// Returns the live list, so changes made through it go straight into the record that SaveData
    /// writes.
    /// </summary>
    public List<CityData> GetCityList()
    {
        return playerData.cityInfo.CityList;
    }

    /// <summary>
    /// Sums totalLevel over every city. With totals 3, 1 and 0 it returns 4, which IsEquipUnLock
    /// compares against 3.
    /// </summary>
    public int GetCityTotalLevel()
    {
        int totalLv = 0;
        for (int i = 0; i < playerData.cityInfo.CityList.Count; i++)
        {
            totalLv += playerData.cityInfo.CityList[i].totalLevel;
        }

        return totalLv;
    }

    public bool IsEquipUnLock()
    {
        // Each building upgrade adds 1 to its city's totalLevel, so this holds after three
        // upgrades in any mix of cities.
        return GetCityTotalLevel() >= 3;
    }

    /// <summary>
    /// 角色升级解锁
    /// </summary>
    /// <returns></returns>
    public bool IsRoleUpgradeUnLock()
    {
        // MaxCityIndex is zero-based, so this holds once the third city has been unlocked.
        return MaxCityIndex >= 2;
    }

    public int GetBuildingLevel(int cityIndex, int buildingIndex)
    {
        // Indexes straight into both lists, so a city or building index past the configured counts
        // throws.
        return playerData.cityInfo.CityList[cityIndex].buildingList[buildingIndex];
    }

    /// <summary>
    /// 升级建筑
    /// </summary>
    /// <param name="cityIndex"></param>
    /// <param name="buildingIndex"></param>
    public void UpgradeBuilding(int cityIndex, int buildingIndex)
    {
        // Both the building's own level and the city's totalLevel rise by one, keeping totalLevel
        // in step with buildingList.
        playerData.cityInfo.CityList[cityIndex].buildingList[buildingIndex]++;
        playerData.cityInfo.CityList[cityIndex].totalLevel++;

        // Unlock test: once this city's totalLevel reaches the total that CityUpgradeData gives
        // for it, the next city opens, capped at index 4. For example, with a target of 10, the
        // tenth upgrade moves MaxCityIndex from 0 to 1 through its clamping setter, which raises
        // MaxCityIndexChange.
        if (playerData.cityInfo.CityList[cityIndex].totalLevel >=
            CityUpgradeData.Instance.GetTotalLevel(cityIndex) && MaxCityIndex < 4)
        {
            MaxCityIndex++;
            // The per-city upgrade counter is reset here and then incremented below, so right
            // after an unlock it reads 1.
            playerData.cityInfo.CurCityUpgradeCount = 0;

            //到达新城市，埋点
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.PlayerArriveNewCity,
                new[] { "ID", (MaxCityIndex + 1).ToString() });


            // MaxCityIndex is already incremented at this point, so the report above sends it plus
            // one as a one-based city number. This switch adds extra tracking only when the new
            // index is 1 or 2.
            switch (MaxCityIndex)
            {
                case 1:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ReYun,
                        new[]
                        {
                            "TrackType",
                            CollectInfoEvent.TrackType.event_11.ToString(),
                        });
                    break;
                case 2:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ReYun,
                        new[]
                        {
                            "TrackType",
                            CollectInfoEvent.TrackType.event_12.ToString(),
                        });
                    break;
            }
        }

        // Runs on every upgrade, whether or not a city unlocked. The score multiple grows by one
        // through its setter, which raises ScoreMultipleChange. The daily task and upgrade-count
        // checks then get a step of 1, the task checks get 0, and the MaxScore achievement gets
        // the new multiple.
        ScoreMultiple += 1;
        playerData.cityInfo.CurCityUpgradeCount++;
        DailyTaskCheckManager.Instance.Check(DailyTaskType.CityUpgrade, 1);
        TaskCheckManager.Instance.Check(TaskType.CityUpgrade, 0);
        TaskCheckManager.Instance.Check(TaskType.CityMaxUpgrade, 0);
        AchievementCheckManager.Instance.Check(AchievementType.MaxScore, ScoreMultiple);
        AchievementCheckManager.Instance.Check(AchievementType.CityUpgradeCount, 1);
    }

    #endregion

    #region 兑换码

    public List<string> GetExchangeCodeList()
    {
        return playerData.playerInfo.ExchangeCodeList;
    }

    public void AddExchangeCode(string code)
    {
        playerData.playerInfo.ExchangeCodeList.Add(code);
    }

    #endregion

    #region 游戏统计

    public int GameCount //游戏次数
    {
        get => playerData.playerInfo.gameCount;
        set => playerData.playerInfo.gameCount = value;
    }

    public int SkyGameCount
    {
        get => playerData.playerInfo.skyGameCount;
        set => playerData.playerInfo.skyGameCount = value;
    }

    public int DoorCount //神舟号进入次数
    {
        get => playerData.playerInfo.doorCount;
        set => playerData.playerInfo.doorCount = value;
    }

    public int SkyCount //天空号进入次数
    {
        get => playerData.playerInfo.skyCount;
        set => playerData.playerInfo.skyCount = value;
    }

    public int DeadCount //死亡次数
    {
        get => playerData.playerInfo.deadCount;
        set => playerData.playerInfo.deadCount = value;
    }

    public int PacketCount //红包词条
    {
        get => playerData.playerInfo.packetCount;
        set => playerData.playerInfo.packetCount = value;
    }

    public DateTime LoginTime //上一次登陆时间
    {
        get => playerData.playerInfo.loginTime;
        set => playerData.playerInfo.loginTime = value;
    }

    public DateTime LastQuitTime //上一次退出时间（离线掉落用）
    {
        get => playerData.offlineInfo.lastQuitTime;
        set => playerData.offlineInfo.lastQuitTime = value;
    }

    #endregion

    #region 广告统计

    /// <summary>
    /// 看视频领取成就奖励
    /// </summary>
    public int VideoGetAchievementAward
    {
        get => playerData.adInfo.VideoGetAchievementAward;
        set => playerData.adInfo.VideoGetAchievementAward = value;
    }

    /// <summary>
    /// 看视频增加升级相同材料
    /// </summary>
    public int VideoMatUpgradeBuilding
    {
        get => playerData.adInfo.VideoMatUpgradeBuilding;
        set => playerData.adInfo.VideoMatUpgradeBuilding = value;
    }

    public int VideoFinishMainTask
    {
        get => playerData.adInfo.VideoFinishMainTask;
        set => playerData.adInfo.VideoFinishMainTask = value;
    }

    public int VideoFinishMainTask_V3
    {
        get => playerData.adInfo.videoFinishMainTask_V3;
        set => playerData.adInfo.videoFinishMainTask_V3 = value;
    }

    public int VideoGetAchievementAward_V3
    {
        get => playerData.adInfo.videoGetAchievementAward_V3;
        set => playerData.adInfo.videoGetAchievementAward_V3 = value;
    }

    #endregion

    /// <summary>
    /// Drops every subscriber of this class's events and has PlayerTaskData do the same, so
    /// handlers must subscribe again afterwards.
    /// </summary>
    public void ClearEvent()
    {
        CurRoleIdChange = null;
        CurCityIndexChange = null;
        MaxCityIndexChange = null;
        EnergyChange = null;
        CrystalChange = null;
        JewelChange = null;
        CapsuleChange = null;
        ScoreMultipleChange = null;
        ScoreRecordChange = null;
        MonsterChange = null;
        PlayerTaskData.Instance.ClearEvent();
    }

    #region 保存

    public void SaveData()
    {
        // The quit time is stamped before serializing, so the written record carries the time of
        // this save. The other stores are then saved after this one, in the order listed.
        PlayerData.Instance.LastQuitTime = DateTime.Now;

        SaveData(JsonConvert.SerializeObject(playerData));
        PlayerEquipData.Instance.SaveData();
        PlayerAchievementData.Instance.SaveData();
        PlayerTaskData.Instance.SaveData();
        PlayerSettingData.Instance.SaveData();
        PlayerGuideData.Instance.SaveData();
        PlayerDailyTaskData.Instance.SaveData();
        PlayerTreasureData.Instance.SaveData();
        PlayerFreeToyData.Instance.SaveData();
        PlayerCashTurnTableData.Instance.SaveData();
    }

    #endregion

    /// <summary>
    /// Adds one to the matching ad counter for Energy, Jewel or Crystal; other prop types change
    /// nothing.
    /// </summary>
    public void AddResAdTimes(PropType propType, int times = 1)
    {
        switch (propType)
        {
            case PropType.Energy:
                playerData.adInfo.VideoGetEnergy++;
                break;
            case PropType.Jewel:
                playerData.adInfo.VideoGetJewel++;
                break;
            case PropType.Crystal:
                playerData.adInfo.VideoGetCrystal++;
                break;
        }
    }

    /// <summary>
    /// 玩家上一次看场景假视频的时间
    /// </summary>
    public DateTime LastSceneVideoADTime
    {
        get => playerData.adInfo.lastSceneVideoADTime;
        set => playerData.adInfo.lastSceneVideoADTime = value;
    }
}

[Serializable]
public class PlayerDataParam
{
    /// <summary>
    /// Each section starts as a new object, so a fresh save has no null sections, and fields
    /// missing from stored JSON keep these initial values.
    /// </summary>
    public PlayerInfo playerInfo = new PlayerInfo();
    public CityInfo cityInfo = new CityInfo();
    public RoleInfo roleInfo = new RoleInfo();
    public PropInfo propInfo = new PropInfo();
    public ScoreInfo scoreInfo = new ScoreInfo();
    public MonsterInfo monsterInfo = new MonsterInfo();
    public RebornInfo rebornInfo = new RebornInfo();
    public ADInfo adInfo = new ADInfo();
    public TurnTableInfo turnTableInfo = new TurnTableInfo();
    public OfflineInfo offlineInfo = new OfflineInfo();
}

[Serializable]
public class OfflineInfo
{
    public DateTime lastQuitTime = DateTime.MinValue; //上一次退出游戏时间（用于离线掉落）
}

[Serializable]
public class TurnTableInfo
{
    public int level_CheckAdd; //记录的次数
    public int level_CheckRewardSucceed; //成功确认奖励的次数
}

[Serializable]
public class RebornInfo
{
    public DateTime lastEnterTime; //最后复活赌城进入时间
    public int costRebornTime; //当天消耗赌城币复活次数

    public int loginTime = 1; //进入游戏时间

    /// <summary>
    /// Compares calendar dates, not elapsed hours, so any call on a later day resets the reborn
    /// cost count and adds one to loginTime. Because lastEnterTime starts at DateTime.MinValue, the
    /// first call always counts as a new day and takes loginTime from 1 to 2.
    /// </summary>
    public void CheckNewDay()
    {
        if (DateTime.Now.Year != lastEnterTime.Year || DateTime.Now.Month != lastEnterTime.Month ||
            DateTime.Now.Day != lastEnterTime.Day)
        {
            lastEnterTime = DateTime.Now;
            costRebornTime = 0;
            loginTime++;
        }
    }
}

[Serializable]
public class PlayerInfo
{
    public string NickName = ""; //昵称
    public List<string> ExchangeCodeList = new List<string>(); //兑换码列表
    public int gameCount; //游戏次数
    public int skyGameCount;
    public int doorCount; //神舟号进入次数
    public int skyCount; //天空号进入次数
    public int deadCount; //死亡次数
    public bool isFirstEnterGame = true; //是否是第一次进入游戏
    public bool isFirstPlayGameAndLoadAllUIPanel = true; //是否是第一次进入游戏,并且加载全部UI界面
    public DateTime loginTime = DateTime.MinValue; //上次登录时间
    public int packetCount; //红包词条
}

[Serializable]
public class RoleInfo
{
    public int CurRoleId = 1; //当前的角色id
    public int RoleEffectLevel; //角色特效等级
}

[Serializable]
public class CityInfo
{
    public int CurCityIndex; //当前所在城市
    public int MaxCityIndex; //当前最高解锁城市
    public List<CityData> CityList = new List<CityData>();
    public int CurCityUpgradeCount = 0; //当前城市升级次数
}

[Serializable]
public class CityData
{
    public int totalLevel; //城市总建筑等级
    public List<int> buildingList = new List<int>(); //建筑列表长度为城市建筑的数量
}

[Serializable]
public class PropInfo
{
    public int Energy = 100; //体力
    public int Crystal; //晶石
    public int Jewel; //宝石
    public int Capsule; //胶囊
}

[Serializable]
public class ScoreInfo
{
    public int ScoreRecord; //成绩
    /// <summary>
    /// Starts at 1, and UpgradeBuilding adds 1 per building upgrade.
    /// </summary>
    public int ScoreMultiple = 1; //成绩倍数
}

[Serializable]
public class MonsterInfo
{
    public int HitMonster; //击杀的怪物数量
}

[Serializable]
public class ADInfo
{
    public int VideoGetEnergy; //激励视频--每日领取体力(1-5)
    public int VideoGetCrystal; //激励视频--每日领取晶石(1-5)
    public int VideoGetJewel; //激励视频--每日领取宝石(1-5)
    public int VideoTreasureBuy;
    public int VideoGetAchievementAward; //看视频领取成就奖励次数
    public int videoGetAchievementAward_V3; //看视频获取成就，V3专用
    public int VideoMatUpgradeBuilding; //看视频增加升级相同材料
    public int VideoFinishMainTask; //看视频完成每日任务
    public int videoFinishMainTask_V3; //看视频完成主线任务，V3专用

    public int AD_IWantAll_Show; //我要全领奖励限制
    public int AD_THREEtoONEpanel_Show; //积分加倍奖励限制
    public DateTime lastLoginTime = DateTime.MinValue; //最后登录的时间
    public DateTime lastSceneVideoADTime = DateTime.MinValue; //玩家上一次看场景假视频的时间
}
