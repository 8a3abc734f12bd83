/*
 * Prop item of type 1. After the base fields are deserialized it sets Buff from the config's
 * effect item, and Copy builds a new prop with the same sid, count and buff values.
 */
using Scene;

public partial class Prop : AbsItem
{
    public override int type => 1;

    public override void DeserializeProto(byte[] data)
    {
        base.DeserializeProto(data);

        GenerateBuffSkill();
    }

    /// <summary>
    /// 生成buff物品的信息并放在Buff字段中
    /// </summary>
    private void GenerateBuffSkill()
    {
        // Buff is set only when both the effect item and the effect list are present; otherwise it
        // keeps its current value.
        if (cfg.cfgeffectitem != null && cfg.effect != null)
        {
            Buff = cfg.cfgeffectitem.buff_id;
        }
    }

    public override AbsItem Copy()
    {
        var toolCopy = Create<Prop>(sid);
        toolCopy.count = count;
        toolCopy.Buff = Buff;
        toolCopy.bufflevel = bufflevel;
        return toolCopy;
    }
}
