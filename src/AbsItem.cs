/*
 * Defines the base for inventory items and two small pool base types. An item takes its config row
 * and quality from its sid, writes its core fields to a protobuf message, and can wrap those bytes
 * with a numeric type tag so ReadProto can rebuild the right subclass. Create is the entry point
 * for new items. If listCache holds an instance of the requested type it reuses it, it stamps an
 * id, and it loads config only when sid is nonzero.
 */
using System.Collections.Generic;
using Google.Protobuf;
using Scene;
using UnityEngine;

internal class Sack
{
}

internal abstract class BaseDataPool
{
    public virtual void Clear()
    {
    }
}

internal abstract class SingletonDataPool<T> : BaseDataPool where T : BaseDataPool, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // The instance is built on the first read of Instance and the same object is returned
            // afterwards.
            if (_instance == null) _instance = new T();

            return _instance;
        }
    }
}

public abstract class AbsItem
{
    public static List<AbsItem> listCache = new();
    public int count;
    internal Cfgitem cfg;
    public bool mark;
    public int id;
    public int sid;

    public virtual int type => 0;
    public int quality;

    /// <summary>
    /// Loads the config row for sid and takes its quality as the starting value, so any nonzero sid
    /// passed here must resolve in Cfgitem.
    /// </summary>
    protected virtual void Set(int sid, int count)
    {
        this.sid = sid;
        this.count = count;
        cfg = Cfgitem.Get(sid);
        quality = cfg.quality;
    }

    public virtual byte[] SerializeProto()
    {
        return new absItem
        {
            Id = id,
            Sid = sid,
            Count = count,
            Mark = mark,
            Quality = quality
        }.ToByteArray();
    }

    public virtual void DeserializeProto(byte[] data)
    {
        var proto = absItem.Parser.ParseFrom(data);
        id = proto.Id;
        sid = proto.Sid;
        count = proto.Count;
        mark = proto.Mark;
        quality = proto.Quality;
        cfg = Cfgitem.Get(sid);

        // A saved quality of zero is treated as not stored, so the config quality is used instead.
        if (quality == 0) quality = cfg.quality;
    }

    /// <summary>
    /// Wraps the subclass's own serialized bytes with its type number, and ReadProto later switches
    /// on that number to pick the class to rebuild.
    /// </summary>
    public byte[] SerializeSavedProto()
    {
        return new savedAbsItem
        {
            ItemType = type,
            ItemData = Google.Protobuf.ByteString.CopyFrom(SerializeProto())
        }.ToByteArray();
    }

    public void DeserializeSavedProto(byte[] data)
    {
        DeserializeSavedProto(savedAbsItem.Parser.ParseFrom(data));
    }

    public void DeserializeSavedProto(savedAbsItem data)
    {
        DeserializeProto(data.ItemData.ToByteArray());
    }

    public void ApplyEffect()
    {
        if (cfg.effect.Length == 0) return;

        // Only effect lists whose first entry is 1 are handled here. The remaining entries are
        // buff ids.
        if (cfg.effect[0] == 1) DoBuffEffect(cfg.effect);
    }

    private void DoBuffEffect(int[] arrEffect)
    {
        var lgcPlayer = LogicScene.Instance.self;
        if (lgcPlayer == null) return;

        // Starts at index 1 because index 0 holds the effect kind, and each buff is tagged with
        // this item's id; effect {1, 20, 21} adds buffs 20 and 21.
        for (var i = 1; i < arrEffect.Length; i++) lgcPlayer.AddBuff(arrEffect[i], id, false);
    }

    public virtual int SellPrice => cfg.sell_price;

    public virtual int BuyPrice => cfg.buy_price;

    public virtual AbsItem Copy()
    {
        return null;
    }

    public static AbsItem ReadProto(savedAbsItem ba)
    {
        AbsItem item = null;

        switch (ba.ItemType)
        {
            case 1:
                // Created with sid 0 so Set is skipped; sid, config and the other fields come from
                // the saved bytes in the step after the switch.
                item = Create<Prop>(0);
                break;
            case 2:
                item = Create<Equipment>(0);
                break;
        }

        item.DeserializeSavedProto(ba);

        return item;
    }

    /// <summary>
    /// Scans listCache for the first entry of type T, removes it and reuses it instead of
    /// allocating. Either way the item receives a new id from DplPlayer.uniqueIdGen, and Set runs
    /// only when sid is nonzero, so a reused object keeps its previous fields when sid is 0.
    /// </summary>
    public static T Create<T>(int sid, int count = 1) where T : AbsItem, new()
    {
        for (var i = 0; i < listCache.Count; i++)
            if (listCache[i] is T)
            {
                var re = ((AbsItem)listCache[i] as T)!;
                listCache.RemoveAt(i);
                re.id = DplPlayer.uniqueIdGen;
                if (sid != 0) re.Set(sid, count);

                return re;
            }

        var t = new T();

        t.id = DplPlayer.uniqueIdGen;
        if (sid != 0) t.Set(sid, count);

        return t;
    }
}
