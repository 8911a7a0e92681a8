/*
 * Turns animation events into UniRx streams: each call to TextEvent or ObjectEvent pushes its
 * argument into the matching Subject, and subscribers receive it through OnTextRecieved or
 * OnObjectRecieved.
 */
using UnityEngine;
using UniRx;
using Animancer;

namespace Gardador.SBW
{
    /// <summary>
    /// アニメーションイベントの受け取りコントローラー。
    /// </summary>
    public class AnimationEventReciever : MonoBehaviour
    {
        private readonly Subject<string> onTextRecieved = new Subject<string>();
        private readonly Subject<Object> onObjectRecieved = new Subject<Object>();

        /// <summary>受け取る文字列が流れる</summary>
        public System.IObservable<string> OnTextRecieved => onTextRecieved;
        /// <summary>受け取るオブジェクトが流れる</summary>
        public System.IObservable<Object> OnObjectRecieved => onObjectRecieved;

        /// <summary>
        /// Unity animation events call a method by name on components of the animated object, which
        /// is how these private methods are reached.
        /// </summary>
        private void TextEvent(string eventName)
        {
            onTextRecieved.OnNext(eventName);
        }

        private void ObjectEvent(Object args)
        {
            onObjectRecieved.OnNext(args);
        }


    }
}
