/*
 * Plays a scenario cut one entry at a time. On a start signal it points the LocalizeString at the
 * cut's table, shows the first entry and plays its voice through MasterAudio. An IMGUI Next button
 * advances through the entries. After the last entry it hides the text, stops the voice and fires
 * the finish signal. A null cut or one with no entries fires the finish signal immediately.
 */
using System;
using System.Collections.Immutable;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Zenject;
using UnityEngine;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    public class ScenarioCutPlayer : MonoBehaviour, IScenarioCutStart
    {
        [SerializeField]
        private LocalizeString localizeString;
        
        private int currentIndex;
        private IScenarioCut cut;
        private bool playing;
        private string speaker;
        private string voice;
        private ScenarioCutFinishSignal finishSignal = new();
        
        [Inject]
        private SignalBus signalBus;
        
        private PlaySoundResult playSoundResult;

        public void OnScenarioCutStart(ScenarioCutStartSignal signal)
        {
            playing = true;

            if (!Play(signal.cut))
            {
                signalBus.Fire(finishSignal);
            }
        }
 
        private bool Play(IScenarioCut cut)
        {
            if (cut == null)
            {
                return false;
            }
            
            if (cut.CutEntries.Count == 0)
            {
                return false;
            }
            
            this.cut = cut;
            
            this.localizeString.gameObject.SetActive(true);
            // The table is set before UpdateText refreshes the entry, so the entry key resolves in
            // the cut's own table collection.
            this.localizeString.SetTable(cut.TableCollectionName);
            this.currentIndex = 0;
            this.playing = true;
            UpdateText();

            return true;
        }

        private void UpdateText()
        {
            var cutEntry = cut.CutEntries[currentIndex];
            this.speaker = cutEntry.Speaker;
            this.voice = cutEntry.Voice;
            this.localizeString.RefreshString(cutEntry.Key);
            // The previous entry's voice is stopped before the new one starts, so the lines do not
            // overlap.
            StopVoice();
            this.playSoundResult = MasterAudio.PlaySound(this.voice);
        }

        private void OnGUI()
        {
            if (cut == null)
            {
                return;
            }

            if (!playing)
            {
                return;
            }
            
            GUILayout.Label(speaker);
            GUILayout.Label(voice);

            if (GUILayout.Button("Next", GUILayout.MinWidth(400)))
            {
                currentIndex++;
                // With 3 entries, the third press raises currentIndex to 3, so playback ends
                // instead of reading a fourth entry.
                if (cut.CutEntries.Count <= currentIndex)
                {
                    this.localizeString.gameObject.SetActive(false);
                    this.playing = false;
                    StopVoice();

                    signalBus.Fire(finishSignal);
                    return;
                }
                
                UpdateText();
            }
        }

        private void StopVoice()
        {
            // playSoundResult is null until a voice has been played.
            if (this.playSoundResult != null)
            {
                this.playSoundResult.ActingVariation.Stop(false, false);
            }
        }
    }
}
