/*
 * Keeps an enabled flag and a restricted flag for every PlayerActions value, and answers whether
 * an action may run. An action may run only when it is enabled, not restricted, and the injected
 * game state is currently Playing. Reset clears both flags on every action, which leaves all
 * actions unusable until they are enabled again.
 */
using UniRx;
using System.Collections.Generic;
using System;

namespace Gardador.SBW
{
    public class PlayerActionBehaviour : IPlayerActionBehaviourSetter, IPlayerActionBehaviour ,IDisposable
    {
        /// <summary>
        /// A restriction can block an action without touching its enabled flag, so the two can be
        /// set independently.
        /// </summary>
        public class Behaviour
        {
            public bool IsRestricted { get; private set; }

            public bool IsEnable { get; private set; }

            public bool CanAction
            {
                get
                {
                    return !IsRestricted && IsEnable;
                }
            }

            public void SetIsRestricted(bool value)
            {
                IsRestricted = value;
            }

            public void SetIsEnable(bool value)
            {
                IsEnable = value;
            }

            public void Reset()
            {
                IsRestricted = false;

                IsEnable = false;
            }
        }


        [Zenject.Inject]
        private IGameState gameState;

        private readonly Dictionary<PlayerActions, Behaviour> dictionary = new Dictionary<PlayerActions, Behaviour>();

        public PlayerActionBehaviour()
        {
            foreach (PlayerActions action in Enum.GetValues(typeof(PlayerActions)))
            {
                // Every defined enum value gets an entry here, so the lookups below find any
                // defined action. A value outside the enum would throw KeyNotFoundException.
                dictionary.Add(action, new Behaviour());
            }
        }

        public bool CanAction(PlayerActions action)
        {
            //アクションが許可されているかつゲームが進行中
            return dictionary[action].CanAction && gameState.Current.Value == GameState.Playing;
        }

        public void SetIsEnable(PlayerActions action, bool isEnable)
        {
            dictionary[action].SetIsEnable(isEnable);
        }

        public void SetIsRestricted(PlayerActions action, bool isRestricted)
        {
            dictionary[action].SetIsRestricted(isRestricted);
        }

        public void Reset()
        {
            foreach (var pair in dictionary)
            {
                pair.Value.Reset();
            }
        }

        public void Dispose()
        {
            // This drops the game-state reference, so CanAction cannot be evaluated after
            // disposal.
            gameState = null;
        }
    }
}
