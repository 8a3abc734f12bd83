// Stand-in for UnityEngine.ParticleSystem (Unity engine).
namespace UnityEngine
{
    // Emits nothing; keeps the colours set through its modules.
    public class ParticleSystem : Component
    {
        MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        MinMaxGradient m_ColorOverLifetime = new MinMaxGradient(Color.white);

        public void Play() { }
        public void Stop() { }

        // The modules are views onto their system: setting a value on a copy sets it on the system.
        public MainModule main => new MainModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor
            {
                get => system.m_StartColor;
                set => system.m_StartColor = value;
            }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem system;
            internal ColorOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient color
            {
                get => system.m_ColorOverLifetime;
                set => system.m_ColorOverLifetime = value;
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
