/*
 * Holds one animation action's frame range, timings, tosts, resident effect and skipped frames,
 * and writes or reads them through ByteArray in matching order.
 */
using System;

[Serializable]
public class IAtlasAction
{
	public int id;
	public int backSwing;
	public int cycleFrameTime;
	public int pauseFrameTime;
	public int frameTime;
	public ActionType type;
	public int totalTime;
	public bool isResidentEffect;

	public string name = string.Empty;
	public VInt2 range = VInt2.zero;
	public int pauseFrame = -1;
	public VInt2 cycleFrame = new VInt2(-1, -1);
	public ITost[] tosts = new ITost[0];
	public GEffectTostData residentEffect = new GEffectTostData();
	public int[] skipFrames = Array.Empty<int>();

	public int SkipTo(int index, int start)
	{
		// Steps past consecutive skipped offsets; e.g. skipFrames {2,3}, start 10 and index 12
		// check 12, then 13, and return 14.
		if (Array.IndexOf(skipFrames, index - start) != -1)
		{
			return SkipTo(index + 1, start);
		}
		return index;
	}

	public bool NeedSkip(int index, int start)
	{
		if (skipFrames.Length == 0)
		{
			return false;
		}
		return Array.IndexOf(skipFrames, index - start) != -1;
	}

	public virtual void Save(ByteArray ba)
	{
		ba.Write(name);
		ba.Write(tosts.Length);
		for (int i = 0; i < tosts.Length; i++)
		{
			tosts[i].Save(ba, name);
		}
		ba.Write(id);
		range.Save(ba);
		// Frame indices are written shifted by range.x, with -1 kept as -1; e.g. range.x 10 and
		// pauseFrame 3 write 13. A missing pause frame also sets pauseFrameTime to zero.
		int pauseIndex = pauseFrame;
		if (pauseIndex == -1)
		{
			pauseFrameTime = 0;
		}
		else
		{
			pauseIndex += range.x;
		}
		int backSwingIndex = backSwing;
		if (backSwing != -1)
		{
			backSwingIndex += range.x;
		}
		ba.Write(backSwingIndex);
		ba.Write(pauseIndex);
		ba.Write(pauseFrameTime);
		ba.Write(frameTime);
		ba.Write(new VInt2(cycleFrame.x + range.x, cycleFrame.y + range.x));
		ba.Write(cycleFrameTime);
		ba.Write((int)type);
		ba.Write(isResidentEffect);
		if (isResidentEffect)
		{
			residentEffect.Save(ba, name);
		}
		// E.g. range 10..19 with frameTime 2 gives 20, a pause of 5 adds 5, cycle 2..4 with
		// cycleFrameTime 1 adds 6, and two skipped frames take off 4, for 27.
		totalTime = (range.y - range.x + 1) * frameTime
			+ (pauseFrame == -1 ? 0 : pauseFrameTime)
			+ (cycleFrame.y - cycleFrame.x + 1) * frameTime * cycleFrameTime
			- skipFrames.Length * frameTime;
		ba.Write(totalTime);
		ba.Write(skipFrames.Length);
		for (int i = 0; i < skipFrames.Length; i++)
		{
			ba.Write(skipFrames[i]);
		}
	}

	public virtual void Load(ByteArray ba, int version)
	{
		name = ba.Read_string();
		tosts = new ITost[ba.Read_int()];
		for (int i = 0; i < tosts.Length; i++)
		{
			// The tost type comes from the byte at the current position without moving it, so the
			// tost's own Load still reads that byte.
			tosts[i] = ITost.Create((ActionTostType)ba.bt[ba.position]);
			tosts[i].Load(ba);
		}
		id = ba.Read_int();
		range.Load(ba);
		backSwing = ba.Read_int();
		pauseFrame = ba.Read_int();
		pauseFrameTime = ba.Read_int();
		frameTime = ba.Read_int();
		cycleFrame = ba.Read_vint2();
		cycleFrameTime = ba.Read_int();
		type = (ActionType)ba.Read_int();
		isResidentEffect = ba.Read_bool();
		if (isResidentEffect)
		{
			residentEffect.Load(ba);
		}
		totalTime = ba.Read_int();
		// Only version 8 data carries skipFrames; other versions keep the array already held.
		if (version == 8)
		{
			skipFrames = new int[ba.Read_int()];
			for (int i = 0; i < skipFrames.Length; i++)
			{
				skipFrames[i] = ba.Read_int();
			}
		}
	}
}
