/*
 * Top option page view; all behaviour comes from its base view.
 */
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.Localization;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class TopOptionPageView : BaseOptionPageView
    {
    }
}
