/// <summary>
/// Copies a VInt2's x and y into a new protocol vint2.
/// </summary>
public class BaseProtoSave : Singleton<BaseProtoSave>
{
	public vint2 transToProtoVint2(VInt2 baseV)
	{
		return new vint2 { X = baseV.x, Y = baseV.y };
	}
}
