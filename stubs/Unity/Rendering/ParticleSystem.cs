// Stand-in of the Unity engine: ParticleSystem and the modules the game sets (no particles).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        Vector3 shapeScale = Vector3.one, shapePosition;
        float shapeRadius = 1f;
        MinMaxCurve emissionRate = 10f;

        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets the flag; no particles are made, while Unity's Play starts emitting them.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public ShapeModule shape { get { return new ShapeModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public MainModule main { get { return new MainModule(this); } }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        /// <summary>As in the engine, a module is a handle: setting its properties changes the system.</summary>
        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public Vector3 scale { get { return system.shapeScale; } set { system.shapeScale = value; } }
            public Vector3 position { get { return system.shapePosition; } set { system.shapePosition = value; } }
            public float radius { get { return system.shapeRadius; } set { system.shapeRadius = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime { get { return system.emissionRate; } set { system.emissionRate = value; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
        }
    }
}
