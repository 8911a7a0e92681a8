/*
 * Broadcasts each DefeatEnemyContents given to Notify to the current OnTriggered subscribers; as a
 * struct, the payload reaches each subscriber by value.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// 敵を倒したイベント
    /// </summary>
    public class DefeatEnemyEvent : IDefeatEnemyEventTrigger, IDefeatEnemyEvent
    {
        private readonly Subject<DefeatEnemyContents> onTriggered = new();
        public IObservable<DefeatEnemyContents> OnTriggered => onTriggered;
        public void Notify(DefeatEnemyContents contents)
        {
            onTriggered.OnNext(contents);
        }
    }
}
