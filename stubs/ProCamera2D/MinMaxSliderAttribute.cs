// Stand-in for Com.LuisPedroFonseca.ProCamera2D.MinMaxSliderAttribute (ProCamera2D): an inspector hint for a min/max pair; nothing reads it here.
using System;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    [AttributeUsage(AttributeTargets.Field)]
    public class MinMaxSliderAttribute : Attribute
    {
        public MinMaxSliderAttribute(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public float Min { get; }

        public float Max { get; }
    }
}
