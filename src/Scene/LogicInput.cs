/*
 * A pooled record of one input: a type, a target element, a param, a vector and a fixed 21-slot
 * int array whose used length is arrSize. Recycle clears the fields but not arr's contents, and
 * Create reuses cached instances before allocating.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scene
{
    class LogicInput
    {
		public InputType type;
		public int elementId;
		public int param;
		public VInt2 vec2;
		public static List<LogicInput> listCache = new List<LogicInput>();

		public int[] arr = new int[21];
		public int arrSize;

		public void Recycle()
		{
			this.type = InputType.NONE;
			this.elementId = 0;
			this.param = 0;
			this.vec2 = VInt2.zero;
			this.arrSize = 0;
		}
		public static LogicInput Create()
		{
			if (LogicInput.listCache.Count > 0)
			{
				LogicInput result = LogicInput.listCache[0];
				LogicInput.listCache.RemoveAt(0);
				return result;
			}
			return new LogicInput();
		}
		public override string ToString()
		{
			return "input:" + this.type.ToString() + ",elementId=" + this.elementId.ToString() + ",id=" + this.param.ToString();
		}
	}
}
