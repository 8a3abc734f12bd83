/// <summary>
/// Item of type 1 whose Copy keeps sid and count.
/// </summary>
public class Prop : AbsItem
{
	public override int type
	{
		get
		{
			return 1;
		}
	}

	public override AbsItem Copy()
	{
		return AbsItem.Create<Prop>(sid, count);
	}
}
