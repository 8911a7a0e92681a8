/*
 * Publishes defeat-enemy contents as a stream, with a trigger interface whose Notify supplies each
 * contents value.
 */
using System;

namespace Gardador.SBW
{
    public interface IDefeatEnemyEvent
    {
        IObservable<DefeatEnemyContents> OnTriggered { get; }
    }
    
    public interface IDefeatEnemyEventTrigger : IDefeatEnemyEvent
    {
        void Notify(DefeatEnemyContents contents);
    }
}
