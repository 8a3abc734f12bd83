/*
 * Tracks a task id, its Cfgtask and ten progress counters, converts them to and from ByteArray or
 * protocol data, and reuses instances through a static cache.
 */
using System;
using System.Collections.Generic;

internal class TaskState
{
	public int id;
	public Cfgtask cfgtask;
	/// <summary>
	/// Fixed at 10; every serialise and deserialise path reads or writes exactly 10 entries.
	/// </summary>
	public int[] arrAimNum = new int[10];

	public static List<TaskState> listCache = new List<TaskState>();

	private void Init(int sid)
	{
		id = sid;
		cfgtask = Cfgtask.Get(sid);
	}

	public void Serialize(ByteArray ba)
	{
		ba.Write(id);
		for (int i = 0; i < 10; i++)
		{
			ba.Write(arrAimNum[i]);
		}
	}

	public void Deserialize(ByteArray ba)
	{
		id = ba.Read_int();
		for (int i = 0; i < 10; i++)
		{
			arrAimNum[i] = ba.Read_int();
		}
		cfgtask = Cfgtask.Get(id);
	}

	public taskState SerializeProto()
	{
		taskState data = new taskState();
		data.Id = id;
		for (int i = 0; i < 10; i++)
		{
			data.AimNum.Add(arrAimNum[i]);
		}
		return data;
	}

	public void DeserializeProto(taskState data)
	{
		id = data.Id;
		for (int i = 0; i < 10; i++)
		{
			arrAimNum[i] = data.AimNum[i];
		}
		cfgtask = Cfgtask.Get(id);
	}

	public void Reset()
	{
		id = 0;
		cfgtask = null;
		Array.Clear(arrAimNum, 0, arrAimNum.Length);
	}

	public static TaskState Create(int sid = 0)
	{
		// Takes the last cached instance and clears it before Init, so no counters carry over.
		int last = listCache.Count - 1;
		if (last >= 0)
		{
			TaskState cached = listCache[last];
			listCache.RemoveAt(last);
			cached.Reset();
			cached.Init(sid);
			return cached;
		}
		TaskState state = new TaskState();
		state.Init(sid);
		return state;
	}
}
