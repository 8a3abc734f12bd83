/*
 * Logic-side soul tree building that holds a state value and a visibility flag, initialised from
 * config and carried through save data. Save data is a protobuf message that nests the base
 * building's own message. Its behaviour does nothing until Ready is called. Static helpers move
 * the player to another map. Both helpers refuse the current map, save the game, set
 * breakFrameLoop, call EnterMap and then switch to the Loading state.
 */
using Google.Protobuf;
using Scene;
using System;
using System.IO;
using UI;
using UnityEngine;

class LgcSoulTree : BaseLgcBuilding
{
    public const Int32 StateToChange = 1;
    public const Int32 StateChanged = 2;

    public const Int32 ToChangeDist = 20000;
    public const Int32 ChangedDist = 40000;
    public const Int32 heightThredHold = 64000;

    public Int32 state;
    public Boolean showSelf;

    /// <summary>
    /// Stays false until Ready sets it; until then BhvSoulTree skips its distance checks.
    /// </summary>
    public Boolean ready = false;
    public override bool canInteract => SingletonDataPool<DplPlayer>.Instance.IsUnlockWorldSelect();

    public override void InitFromCfg(System.Int32 cfgId, System.Int32 lv)
    {
        EType = ElementType.SoulTree;
        base.InitFromCfg(cfgId, lv);
        state = cfg.state;
        showSelf = true;
    }

    public void Ready()
    {
        this.ready = true;
    }

    public override Byte[] SerializeProto()
    {
        logicSoulTree protoObj = new logicSoulTree()
        {
            State = state,
            ShowSelf = showSelf,
            BaseBuilding = logicBuilding.Parser.ParseFrom(base.SerializeProto())
        };
        return protoObj.ToByteArray();
    }

    public override void DeserializeProto(Byte[] data)
    {
        logicSoulTree protoObj = logicSoulTree.Parser.ParseFrom(data);
        state = protoObj.State;
        showSelf = protoObj.ShowSelf;
        // Turns the nested message back into bytes because the base method takes a byte array.
        base.DeserializeProto(protoObj.BaseBuilding.ToByteArray());
    }

    public override BaseBehavior GetDefaultBehavior()
    {
        return BaseBehavior.Create<BhvSoulTree>(this);
    }
    public static bool CheckUnLockMap(Int32 id)
    {
        // Returns true only when the id appears in unLockMap.
        if (Array.Exists(SingletonDataPool<DplPlayer>.Instance.unLockMap, x => x == id) == false)
        {
            return false;
        }
        return true;
    }
    public static void PortalMap(Int32 id)
    {

        if(SingletonDataPool<DplPlayer>.Instance.mapId == id)
        {
            Debug.LogError("传送了当前地图");
            return;
        }
        if(CheckUnLockMap(id) == false)
        {
            Debug.LogError("该地图还没有解锁:"+id);
            return;
        }
        // The portal id is taken from unLockPortal at the same index as the map in unLockMap, so
        // the two arrays must line up entry for entry.
        Int32 unlockIndex = Array.IndexOf(SingletonDataPool<DplPlayer>.Instance.unLockMap, id);
        if (unlockIndex != -1)
        {
            GameMain.SaveGame(false);
            LogicScene.Instance.breakFrameLoop = true;
            Int32 portalId = SingletonDataPool<DplPlayer>.Instance.unLockPortal[unlockIndex];

            SingletonDataPool<DplPlayer>.Instance.EnterMap(id, portalId, 0, 0, -1, 0);
            StateManager.Instance.Change(StateType.Loading);
        }
    }

    public static void SpecialPortalMap(Int32 id)
    {
        if (SingletonDataPool<DplPlayer>.Instance.mapId == id)
        {
            Debug.LogError("传送了当前地图");
            return;
        }
        GameMain.SaveGame(false);
        //传送清miniMap
        SingletonDataPool<DplPlayer>.Instance.CleanMiniMapData(true);
        LogicScene.Instance.breakFrameLoop = true;
        // Passes 0 as the portal id and, unlike PortalMap, does not check whether the map is
        // unlocked.
        SingletonDataPool<DplPlayer>.Instance.EnterMap(id, 0, 0, 0, -1, 0);
        StateManager.Instance.Change(StateType.Loading);

    }
}
