/*
 * Turns per-coin player presence into show and hide events for a key guide. Enter and exit calls
 * record which player ids are inside each coin's trigger; a guide record is created on the first
 * entry for a coin id and kept from then on. Each frame, Tick walks all records and fires a show
 * event when a coin goes from empty to occupied and a hide event for the reverse change. Several
 * enters within one frame therefore produce a single event. Acquiring a coin empties its record,
 * so the next Tick hides its guide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;

namespace Gardador.SBW
{
    public class HiddenSushiCoinKeyGuideController : IDisposable, IHiddenSushiCoinKeyGuideController, ITickable
    {
        /// <summary>
        /// Holds one coin's current occupants and whether a show event has been sent that has not
        /// yet been matched by a hide.
        /// </summary>
        private class SushiCoinGuide
        {
            private bool showedKeyGuide;
            private int sushiCoinId;
            private Transform target;

            public int SushiCoinId => sushiCoinId;
            public Transform Target => target;

            /// <summary>
            /// Each player id appears at most once, so a repeated enter followed by one exit leaves
            /// the coin empty.
            /// </summary>
            private List<int> EnteredPlayerIds = new List<int>();
            
            public SushiCoinGuide(int sushiCoinId, Transform target)
            {
                this.sushiCoinId = sushiCoinId;
                this.target = target;
            }

            public void EnterPlayer(int playerId)
            {
                if (EnteredPlayerIds.Contains(playerId) == false) 
                { 
                    EnteredPlayerIds.Add(playerId);
                }
            }

            public void ExitPlayer(int playerId)
            {
                if (EnteredPlayerIds.Contains(playerId)) 
                { 
                    EnteredPlayerIds.Remove(playerId);
                }
            }

            public void ClearPlayer()
            {
                EnteredPlayerIds.Clear();
            }

            public bool ShowedKeyGuide => showedKeyGuide;

            public void ShowKeyGuide()
            {
                showedKeyGuide = true;
            }

            public void HideKeyGuide()
            {
                showedKeyGuide = false;
            }

            public bool ExistEnterPlayer()
            {
                return EnteredPlayerIds.Count > 0;
            }
        }

        private List<SushiCoinGuide> sushiCoinGuides = new List<SushiCoinGuide>();
        private Subject<(int SushiCoinId, Transform Target)> onShowGuide = new Subject<(int SushiCoinId, Transform Target)>();
        private Subject<int> onHideGuide = new Subject<int>();

        public IObservable<(int SushiCoinId, Transform Target)> OnShowGuide() => onShowGuide;
        public IObservable<int> OnHideGuide() => onHideGuide;

        public void EnterPlayer(int sushiCoinId, int playerId, Transform sushiCoinPositionTarget)
        {
            var sushiCoinGuide = sushiCoinGuides.FirstOrDefault(entry => entry.SushiCoinId == sushiCoinId);
            if (sushiCoinGuide == null)
            {
                // The target transform is taken only from the first entry for this coin; later
                // entries keep it.
                sushiCoinGuide = new SushiCoinGuide(sushiCoinId, sushiCoinPositionTarget);
                sushiCoinGuides.Add(sushiCoinGuide);
            }

            sushiCoinGuide.EnterPlayer(playerId);
            return;
        }

        public void ExitPlayer(int sushiCoinId, int playerId)
        {
            var sushiCoinGuide = sushiCoinGuides.FirstOrDefault(entry => entry.SushiCoinId == sushiCoinId);
            // Exits for a coin id that was never entered are ignored.
            if (sushiCoinGuide == null)
            {
                return;
            }

            sushiCoinGuide.ExitPlayer(playerId);
        }

        public void HideGuideAcquireCoin(int sushiCoinId)
        {
            var sushiCoinGuide = sushiCoinGuides.FirstOrDefault(entry => entry.SushiCoinId == sushiCoinId);
            if (sushiCoinGuide == null)
            {
                return;
            }

            // Clearing the occupants leaves the hide to the next Tick, which sends the event and
            // resets the shown flag together.
            sushiCoinGuide.ClearPlayer();
        }

        private void UpdateKeyGuide()
        {
            foreach (var sushiCoinGuide in sushiCoinGuides)
            {
                if (sushiCoinGuide.ExistEnterPlayer())
                {
                    if (!sushiCoinGuide.ShowedKeyGuide)
                    {
                        // ShowKeyGuideが実行される前にすしコインが取得されると
                        // HideされずKeyGuideが残ってしまうため、先にShowKeyGuideを実行する  
                        sushiCoinGuide.ShowKeyGuide();
                        onShowGuide.OnNext((sushiCoinGuide.SushiCoinId, sushiCoinGuide.Target));
                    }
                }
                else
                {
                    if (sushiCoinGuide.ShowedKeyGuide)
                    {
                        sushiCoinGuide.HideKeyGuide();
                        onHideGuide.OnNext(sushiCoinGuide.SushiCoinId);
                    }
                }
            }
        }

        void ITickable.Tick()
        {
            UpdateKeyGuide();
        }

        void IDisposable.Dispose()
        {
            onShowGuide.Dispose();
            onHideGuide.Dispose();
        }
    }
}
