/*
 * IMGUI panel that lists a ScenarioCutTable's cut numbers as buttons; pressing one fires a start
 * signal through the SignalBus carrying that cut. The panel draws nothing until the table reports
 * loading complete. It also stays hidden while a cut plays, tracked through the start and finish
 * signals this component also receives.
 */
using System;
using System.Collections.Immutable;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Zenject;
using UnityEngine;
using UnityEngine.Serialization;

namespace Gardador.SBW
{
    public class ScenarioCutNumberSelector : MonoBehaviour, IScenarioCutStart, IScenarioCutFinish
    {
        [SerializeField]
        private ScenarioCutTable scenarioCutTable;
        
        [SerializeField]
        private Rect viewRect = new(0f, 0f, 300, 1024);

        [Inject]
        private SignalBus signalBus;
        
        private Vector2 scrollPosition = Vector2.zero;
        private bool loadCompleted;
        private bool playing;
        /// <summary>
        /// One signal instance is reused for every press; its cut field is overwritten just before
        /// each Fire.
        /// </summary>
        private ScenarioCutStartSignal scenarioCutStartSignal = new();

        public void OnScenarioCutStart(ScenarioCutStartSignal signal)
        {
            playing = true;
        }

        public void OnScenarioCutFinish(ScenarioCutFinishSignal signal)
        {
            playing = false;
        }
        
        private async void Start()
        {
            // UniTask polls LoadCompleted each frame until it is true; until then OnGUI returns
            // before drawing.
            await UniTask.WaitUntil(() => this.scenarioCutTable.LoadCompleted);
            loadCompleted = true;
        }

        private void OnGUI()
        {
            if (!loadCompleted)
            {
                return;
            }

            if (playing)
            {
                return;
            }
            
            GUILayout.BeginArea(viewRect);

            GUILayout.Label(this.scenarioCutTable.TableCollectionName);
            
            // The scroll position is stored between frames because IMGUI keeps no state of its
            // own.
            this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition, GUILayout.Width(140));
            {
                foreach (var i in this.scenarioCutTable.CutNumbers)
                {
                    if (GUILayout.Button(i.ToString()))
                    {
                        this.scenarioCutStartSignal.cut = this.scenarioCutTable.GetCut(i);
                        this.signalBus.Fire(this.scenarioCutStartSignal);
                    }
                }
            }
            GUILayout.EndScrollView();
            
            GUILayout.EndArea();
        }
    }
}
