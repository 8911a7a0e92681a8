/*
 * Carries a continue notification and a flag: Notify pushes Unit to current OnRecieved subscribers
 * with no replay, while IsContinue keeps its value until SetIsContinue changes it.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public class StageContinueEvent : IStageContinueEventTrigger, IStageContinueEvent
    {
        readonly Subject<Unit> onRecieved = new ();
        public IObservable<Unit> OnRecieved => onRecieved;
    
        public bool IsContinue { get; private set; }

        public void Notify()
        {
            onRecieved.OnNext(Unit.Default);
        }

        public void SetIsContinue(bool value)
        {
            IsContinue = value;
        }
    }
}
