using System.Collections.Generic;

/// <summary>
/// 实体资源: one kind of resource an object needs, by index, and how many of it.
/// </summary>
public class IProtoRes
{
    public int Index;
    public int Amount;

    public IProtoRes Copy()
    {
        return new IProtoRes { Index = Index, Amount = Amount };
    }
}

namespace ObjectPool
{
    /// <summary>
    /// An object that lists the resources it needs.
    /// </summary>
    public interface IProtoRes
    {
        List<global::IProtoRes> ProtoResources { get; }
    }
}
