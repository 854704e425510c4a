/*
 * Tests the player save data: creating a fresh profile, props and their events, building upgrades,
 * equipment, free toys and daily tasks. World.Reset is used rather than World.Start, so the first
 * PlayerData.Instance access builds a new profile and logs the first-play events. Reloading
 * through new instances proves what SaveData writes to disk.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    public SaveDataTests() => World.Reset();

    [Fact]
    public void NewProfileIsBuiltFromTheCityTableAndSavesEveryPlayerData()
    {
        PlayerData data = null;
        // The log is captured around the first access because that access creates the profile.
        string log = World.Log(() => data = PlayerData.Instance);

        Assert.Equal(5, data.GetCityList().Count);
        // The five cities hold 3, 4, 5, 5 and 6 buildings, all at level 0.
        Assert.Equal(new[] { 3, 4, 5, 5, 6 }, data.GetCityList().Select(c => c.buildingList.Count));
        Assert.All(data.GetCityList(), c => Assert.All(c.buildingList, level => Assert.Equal(0, level)));
        Assert.Equal(100, data.GetPropNum(PropType.Energy));
        Assert.Equal(1, data.ScoreMultiple);
        Assert.Contains("Event: FirstPlayGameAndStart", log);
        Assert.Contains("Event: ReYun TrackType=event_1", log);

        data.NickName = "小明";
        data.AddPropNum(PropType.Jewel, 7);
        data.UpgradeBuilding(1, 2);
        PlayerEquipData.Instance.AddPlaneClip(2, 3);
        PlayerFreeToyData.Instance.AddToyProgressCount(FreeToyType.Feather, 4);
        data.SaveData();

        // Ten JSON files are written by SaveData, one per data set.
        Assert.Equal(10, Directory.GetFiles(Application.persistentDataPath, "*.json").Length);
        PlayerData loaded = null;
        // Loading an existing profile raises no analytics events.
        Assert.DoesNotContain("Event:", World.Log(() => loaded = new PlayerData()));
        Assert.Equal("小明", loaded.NickName);
        Assert.Equal(7, loaded.GetPropNum(PropType.Jewel));
        Assert.Equal(1, loaded.GetBuildingLevel(1, 2));
        // ScoreMultiple is 1 plus the total building level, so one upgrade gives 2.
        Assert.Equal(2, loaded.ScoreMultiple);
        Assert.Equal(new[] { 3 }, new PlayerEquipData().GetPlaneClipList(2));
        Assert.Equal(4, new PlayerFreeToyData().GetToyProgressCount(FreeToyType.Feather));
        // The upgrade also advanced the achievement and task counts, and both were saved.
        Assert.Equal(1, new PlayerAchievementData().GetCount("CityUpgradeCount"));
        Assert.Equal(1, new PlayerTaskData().GetTaskProgress(TaskType.CityUpgrade));
    }

    [Fact]
    public void PropsChangeTheirCountsAndRaiseTheirEvents()
    {
        var data = PlayerData.Instance;
        int jewel = -1, energy = -1;
        // The events pass the new total, not the amount changed: 30 - 12 = 18 gems and 5 energy.
        data.JewelChange += n => jewel = n;
        data.EnergyChange += n => energy = n;

        data.AddPropNum(PropType.Jewel, 30);
        data.ReducePropNum(PropType.Jewel, 12);
        data.SetPropNum(PropType.Energy, 5);
        data.AddPropNum(PropType.Crystal, 2);
        data.AddPropNum(PropType.Capsule, 3);
        data.AddPropNum(PropType.Coin, 50);

        Assert.Equal((18, 5), (jewel, energy));
        Assert.True(data.HasProp(PropType.Jewel, 18));
        Assert.False(data.HasProp((int)PropType.Jewel, 19));
        Assert.Equal((2, 3, 0), (data.GetPropNum(PropType.Crystal), data.GetPropNum(PropType.Capsule), data.GetPropNum(PropType.Coin)));

        int planeEvents = 0;
        PlayerEquipData.Instance.PlaneClipChange += id => planeEvents++;
        // A clip already owned is not added twice: the list stays [3] and the change event fires
        // once. Clip props leave the gem count untouched.
        data.AddPropNum(PropType.PLANE_CLIP_2_3, 5);
        data.AddPropNum(PropType.PLANE_CLIP_2_3, 1);
        data.AddPropNum(PropType.WING_CLIP_3_1, 1);
        Assert.Equal(new[] { 3 }, PlayerEquipData.Instance.GetPlaneClipList(2));
        Assert.Equal(1, planeEvents);
        Assert.Equal(new[] { 1 }, PlayerEquipData.Instance.GetWingClipList(3));
        Assert.Equal(18, data.GetPropNum(PropType.Jewel));
    }

    [Fact]
    public void UpgradingBuildingsUnlocksCitiesAndMovesTasksAndAchievements()
    {
        var data = PlayerData.Instance;
        // Registers a daily city-upgrade task so UpgradeBuilding has one to advance.
        PlayerDailyTaskData.Instance.AddTaskInfo(new DailyTaskInfo { taskId = (int)DailyTaskType.CityUpgrade, targetCount = 10 });
        int maxCityEvent = -1;
        data.MaxCityIndexChange += n => maxCityEvent = n;

        data.UpgradeBuilding(0, 0);
        data.UpgradeBuilding(0, 1);
        // Two levels are not enough to unlock equipment.
        Assert.False(data.IsEquipUnLock());
        string log = World.Log(() =>
        {
            for (int i = 0; i < 4; i++)
            {
                data.UpgradeBuilding(0, 2);
            }
        });

        Assert.Equal((1, 1, 4), (data.GetBuildingLevel(0, 0), data.GetBuildingLevel(0, 1), data.GetBuildingLevel(0, 2)));
        Assert.Equal(6, data.GetCityList()[0].totalLevel);
        // Reaching 6 levels in city 0 unlocks city 1. That raises MaxCityIndexChange with 1 and
        // logs the arrival event for city ID 2.
        Assert.Equal((1, 1), (data.MaxCityIndex, maxCityEvent));
        Assert.Contains("Event: PlayerArriveNewCity ID=2", log);
        Assert.Contains("Event: ReYun TrackType=event_11", log);
        // 1 + 6 levels.
        Assert.Equal(7, data.ScoreMultiple);
        Assert.True(data.IsEquipUnLock());
        Assert.False(data.IsRoleUpgradeUnLock());
        Assert.Equal(6, PlayerDailyTaskData.Instance.GetTaskCountId((int)DailyTaskType.CityUpgrade));
        Assert.Equal(6, PlayerTaskData.Instance.GetTaskProgress(TaskType.CityUpgrade));
        // Each building upgrade advances the daily task, the city-upgrade task and both
        // achievement counts. MaxScore follows ScoreMultiple at 7.
        Assert.Equal(2, PlayerTaskData.Instance.GetTaskProgress(TaskType.CityMaxUpgrade));
        Assert.Equal(7, PlayerAchievementData.Instance.GetCount("MaxScore"));
        Assert.Equal(6, PlayerAchievementData.Instance.GetCount("CityUpgradeCount"));

        // Twelve upgrades spread over city 1's four buildings, three levels each, unlock city 2
        // and the role upgrade.
        for (int i = 0; i < 12; i++)
        {
            data.UpgradeBuilding(1, i % 4);
        }

        Assert.Equal(2, data.MaxCityIndex);
        Assert.True(data.IsRoleUpgradeUnLock());
        // With the index set to 4 by hand, an upgrade in city 4 leaves it at 4.
        data.playerData.cityInfo.MaxCityIndex = 4;
        data.UpgradeBuilding(4, 0);
        Assert.Equal(4, data.MaxCityIndex);
    }

    [Fact]
    public void EquipmentTracksPartsLevelsAndWhatIsLeftToDraw()
    {
        var equip = PlayerEquipData.Instance;
        // Planes start locked, including id 9, and a locked plane reports level -1.
        Assert.False(equip.UnLockPlane(1));
        Assert.False(equip.UnLockPlane(9));
        Assert.Equal(-1, equip.GetPlaneLevel(0));
        Assert.False(equip.UnLockWing(0));
        equip.AddPlaneLevel(1, 1);
        equip.AddPlaneLevel(2, 3);
        equip.AddWingLevel(3, 2);
        Assert.True(equip.UnLockPlane(1));
        Assert.True(equip.UnLockWing(3));
        Assert.Equal((2, 2, 1), (equip.GetPlaneLevel(2), equip.GetTotalPlaneLevel(), equip.GetWingLevel(3)));
        Assert.Equal((1, 3), (equip.GetTotalWingLevel(), equip.GetTotalEquipLevel()));

        // Four machines with three plane clips each, and three machines with three wing clips
        // each. HasClipUnLock stays true until the last clip is added.
        for (int machine = 1; machine <= 4; machine++)
        for (int part = 1; part <= 3; part++)
        {
            Assert.True(equip.HasClipUnLock());
            equip.AddPlaneClip(machine, part);
            if (machine <= 3)
            {
                equip.AddWingClip(machine, part);
            }
        }

        Assert.False(equip.HasClipUnLock());
    }

    [Fact]
    public void FreeToyProgressAndDrawRedDots()
    {
        var toys = PlayerFreeToyData.Instance;
        toys.AddToyProgressCount(FreeToyType.Feather, 3);
        toys.AddToyProgressCount(FreeToyType.Feather, 2);
        // Taking 6 Feathers when only 5 are held changes nothing, and YellowChick stays at 0.
        // Taking 4 leaves 1.
        toys.ReduceToyPregressCount(FreeToyType.Feather, 6);
        toys.ReduceToyPregressCount(FreeToyType.YellowChick, 1);
        Assert.Equal(5, toys.GetToyProgressCount(FreeToyType.Feather));
        toys.ReduceToyPregressCount(FreeToyType.Feather, 4);
        Assert.Equal(1, toys.GetToyProgressCount(FreeToyType.Feather));
        Assert.Equal(0, toys.GetToyProgressCount(FreeToyType.YellowChick));

        var points = TrackPointMgr.Instance.pointStates;
        // Any DrawCount above zero turns on both free-toy red dots, and zero turns them off.
        toys.DrawCount = 2;
        Assert.True(points[TrackPointType.MainFreeToy] && points[TrackPointType.ScorePanelFreeToy]);
        toys.DrawCount = 0;
        Assert.False(points[TrackPointType.MainFreeToy] || points[TrackPointType.ScorePanelFreeToy]);
    }

    [Fact]
    public void DailyTasksCountByIndexAndByIdAndReportChanges()
    {
        var daily = PlayerDailyTaskData.Instance;
        var changes = new System.Collections.Generic.List<int>();
        daily.TaskInfoChange += changes.Add;
        // Task 4 sits at index 0 with scene 2, and task 9 at index 1.
        daily.AddTaskInfo(new DailyTaskInfo { taskId = 4, targetCount = 3, sceneIndex = 2 });
        daily.AddTaskInfo(new DailyTaskInfo { taskId = 9, targetCount = 5 });

        daily.AddTaskCount(1, 2);
        daily.AddTaskCountId(4, 3);
        daily.AddTaskCountId(7, 1);
        daily.TaskIndex = 1;
        daily.SetTaskInfo(0, new DailyTaskInfo { taskId = 6 });

        // The events are 1 from the index-based add and 4, the id, from the id-based add. Unknown
        // id 7 gives none. TaskIndex = 1 gives 1 and SetTaskInfo at index 0 gives 0.
        Assert.Equal(new[] { 1, 4, 1, 0 }, changes);
        Assert.Equal((2, 5, 9), (daily.GetTaskCount(1), daily.GetTargetCount(1), daily.GetTaskId(1)));
        Assert.Equal((0, -1, 0), (daily.GetTaskCountId(7), daily.GetSceneIndexById(9), daily.GetSceneIndexById(7)));
        // Index 5 is past the two tasks and throws.
        Assert.Throws<System.ArgumentOutOfRangeException>(() => daily.SetTaskCount(5, 1));

        daily.RefreshCount = 2;
        daily.CreateTime = new System.DateTime(2026, 12, 1);
        daily.SaveData();
        var loaded = new PlayerDailyTaskData();
        // RefreshCount, TaskIndex and CreateTime survive a save and reload.
        Assert.Equal((2, 1, new System.DateTime(2026, 12, 1)), (loaded.RefreshCount, loaded.TaskIndex, loaded.CreateTime));
        loaded.ClearTaskList();
        Assert.Equal(0, loaded.GetTaskCountId(6));
    }
}
