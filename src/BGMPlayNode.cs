/*
 * Behaviour tree service that swaps the background music while its node runs and puts the earlier
 * track back afterwards, with OnDestroy as a fallback restore. OnStart must run first, because it
 * records the previous track and the requested name that OnEnd and OnDestroy rely on.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/BGMPlayNode")]
    public class BGMPlayNode : Service
    {
        [SerializeField] FlexibleString bgmName;

        string prevBGM;
        bool nodeActive = false;

        string bgmNameValue;

        protected override void OnStart()
        {
            prevBGM = SingletonMonoBehaviour<BGMPlayer>.Instance.BGMName;
            // The name is cached so that OnDestroy can tell whether this node's track is still the
            // one playing.
            bgmNameValue = bgmName.value;
            SingletonMonoBehaviour<BGMPlayer>.Instance.Play(bgmName.value);
            nodeActive = true;
        }

        protected override void OnEnd()
        {
            nodeActive = false;
            SingletonMonoBehaviour<BGMPlayer>.Instance.Play(prevBGM);
        }

        /// <summary>
        /// Node を止めたタイミングによってOnEndが呼ばれないことがあるので、OnDestroy でBGMを戻すチェックを入れる
        /// </summary>
        private void OnDestroy()
        {
            if (!nodeActive) return;
            if (SingletonMonoBehaviour<BGMPlayer>.Instance.BGMName != bgmNameValue) return;

            SingletonMonoBehaviour<BGMPlayer>.Instance.Play(prevBGM);
        }
    }
}
