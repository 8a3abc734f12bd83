/*
 * Holds the serialised save record: a dictionary of values plus play time so far, with markTime
 * set at construction as the start of the next timed interval.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BinaryData
{
	public DateTime markTime;
	public float playHours;
	public float playsec;
	public Dictionary<string, object> data = new Dictionary<string, object>();

	public BinaryData()
	{
		markTime = DateTime.Now;
		playHours = 0f;
		playsec = 0f;
	}

	public BinaryData copy()
	{
		return new BinaryData
		{
			markTime = markTime,
			playHours = playHours,
			playsec = playsec,
			data = new Dictionary<string, object>(data)
		};
	}
}
