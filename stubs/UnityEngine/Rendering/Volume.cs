// Stand-in for the volume framework of UnityEngine.Rendering (Unity render pipelines): parameters are kept, nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public abstract class VolumeParameter
    {
        public bool overrideState { get; set; }
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        public VolumeParameter(T value, bool overrideState)
        {
            this.value = value;
            this.overrideState = overrideState;
        }

        public T value { get; set; }
    }

    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class IntParameter : VolumeParameter<int>
    {
        public IntParameter(int value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    /// <summary>A post-processing effect's settings; the game's effects derive from it.</summary>
    public abstract class VolumeComponent : Object
    {
    }

    /// <summary>Holds one instance of each effect type, made when first asked for.</summary>
    public class VolumeStack
    {
        readonly Dictionary<Type, VolumeComponent> components = new Dictionary<Type, VolumeComponent>();

        public T GetComponent<T>() where T : VolumeComponent
        {
            if (!components.TryGetValue(typeof(T), out var c))
            {
                c = (VolumeComponent)Activator.CreateInstance(typeof(T), true);
                components[typeof(T)] = c;
            }
            return (T)c;
        }
    }

    public sealed class VolumeManager
    {
        public static VolumeManager instance { get; } = new VolumeManager();

        public VolumeStack stack { get; set; } = new VolumeStack();
    }
}
