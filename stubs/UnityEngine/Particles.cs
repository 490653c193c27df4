// Stands in for the Unity engine: ParticleSystem with its emission module (no particles are simulated).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private MinMaxCurve _rateOverTime = new MinMaxCurve(10f);

        /// <summary>A handle that reads and writes this system's emission settings, as in Unity.</summary>
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system) { _system = system; }

            public MinMaxCurve rateOverTime
            {
                get { return _system._rateOverTime; }
                set { _system._rateOverTime = value; }
            }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }
}
