/*
 * Holds the key guide and page key set in the inspector for the first difficulty menu page, and
 * exposes both read-only.
 */
using System;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class FirstDifficultyMenuPageView : Page
    {
        [SerializeField] private KeyGuide pressButtonKeyGuide;
        [SerializeField] private String difficultyPageViewKey;

        public KeyGuide PressButtonKeyGuide => pressButtonKeyGuide;

        public string DifficultyPageViewKey => difficultyPageViewKey;
    }        
}
