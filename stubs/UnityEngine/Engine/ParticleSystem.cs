// Stand-in for Unity's ParticleSystem: holds module settings, and plays, stops and ages by the engine loop's time; no particles exist or draw.
using System;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemStopAction
    {
        None = 0,
        Disable = 1,
        Destroy = 2,
        Callback = 3
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public enum ParticleSystemEmitterVelocityMode
    {
        Transform = 0,
        Rigidbody = 1,
        Custom = 2
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4
    }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this = default;
                mode = ParticleSystemCurveMode.Constant;
                this.constant = constant;
                constantMax = constant;
                curveMultiplier = 1f;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve)
            {
                this = default;
                mode = ParticleSystemCurveMode.Curve;
                curveMultiplier = multiplier;
                curveMax = curve;
            }

            public MinMaxCurve(float min, float max)
            {
                this = default;
                mode = ParticleSystemCurveMode.TwoConstants;
                constantMin = min;
                constantMax = max;
                curveMultiplier = 1f;
            }

            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float constant { get => constantMax; set => constantMax = value; }
            public AnimationCurve curveMin { get; set; }
            public AnimationCurve curveMax { get; set; }
            public AnimationCurve curve { get => curveMax; set => curveMax = value; }
            public float curveMultiplier { get; set; }

            public float Evaluate(float time) => Evaluate(time, 1f);

            public float Evaluate(float time, float lerpFactor) => mode switch
            {
                ParticleSystemCurveMode.Constant => constantMax,
                ParticleSystemCurveMode.TwoConstants => Mathf.Lerp(constantMin, constantMax, lerpFactor),
                ParticleSystemCurveMode.Curve => (curveMax?.Evaluate(time) ?? 0f) * curveMultiplier,
                _ => Mathf.Lerp(curveMin?.Evaluate(time) ?? 0f, curveMax?.Evaluate(time) ?? 0f, lerpFactor) * curveMultiplier
            };

            internal float Longest => mode switch
            {
                ParticleSystemCurveMode.Constant => constantMax,
                ParticleSystemCurveMode.TwoConstants => Math.Max(constantMin, constantMax),
                _ => curveMultiplier * Math.Max(Peak(curveMin), Peak(curveMax))
            };

            private static float Peak(AnimationCurve curve)
            {
                float peak = 0f;
                if (curve != null)
                {
                    foreach (Keyframe key in curve.keys)
                    {
                        peak = Math.Max(peak, key.value);
                    }
                }
                return peak;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this = default;
                mode = ParticleSystemGradientMode.Color;
                colorMax = color;
            }

            public MinMaxGradient(Gradient gradient)
            {
                this = default;
                mode = ParticleSystemGradientMode.Gradient;
                gradientMax = gradient;
            }

            public MinMaxGradient(Color min, Color max)
            {
                this = default;
                mode = ParticleSystemGradientMode.TwoColors;
                colorMin = min;
                colorMax = max;
            }

            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Color color { get => colorMax; set => colorMax = value; }
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get; set; }
            public Gradient gradient { get => gradientMax; set => gradientMax = value; }

            public Color Evaluate(float time) => mode switch
            {
                ParticleSystemGradientMode.Color => colorMax,
                ParticleSystemGradientMode.TwoColors => colorMax,
                _ => gradientMax?.Evaluate(time) ?? colorMax
            };

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        internal sealed class Settings
        {
            internal float duration = 5f;
            internal bool loop = true;
            internal MinMaxCurve startDelay = 0f;
            internal MinMaxCurve startLifetime = 5f;
            internal MinMaxCurve startSpeed = 5f;
            internal bool startSize3D;
            internal MinMaxCurve startSizeX = 1f;
            internal MinMaxCurve startSizeY = 1f;
            internal MinMaxCurve startSizeZ = 1f;
            internal MinMaxCurve startRotation = 0f;
            internal MinMaxGradient startColor = Color.white;
            internal MinMaxCurve gravityModifier = 0f;
            internal ParticleSystemSimulationSpace simulationSpace;
            internal float simulationSpeed = 1f;
            internal bool useUnscaledTime;
            internal bool playOnAwake = true;
            internal int maxParticles = 1000;
            internal ParticleSystemStopAction stopAction;
            internal ParticleSystemEmitterVelocityMode emitterVelocityMode = ParticleSystemEmitterVelocityMode.Rigidbody;
            internal Vector3 emitterVelocity;
            internal bool emissionEnabled = true;
            internal MinMaxCurve rateOverTime = 10f;
            internal MinMaxCurve rateOverDistance = 0f;
            internal bool shapeEnabled = true;
            internal Vector3 shapePosition;
            internal Vector3 shapeRotation;
            internal Vector3 shapeScale = Vector3.one;
            internal float shapeRadius = 1f;
            internal float shapeAngle = 25f;
            internal bool sizeEnabled;
            internal bool sizeSeparateAxes;
            internal MinMaxCurve sizeX = new MinMaxCurve(1f, AnimationCurve.Linear(0f, 0f, 1f, 1f));
            internal MinMaxCurve sizeY = new MinMaxCurve(1f, AnimationCurve.Linear(0f, 0f, 1f, 1f));
            internal MinMaxCurve sizeZ = new MinMaxCurve(1f, AnimationCurve.Linear(0f, 0f, 1f, 1f));
        }

        public struct MainModule
        {
            private readonly Settings s;
            internal MainModule(Settings settings) => s = settings;
            public float duration { get => s.duration; set => s.duration = value; }
            public bool loop { get => s.loop; set => s.loop = value; }
            public MinMaxCurve startDelay { get => s.startDelay; set => s.startDelay = value; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
            /// <summary>
            /// This reads and writes constantMax in every mode. In Unity the multiplier scales the
            /// curve in curve modes, so here it has no effect on Evaluate while a curve is in use.
            /// </summary>
            public float startLifetimeMultiplier { get => s.startLifetime.constant; set => s.startLifetime.constant = value; }
            public MinMaxCurve startSpeed { get => s.startSpeed; set => s.startSpeed = value; }
            public bool startSize3D { get => s.startSize3D; set => s.startSize3D = value; }
            public MinMaxCurve startSize { get => s.startSizeX; set => s.startSizeX = value; }
            public MinMaxCurve startSizeX { get => s.startSizeX; set => s.startSizeX = value; }
            public MinMaxCurve startSizeY { get => s.startSizeY; set => s.startSizeY = value; }
            public MinMaxCurve startSizeZ { get => s.startSizeZ; set => s.startSizeZ = value; }
            public MinMaxCurve startRotation { get => s.startRotation; set => s.startRotation = value; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
            public MinMaxCurve gravityModifier { get => s.gravityModifier; set => s.gravityModifier = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => s.simulationSpace; set => s.simulationSpace = value; }
            public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
            public bool useUnscaledTime { get => s.useUnscaledTime; set => s.useUnscaledTime = value; }
            public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
            public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
            public ParticleSystemStopAction stopAction { get => s.stopAction; set => s.stopAction = value; }
            public ParticleSystemEmitterVelocityMode emitterVelocityMode { get => s.emitterVelocityMode; set => s.emitterVelocityMode = value; }
            public Vector3 emitterVelocity { get => s.emitterVelocity; set => s.emitterVelocity = value; }
        }

        public struct EmissionModule
        {
            private readonly Settings s;
            internal EmissionModule(Settings settings) => s = settings;
            public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value; }
            /// <summary>
            /// As with startLifetimeMultiplier, this always goes to constantMax rather than scaling
            /// the curve in curve modes.
            /// </summary>
            public float rateOverTimeMultiplier { get => s.rateOverTime.constant; set => s.rateOverTime.constant = value; }
            public MinMaxCurve rateOverDistance { get => s.rateOverDistance; set => s.rateOverDistance = value; }
        }

        public struct ShapeModule
        {
            private readonly Settings s;
            internal ShapeModule(Settings settings) => s = settings;
            public bool enabled { get => s.shapeEnabled; set => s.shapeEnabled = value; }
            public Vector3 position { get => s.shapePosition; set => s.shapePosition = value; }
            public Vector3 rotation { get => s.shapeRotation; set => s.shapeRotation = value; }
            public Vector3 scale { get => s.shapeScale; set => s.shapeScale = value; }
            public float radius { get => s.shapeRadius; set => s.shapeRadius = value; }
            public float angle { get => s.shapeAngle; set => s.shapeAngle = value; }
        }

        public struct SizeOverLifetimeModule
        {
            private readonly Settings s;
            internal SizeOverLifetimeModule(Settings settings) => s = settings;
            public bool enabled { get => s.sizeEnabled; set => s.sizeEnabled = value; }
            public bool separateAxes { get => s.sizeSeparateAxes; set => s.sizeSeparateAxes = value; }
            public MinMaxCurve size { get => s.sizeX; set => s.sizeX = value; }
            public float sizeMultiplier { get => s.sizeX.curveMultiplier; set => s.sizeX.curveMultiplier = value; }
            public MinMaxCurve x { get => s.sizeX; set => s.sizeX = value; }
            public MinMaxCurve y { get => s.sizeY; set => s.sizeY = value; }
            public MinMaxCurve z { get => s.sizeZ; set => s.sizeZ = value; }
            public float xMultiplier { get => s.sizeX.curveMultiplier; set => s.sizeX.curveMultiplier = value; }
            public float yMultiplier { get => s.sizeY.curveMultiplier; set => s.sizeY.curveMultiplier = value; }
            public float zMultiplier { get => s.sizeZ.curveMultiplier; set => s.sizeZ.curveMultiplier = value; }
        }

        private readonly Settings settings = new Settings();
        private bool playing;
        private bool paused;
        private bool emitting;
        private bool ticking;
        private float sinceEmissionStopped;

        public MainModule main => new MainModule(settings);
        public EmissionModule emission => new EmissionModule(settings);
        public ShapeModule shape => new ShapeModule(settings);
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule(settings);

        public float time { get; set; }
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing && !paused;
        public bool isEmitting => emitting && !paused;
        /// <summary>
        /// This is always 0 because no particles exist here. Unity counts the live particles.
        /// </summary>
        public int particleCount => 0;

        private ParticleSystem[] Targets(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Targets(withChildren))
            {
                system.Begin();
            }
        }

        private void Begin()
        {
            // startDelay is stored but never read here, so time starts advancing at once. Unity
            // waits out the start delay before emitting.
            if (!paused && !emitting)
            {
                time = 0f;
            }
            playing = true;
            paused = false;
            emitting = true;
            sinceEmissionStopped = 0f;
            if (!ticking)
            {
                ticking = true;
                EngineLoop.Schedule(LoopStage.Update, Tick);
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem system in Targets(withChildren))
            {
                system.emitting = false;
                system.sinceEmissionStopped = 0f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear || system.paused)
                {
                    system.Finish();
                }
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem system in Targets(withChildren))
            {
                if (system.playing)
                {
                    system.paused = true;
                }
            }
        }

        // Clearing removes the particles; a system that no longer emits is then dead.
        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem system in Targets(withChildren))
            {
                if (system.playing && !system.emitting)
                {
                    system.Finish();
                }
            }
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem system in Targets(withChildren))
            {
                if (system.playing || system.paused)
                {
                    return true;
                }
            }
            return false;
        }

        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (ParticleSystem system in Targets(withChildren))
            {
                if (restart)
                {
                    system.time = 0f;
                    system.emitting = true;
                }
                system.playing = true;
                // fixedTimeStep is ignored, and time advances by t in one step. In Unity,
                // fixedTimeStep makes the system update at Time.fixedDeltaTime intervals.
                system.Advance(t);
                system.paused = system.playing;
            }
        }

        /// <summary>
        /// This emits nothing here, whereas Unity emits count particles at once.
        /// </summary>
        public void Emit(int count)
        {
        }

        /// <summary>
        /// This does nothing here, whereas Unity triggers the sub-emitter at that index.
        /// </summary>
        public void TriggerSubEmitter(int subEmitterIndex)
        {
        }

        private bool Tick()
        {
            if (isDestroyed || !playing)
            {
                ticking = false;
                return false;
            }
            if (!paused && gameObject.activeInHierarchy)
            {
                Advance((settings.useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * settings.simulationSpeed);
            }
            return ticking = playing;
        }

        // Emission ends after duration unless looping; the system dies once its longest particle lifetime has passed since.
        private void Advance(float delta)
        {
            if (emitting)
            {
                time += delta;
                // For a looping system with duration 5, time 4.8 plus a delta of 0.5 gives 5.3,
                // which wraps to 0.3. Without looping, sinceEmissionStopped becomes 0.3 and time
                // is held at 5.
                if (time >= settings.duration)
                {
                    if (settings.loop && settings.duration > 0f)
                    {
                        time %= settings.duration;
                    }
                    else
                    {
                        sinceEmissionStopped = time - settings.duration;
                        time = settings.duration;
                        emitting = false;
                    }
                }
            }
            else
            {
                sinceEmissionStopped += delta;
            }
            // This stands in for Unity's wait for the last live particle. With startLifetime at 5,
            // a non-looping system of duration 5 finishes once 5 more seconds have passed after
            // emission ends, 10 seconds after play began.
            if (!emitting && sinceEmissionStopped >= settings.startLifetime.Longest)
            {
                Finish();
            }
        }

        private void Finish()
        {
            bool wasPlaying = playing || paused;
            playing = false;
            paused = false;
            emitting = false;
            if (!wasPlaying || isDestroyed)
            {
                return;
            }
            switch (settings.stopAction)
            {
                case ParticleSystemStopAction.Disable:
                    gameObject.SetActive(false);
                    break;
                case ParticleSystemStopAction.Destroy:
                    Destroy(gameObject);
                    break;
                case ParticleSystemStopAction.Callback:
                    foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
                    {
                        MethodInfo method = behaviour.GetType().GetMethod("OnParticleSystemStopped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                        method?.Invoke(behaviour, null);
                    }
                    break;
            }
        }
    }
}
