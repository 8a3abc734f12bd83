/*
 * Serializable frame data for atlas actions and sprites. Rectangles and points are kept as
 * integers, and ActionRect converts to editor floats by a factor of 1000. ITost is the base for
 * action events such as sound, bullet, effect and summon, and ITost.Create maps an event type to
 * its data class. Each subclass writes the base fields first and then its own, so Load must read
 * in exactly the Save order. ISprite bundles a sprite's collision rect, hit quad and indexes.
 */
using System;
using Scene;
using UnityEngine;

[Serializable]
public struct ActionRect
{
    public int x;
    public int y;
    public int w;
    public int h;

    /// <summary>
    /// Integer fields hold thousandths, so x = 1500 becomes 1.5.
    /// </summary>
    public ActionRectFloat GetEditorValue()
    {
        return new ActionRectFloat
        {
            x = x / 1000f,
            y = y / 1000f,
            w = w / 1000f,
            h = h / 1000f
        };
    }

    public void SetNativeValue(ActionRectFloat value)
    {
        // Negative editor values are stored as their absolute value and the result is floored, so
        // -1.2345 becomes 1234.
        x = Mathf.FloorToInt(Mathf.Abs(value.x * 1000f));
        y = Mathf.FloorToInt(Mathf.Abs(value.y * 1000f));
        w = Mathf.FloorToInt(Mathf.Abs(value.w * 1000f));
        h = Mathf.FloorToInt(Mathf.Abs(value.h * 1000f));
    }

    public void Save(ByteArray ba)
    {
        ba.Write(x);
        ba.Write(y);
        ba.Write(w);
        ba.Write(h);
    }

    public void Load(ByteArray ba)
    {
        x = ba.Read_int();
        y = ba.Read_int();
        w = ba.Read_int();
        h = ba.Read_int();
    }
}

[Serializable]
public struct VInt2Rect // 4个顶点保存
{
    /// <summary>
    /// Negates every vertex of the quad.
    /// </summary>
    public static VInt2Rect operator -(VInt2Rect lhs)
    {
        lhs.A = -lhs.A;
        lhs.B = -lhs.B;
        lhs.C = -lhs.C;
        lhs.D = -lhs.D;
        return lhs;
    }

    public VInt2 A;
    public VInt2 B;
    public VInt2 C;
    public VInt2 D;


    public bool isZero => A.isZero && C.isZero && B.isZero && D.isZero;
    /// <summary>
    /// Sums the absolute edge vectors around the quad in A, B, C, D order.
    /// </summary>
    public VInt2 absSum => (A - B).abs + (B - C).abs + (C - D).abs + (D - A).abs;

    /// <summary>
    /// Vertices are written and read in the fixed order A, B, C, D.
    /// </summary>
    public void Save(ByteArray ba)
    {
        A.Save(ba);
        B.Save(ba);
        C.Save(ba);
        D.Save(ba);
    }

    public void Load(ByteArray ba)
    {
        A.Load(ba);
        B.Load(ba);
        C.Load(ba);
        D.Load(ba);
    }
}

public struct ActionVector2Float
{
    // 为兼容之前数据，不使用vector2类型
    public float x;
    public float y;

    public Vector2 GetVector2()
    {
        return new Vector2(x, y);
    }
}

[Serializable]
public class ITost
{
    public bool oldLoad;
    public ActionTostType type;
    public VInt2 range = VInt2.zero;
    public bool overStop;

    /// <summary>
    /// Writes the event type, range and overStop. Subclasses call this first and then append their
    /// own fields.
    /// </summary>
    public virtual void Save(ByteArray ba, string action = "")
    {
        ba.Write((int)type);
        range.Save(ba);
        ba.Write(overStop);
    }

    public virtual void Load(ByteArray ba)
    {
        type = (ActionTostType)ba.Read_int();
        range.Load(ba);
        overStop = ba.Read_bool();
    }

    /// <summary>
    /// Types without a dedicated class fall back to a plain ITost.
    /// </summary>
    public static ITost Create(ActionTostType type)
    {
        switch (type)
        {
            case ActionTostType.Sound: return new GSoundTostData();
            case ActionTostType.Bullet: return new GBulletTostData();
            case ActionTostType.Effect: return new GEffectTostData();
            case ActionTostType.FrameData: return new GFrameTostData();
            case ActionTostType.Summon: return new GSummonTostData();
            case ActionTostType.Shake: return new GShakeTostData();
            case ActionTostType.ScreenBlur: return new GScreenBlurTostData();
            default: return new ITost();
        }
    }
}

[Serializable]
public class GShakeTostData : ITost
{
}

[Serializable]
public class GScreenBlurTostData : ITost
{
}

[Serializable]
public class GSoundTostData : ITost
{
    public string audio = string.Empty;
    public float volume = 1.0f;

    public override void Save(ByteArray ba, string action = "")
    {
        base.Save(ba);
        ba.Write(audio);
        ba.Write(volume);
    }

    public override void Load(ByteArray ba)
    {
        base.Load(ba);
        audio = ba.Read_string();
        volume = ba.Read_float();
    }
}

[Serializable]
public class GSummonTostData : ITost
{
    public VInt2[] pos;
    private VInt2[] _posMirror;
    private bool hasCpuMirror;

    /// <summary>
    /// Built on first access by negating each x and cached after that, so changes to pos made after
    /// the first read are not reflected.
    /// </summary>
    public VInt2[] posMirror
    {
        get
        {
            if (!hasCpuMirror)
            {
                hasCpuMirror = true;
                _posMirror = new VInt2[pos.Length];
                for (var i = 0; i < _posMirror.Length; i++)
                    _posMirror[i] = new VInt2(-pos[i].x, pos[i].y);
            }

            return _posMirror;
        }
    }

    public bool isOffsetTarget;

    public override void Save(ByteArray ba, string action = "")
    {
        base.Save(ba);
        // Positions are length-prefixed, and Load rebuilds the array from that count.
        ba.Write(pos.Length);
        for (var i = 0; i < pos.Length; i++) pos[i].Save(ba);
        ba.Write(isOffsetTarget);
    }

    public override void Load(ByteArray ba)
    {
        base.Load(ba);
        pos = new VInt2[ba.Read_int()];
        for (var i = 0; i < pos.Length; i++)
        {
            // Each element is reset before Load fills it from the buffer.
            pos[i] = VInt2.zero;
            pos[i].Load(ba);
        }

        isOffsetTarget = ba.Read_bool();
    }
}

[Serializable]
public class GEffectTostData : ITost
{
    /// <summary>
    /// The seven arrays are parallel: entry i of each describes the same effect instance, which
    /// CheckData verifies.
    /// </summary>
    public string[] effect = Array.Empty<string>();
    public VInt3[] position = Array.Empty<VInt3>();
    public VInt3[] scale = Array.Empty<VInt3>();
    public VInt3[] rotation = Array.Empty<VInt3>();

    public VInt3[] left_position = Array.Empty<VInt3>();
    public VInt3[] left_rotation = Array.Empty<VInt3>();
    public VInt3[] left_scale = Array.Empty<VInt3>();

    public bool followActor;
    public bool layerFollowActor;

    /// <summary>
    /// Each array is written as a count followed by its items, in the same field order Load reads.
    /// </summary>
    public override void Save(ByteArray ba, string action = "")
    {
        base.Save(ba);

        ba.Write(effect.Length);
        for (var i = 0; i < effect.Length; i++) ba.Write(effect[i]);

        ba.Write(position.Length);
        for (var i = 0; i < position.Length; i++) position[i].Save(ba);

        ba.Write(scale.Length);
        for (var i = 0; i < scale.Length; i++) scale[i].Save(ba);

        ba.Write(rotation.Length);
        for (var i = 0; i < rotation.Length; i++) rotation[i].Save(ba);

        ba.Write(left_position.Length);
        for (var i = 0; i < left_position.Length; i++) left_position[i].Save(ba);

        ba.Write(left_rotation.Length);
        for (var i = 0; i < left_rotation.Length; i++) left_rotation[i].Save(ba);

        ba.Write(left_scale.Length);
        for (var i = 0; i < left_scale.Length; i++) left_scale[i].Save(ba);

        ba.Write(followActor);
        ba.Write(layerFollowActor);
    }

    public override void Load(ByteArray ba)
    {
        base.Load(ba);
        // Data flagged oldLoad holds one effect with no counts, so LoadV5 reads it instead.
        if (oldLoad)
        {
            LoadV5(ba);
            return;
        }

        effect = new string[ba.Read_int()];
        for (var i = 0; i < effect.Length; i++) effect[i] = ba.Read_string();

        position = new VInt3[ba.Read_int()];
        for (var i = 0; i < position.Length; i++) position[i].Load(ba);

        scale = new VInt3[ba.Read_int()];
        for (var i = 0; i < scale.Length; i++) scale[i].Load(ba);

        rotation = new VInt3[ba.Read_int()];
        for (var i = 0; i < rotation.Length; i++) rotation[i].Load(ba);

        left_position = new VInt3[ba.Read_int()];
        for (var i = 0; i < left_position.Length; i++) left_position[i].Load(ba);

        left_rotation = new VInt3[ba.Read_int()];
        for (var i = 0; i < left_rotation.Length; i++) left_rotation[i].Load(ba);

        left_scale = new VInt3[ba.Read_int()];
        for (var i = 0; i < left_scale.Length; i++) left_scale[i].Load(ba);

        followActor = ba.Read_bool();
        layerFollowActor = ba.Read_bool();
    }

    /// <summary>
    ///     V5 版本中的玩特效 仅v5版本能加载
    /// </summary>
    public void LoadV5(ByteArray ba)
    {
        effect = new string[1];
        effect[0] = ba.Read_string();

        position = new VInt3[1];
        position[0].Load(ba);

        scale = new VInt3[1];
        scale[0].Load(ba);

        rotation = new VInt3[1];
        rotation[0].Load(ba);

        left_position = new VInt3[1];
        left_position[0].Load(ba);

        left_rotation = new VInt3[1];
        left_rotation[0].Load(ba);

        left_scale = new VInt3[1];
        left_scale[0].Load(ba);

        followActor = ba.Read_bool();
        layerFollowActor = ba.Read_bool();
    }

    /// <summary>
    /// True only when index is valid in all seven arrays.
    /// </summary>
    public bool CheckData(int index)
    {
        return effect.Length > index &&
               position.Length > index &&
               scale.Length > index &&
               rotation.Length > index &&
               left_position.Length > index &&
               left_rotation.Length > index &&
               left_scale.Length > index;
    }
}

[Serializable]
public class GBulletTostData : ITost
{
    public int bulletID;
    public VInt2 startVector = VInt2.zero;

    public VInt2 startPos = VInt2.zero;

    /// <summary>
    /// Writes bulletID, then the start vector and start position, after the base fields.
    /// </summary>
    public override void Save(ByteArray ba, string action)
    {
        base.Save(ba);

        ba.Write(bulletID);
        startVector.Save(ba);
        startPos.Save(ba);
    }

    public override void Load(ByteArray ba)
    {
        base.Load(ba);
        bulletID = ba.Read_int();
        startVector.Load(ba);
        startPos.Load(ba);
    }
}

[Serializable]
public class GFrameTostData : ITost
{
}

[Serializable]
public class ISprite
{
    public ActionRect collideRect;
    public VInt2Rect beAttackRect;

    public int normalMapIndex;
    public int layerOrder;

    /// <summary>
    /// The field order here must match Load.
    /// </summary>
    public void Save(ByteArray ba)
    {
        collideRect.Save(ba);
        beAttackRect.Save(ba);
        ba.Write(normalMapIndex);
        ba.Write(layerOrder);
    }

    public void Load(ByteArray ba)
    {
        collideRect.Load(ba);
        beAttackRect.Load(ba);
        normalMapIndex = ba.Read_int();
        layerOrder = ba.Read_int();
    }
}
