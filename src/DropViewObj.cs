/*
 * View object for an item dropped in the scene. SetData binds the drop's logic object, starts a
 * rotation player from its drop-show config and begins depth sorting at the drop's height plus a
 * fixed offset, and UpdateStatus keeps that sort position current. When the asset is ready the
 * view registers itself with LogicScene under the drop's model id and creates its drop effect.
 * OnRelease undoes both and frees the rotation player. GetItemPath builds prefab paths for an item
 * from path configs chosen by an index and quality.
 */
using Scene;
using UnityEngine;

public class DropViewObj : ViewObject
{
    /// <summary>
    /// Extra height added to the drop's own height for sorting, scaled by C.FACTOR.
    /// </summary>
    private const int EFFECT_OFFSET_H = 125 * C.FACTOR;
    private DTPlayer dtPlayer;
    private DropLogicObj dropLgc;

    protected override void OnAsset()
    {
        // This registration and the unregistration in OnRelease are both keyed by baseModelId.
        LogicScene.Instance.SetDropObject(dropLgc.baseModelId, this);

        //创建光效	
        CreateEffect(EffectAssetType.Drop, dropLgc.cfgModel.effects, 1, out effectObj, out _);
    }

    public override void SetData(LogicObject data)
    {
        // Stored first because SetRotation and StartSortRect below both read dropLgc.
        dropLgc = (DropLogicObj)data;
        base.SetData(data);
        SetRotation();
        StartSortRect(dropLgc.Height + EFFECT_OFFSET_H);
    }

    protected override void OnRelease()
    {
        LogicScene.Instance.SetDropObject(dropLgc.baseModelId);
        Singleton<EffectManager>.Instance.ReleaseEffect(ref effectObj);
        base.OnRelease();

        if (dtPlayer != null) DTManager.ReleaseDTPlayer(ref dtPlayer);
    }

    public override void UpdateStatus()
    {
        SetSortRectPos(dropLgc.Height + EFFECT_OFFSET_H);
    }

    public void SetRotation()
    {
        if (dropLgc == null) return;

        Cfgdrop_show drop = dropLgc.cfgDrop;
        if (drop == null) return;

        dtPlayer = DTManager.CreateDTPlayer(drop);
        // The second argument is true for any playFullRotation value except 1.
        dtPlayer.PlayRotation(trans, dropLgc.playFullRotation != 1);
    }

    #region 获取装备的路径配置

    public void GetItemPath(int index, int sid, int quality, out string path, out string url)
    {
        path = string.Empty;
        url = string.Empty;

        // A zero or negative index is treated as bad table data: an error is logged and both
        // outputs stay empty.
        if (index <= 0)
        {
            Debug.LogError($"itemId={sid} 表格数据异常");
            return;
        }

        AbsItem item = Singleton<ItemFactory>.Instance.CreateItem(sid);
        // Type 2 marks equipment, which is resolved by the tens digit of index rather than by the
        // index checks further down.
        if (item.type == 2)
        {
            // The tens digit of index selects the slot. For example, index 125 gives 12 % 10 = 2,
            // the clothing branch, which reads path[1].
            int type = index / 10 % 10;
            if (type == 1) //武器 不区分光效
            {
                url = Cfgatt_path.Get((int)PathType.Prop).path[type - 1] + sid;
            }
            else if (type == 2) //衣服 区分光效
            {
                // Quality 2 or lower uses the plain prop path. Higher qualities use the
                // light-effect path with path[type] appended after the sid.
                if (quality <= 2)
                {
                    url = Cfgatt_path.Get((int)PathType.Prop).path[type - 1] +
                          sid;
                }
                else
                {
                    url = Cfgatt_path.Get((int)PathType.EquipmentLight).path[type - 1] + sid + Cfgatt_path.Get((int)PathType.EquipmentLight).path[type];
                }
            }
            else //配饰 区分光效
            {
                if (quality <= 2)
                {
                    url = Cfgatt_path.Get((int)PathType.Prop).path[type - 1] + sid;
                }
                else
                {
                    url = Cfgatt_path.Get((int)PathType.PropsLight).path[type - 1] + sid + Cfgatt_path.Get((int)PathType.PropsLight).path[type];
                }
            }

            // path keeps the relative asset path, while url gains the streaming-assets root and
            // the prefab extension.
            path = url;
            url = C.STREAMART_ROOT + url + ".prefab";
            return;
        }

        // For non-equipment items only indices 3, 4 and 6 produce paths, and any other index
        // leaves both outputs empty.
        if (index == 3)
        {
            url = Cfgatt_path.Get((int)PathType.Gold).path[0] + sid;
            path = url;
            url = C.STREAMART_ROOT + url + ".prefab";
            return;
        }

        if (index == 4)
        {
            url = Cfgatt_path.Get((int)PathType.Diamonds).path[0] + sid;
            path = url;
            url = C.STREAMART_ROOT + url + ".prefab";
            return;
        }

        if (index == 6)
        {
            url = Cfgatt_path.Get((int)PathType.Heart).path[0] +
                  sid;
            path = url;
            url = C.STREAMART_ROOT + url + ".prefab";
        }
    }
    #endregion

}
