/*
 * Shows warning circles at given points, then after a delay from settings turns them into
 * lightning strikes, with its own sound for each phase. Effects are pooled: SpawnEffects must
 * first create at least as many effects as Execute will receive points, because Execute uses them
 * by index. strikeTimer links the two phases, and its finish is also exposed as OnStriked.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class LightningStrike : MonoBehaviour
    {
        [SerializeField]
        [SoundGroup]
        private string predictionSE = "";
        [SerializeField]
        [SoundGroup]
        private string strikeSE = "";
        [SerializeField]
        private LightningStrikeEffect effectPrefab;
        [SerializeField]
        private LightningStrikeSettings settings;

        private InternalTimer strikeTimer;
        private List<LightningStrikeEffect> effects = new List<LightningStrikeEffect>();
        /// <summary>
        /// Number of effects placed by the last Execute; Strike fires only those, leaving spare
        /// pooled effects hidden.
        /// </summary>
        private int strikePointLength;

        public bool IsActive => strikeTimer.IsActive;

        public IObservable<Unit> OnStriked => strikeTimer.OnFinished;

        /// <summary>
        /// 雷の数を指定する
        /// </summary>
        public void SpawnEffects(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Each effect is parented to this object and stays hidden until Execute places it.
                var effect = Instantiate(effectPrefab, transform);
                effect.Hide();
                effects.Add(effect);
            }
        }

        public void Execute(Vector3[] points, float circleSize)
        {
            ShowPredictionCircle(points, circleSize);
            strikeTimer.Start(settings.StrikeDelayFromPrediction);
        }

        public void Stop()
        {
            strikeTimer.Stop();
            foreach (var effect in effects)
            {
                effect.Hide();
            }
        }

        private void ShowPredictionCircle(Vector3[] points, float circleSize)
        {
            for (int i = 0; i < points.Length; i++)
            {
                Vector3 point = points[i];
                var effect = effects[i];

                effect.transform.position = point;
                effect.SetCircleSize(circleSize);
                effect.ShowCircleEffect();
            }
            strikePointLength = points.Length;
            
            // Stopping any playing instance first restarts the sound instead of overlapping it.
            MasterAudio.StopAllOfSound(predictionSE);
            MasterAudio.PlaySoundAndForget(predictionSE);
        }

        private void Strike()
        {
            for (int i = 0; i < strikePointLength; i++)
            {
                effects[i].Strike();
            }
            
            MasterAudio.StopAllOfSound(strikeSE);
            MasterAudio.PlaySoundAndForget(strikeSE);
        }

        private void Awake()
        {
            // Created in Awake so that IsActive, OnStriked and Execute already work when other
            // components reach Start.
            strikeTimer = new InternalTimer(this);
        }

        private void Start()
        {
            strikeTimer.OnFinished.TakeUntilDestroy(this).Subscribe(_ => Strike());
        }
    }
}
