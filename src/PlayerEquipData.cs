/*
 * Stores the player's planes and wings, each a MachineInfo holding a level and a list of owned
 * clip parts, loaded from stored JSON on construction. Machines are addressed by one-based ids
 * mapped to list index id minus 1, and a level of -1 means locked, so the unlock checks are level
 * tests. The constructor seeds four planes and three wings when the lists are empty. Clip and
 * level changes raise the matching Action<int> event with the machine id, and
 * PlayerData.AddPropNum routes clip props here.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class PlayerEquipData : IJsonData<PlayerEquipData>
{
    public EquipDataParam equipData;

    public Action<int> PlaneClipChange; //飞机材料添加

    public Action<int> WingClipChange; //飞翼材料添加

    public Action<int> PlaneLevelChange; //飞机等级增加

    public Action<int> WingLevelChange; //飞翼等级增加

    public Action<int> PlaneIdChange; //飞机id变化

    public Action<int> WingIdChange; //飞翼id变化

    public Action<int> SelectPlaneIdChange; //飞机当前id

    public Action<int> SelectWingIdChange; //飞翼当前id

    public PlayerEquipData()
    {
        var data = InitData(typeof(PlayerEquipData).Name, true, false);
        equipData = JsonConvert.DeserializeObject<EquipDataParam>(data);
        // Empty lists mean nothing was stored, so four planes and three wings are created, each at
        // level -1 with no clips.
        if (equipData.planeList.Count == 0)
        {
            for (int i = 0; i < 4; i++)
            {
                equipData.planeList.Add(new MachineInfo());
            }
        }

        if (equipData.wingList.Count == 0)
        {
            for (int i = 0; i < 3; i++)
            {
                equipData.wingList.Add(new MachineInfo());
            }
        }
    }

    public int PlaneId
    {
        get => equipData.planeId;
        set
        {
            equipData.planeId = value;
            PlaneIdChange?.Invoke(value);
        }
    }

    public int WingId
    {
        get => equipData.wingId;
        set
        {
            equipData.wingId = value;
            WingIdChange?.Invoke(value);
        }
    }

    public int SelectPlaneId
    {
        get => equipData.selectPlaneId;
        set
        {
            equipData.selectPlaneId = value;
            SelectPlaneIdChange?.Invoke(value);
        }
    }

    public int SelectWingId
    {
        get => equipData.selectWingId;
        set
        {
            equipData.selectWingId = value;
            SelectWingIdChange?.Invoke(value);
        }
    }

    public List<int> GetPlaneClipList(int planeId)
    {
        return equipData.planeList[planeId - 1].clipList;
    }

    public void AddPlaneClip(int planeId, int clipIndex)
    {
        // A clip already owned is ignored and raises nothing; only a new clip fires
        // PlaneClipChange with the plane id.
        if (equipData.planeList[planeId - 1].clipList.Contains(clipIndex))
        {
            return;
        }

        equipData.planeList[planeId - 1].clipList.Add(clipIndex);
        PlaneClipChange?.Invoke(planeId);
    }

    /// <summary>
    /// 飞机解锁
    /// </summary>
    public bool UnLockPlane(int id)
    {
        // An id beyond the list reads as locked rather than throwing. An id of 0 passes this test,
        // but GetPlaneLevel returns -1 for it, so it also reads as locked.
        if (equipData.planeList.Count < id)
            return false;

        return GetPlaneLevel(id) >= 0;
    }

    /// <summary>
    /// 飞翼解锁
    /// </summary>
    public bool UnLockWing(int id)
    {
        if (equipData.wingList.Count < id)
            return false;

        return GetWingLevel(id) >= 0;
    }

    public int GetPlaneLevel(int planeId)
    {
        return planeId < 1 ? -1 : equipData.planeList[planeId - 1].level;
    }

    public void AddPlaneLevel(int planeId, int levelCount = 1)
    {
        // Levels start at -1, so the first AddPlaneLevel(id) takes a plane to 0, which UnLockPlane
        // treats as unlocked.
        equipData.planeList[planeId - 1].level += levelCount;
        PlaneLevelChange?.Invoke(planeId);
    }

    public List<int> GetWingClipList(int wingId)
    {
        return equipData.wingList[wingId - 1].clipList;
    }

    public void AddWingClip(int wingId, int clipIndex)
    {
        if (equipData.wingList[wingId - 1].clipList.Contains(clipIndex))
        {
            return;
        }

        equipData.wingList[wingId - 1].clipList.Add(clipIndex);
        WingClipChange?.Invoke(wingId);
    }

    public int GetWingLevel(int wingId)
    {
        // As GetPlaneLevel, ids below 1 return -1, meaning locked.
        return wingId < 1 ? -1 : equipData.wingList[wingId - 1].level;
    }

    public void AddWingLevel(int wingId, int levelCount = 1)
    {
        equipData.wingList[wingId - 1].level += levelCount;
        WingLevelChange?.Invoke(wingId);
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(equipData));
    }

    #region 成就

    /// <summary>
    /// 获取所有飞机和飞翼的总等级
    /// </summary>
    public int GetTotalEquipLevel()
    {
        int totalLevel = 0;
        for (int i = 0; i < equipData.planeList.Count; i++)
        {
            // Levels of 0 or below are skipped, so locked machines do not lower the sum. For
            // example, levels -1, 2, 0 and 3 total 5.
            if (equipData.planeList[i].level > 0)
            {
                totalLevel += equipData.planeList[i].level;
            }
        }

        for (int i = 0; i < equipData.wingList.Count; i++)
        {
            if (equipData.wingList[i].level > 0)
            {
                totalLevel += equipData.wingList[i].level;
            }
        }

        return totalLevel;
    }

    public int GetTotalPlaneLevel()
    {
        int totalLevel = 0;
        for (int i = 0; i < equipData.planeList.Count; i++)
        {
            if (equipData.planeList[i].level > 0)
            {
                totalLevel += equipData.planeList[i].level;
            }
        }

        return totalLevel;
    }

    public int GetTotalWingLevel()
    {
        int totalLevel = 0;
        for (int i = 0; i < equipData.wingList.Count; i++)
        {
            if (equipData.wingList[i].level > 0)
            {
                totalLevel += equipData.wingList[i].level;
            }
        }

        return totalLevel;
    }

    public bool HasClipUnLock()
    {
        // Starts from the clip ids that EquipClipData says can be drawn and removes each one the
        // player already owns. Any id left over means a clip is still available.
        List<string> canDrawClipIDs = EquipClipData.Instance.CanDrawIds();
        List<MachineInfo> planeList = PlayerEquipData.Instance.equipData.planeList; //获得飞机列表
        List<MachineInfo> wingList;
        for (int i = 0; i < planeList.Count; i++) //去除已经拥有的飞机零件id
        {
            for (int j = 0; j < planeList[i].clipList.Count; j++)
            {
                for (int k = 0; k < canDrawClipIDs.Count; k++)
                {
                    int clipID = int.Parse(canDrawClipIDs[k]);
                    // An owned plane clip is matched by an index string of plane number then clip
                    // index; for example, plane 2 clip 3 gives "23". Only ids up to 16 are
                    // compared here, while ids above 16 are handled in the wing pass.
                    if (EquipClipData.Instance.GetIndex(clipID) ==
                        $"{i + 1}{planeList[i].clipList[j]}" && clipID <= 16)
                    {
                        canDrawClipIDs.Remove(canDrawClipIDs[k]);
                    }
                }
            }
        }

        wingList = PlayerEquipData.Instance.equipData.wingList;
        for (int i = 0; i < wingList.Count; i++)
        {
            for (int j = 0; j < wingList[i].clipList.Count; j++)
            {
                for (int k = 0; k < canDrawClipIDs.Count; k++)
                {
                    int clipID = int.Parse(canDrawClipIDs[k]);
                    if (EquipClipData.Instance.GetIndex(clipID) ==
                        $"{i + 1}{wingList[i].clipList[j]}" && clipID > 16)
                    {
                        canDrawClipIDs.Remove(canDrawClipIDs[k]);
                    }
                }
            }
        }

        return canDrawClipIDs.Count > 0;
    }

    #endregion
}

[Serializable]
public class EquipDataParam //机械信息
{
    public int planeId = 0; //拥有的飞机ID
    public int wingId = 0; //拥有的飞翼ID
    public int selectPlaneId = 0; //选择的飞机ID
    public int selectWingId = 0; //选中的飞翼ID
    public List<MachineInfo> planeList = new List<MachineInfo>();
    public List<MachineInfo> wingList = new List<MachineInfo>();
}

[Serializable]
public class MachineInfo
{
    /// <summary>
    /// The value -1 is the locked state that UnLockPlane and UnLockWing test for.
    /// </summary>
    public int level = -1; //所在的等级
    public List<int> clipList = new List<int>(); //拥有的部件
}
