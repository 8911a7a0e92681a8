/*
 * Item-unlock scene entry component that leaves the active scene unchanged and reports completion
 * by passing on the injected unlock model's finished stream.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class UnlockItemScene : MonoBehaviour, IUnlockItemScene 
    {
        public bool IsActiveScene => false;

        /// <summary>
        /// The injected field is read on each access, so this works only after injection.
        /// </summary>
        public IObservable<Unit> OnCompleted => unlockModel.OnFinished;

        [Inject]
        private IItemUnlockModel unlockModel;
        public void OnLoaded(UnityEngine.SceneManagement.Scene scene)
        {

        }
        public void OnTransitioned()
        {
        }
    }
}
