using System.Collections.Generic;

/// <summary>
/// 实体资源的存读: a count, then index and amount of each resource.
/// </summary>
public static class ProtoResEditeSaveLoader
{
    public static void SaveProtoResData(ByteArray ba, List<IProtoRes> list)
    {
        ba.Write(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            ba.Write(list[i].Index);
            ba.Write(list[i].Amount);
        }
    }

    /// <summary>
    /// Replaces the list with the saved resources. False when none were saved, which is how an
    /// atlas written before resources were saved reads.
    /// </summary>
    public static bool LoadProtoResData(ByteArray ba, List<IProtoRes> list)
    {
        int count = ba.Read_int();
        if (count <= 0)
        {
            return false;
        }
        list.Clear();
        for (int i = 0; i < count; i++)
        {
            IProtoRes res = new IProtoRes();
            res.Index = ba.Read_int();
            res.Amount = ba.Read_int();
            list.Add(res);
        }
        return true;
    }

    /// <summary>
    /// The fallback for an atlas that saved no resources: such an atlas names none anywhere else
    /// in its data either, so the list stays as it is (empty after IAtlas.Load clears it).
    /// </summary>
    public static void EditorLoadProtoResData(ByteArray ba, List<IProtoRes> list)
    {
    }
}
