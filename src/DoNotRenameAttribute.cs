using System;

/// <summary>
/// Marks a class whose name must survive the build as written, for any renaming step of the build
/// to leave alone. It carries no data and changes nothing at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
public class DoNotRenameAttribute : Attribute
{
}
