/*
 * The continue screen's view: it shows the coin counter and a cost text that stays hidden until
 * the consume animation starts, then plays the configured tweens on it and kills them on destroy.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
public class GameContinueView : Page
{
    [SerializeField]
    private SushiCoinCounterView sushiCoinCounterView;

    [SerializeField]
    private TMP_Text consumeAmountText;

    [SerializeField]
    private DOTweenAnimation[] consumeTextAnimations;

    /// <summary>
    /// Hides the cost text so it first appears when StartConsumeAnimation runs.
    /// </summary>
    public void SetUp() { consumeAmountText.gameObject.SetActive( false ); }

    /// <summary>
    /// The cost is shown as a negative number, for example 5 shows "-5".
    /// </summary>
    public void SetConumeAmount( int value ) { consumeAmountText.SetText( $"-{value}" ); }

    public void StartConsumeAnimation()
    {
        consumeAmountText.gameObject.SetActive( true );

        // With no animations assigned, the text is only shown.
        if ( consumeTextAnimations.IsNullOrEmpty() )
        {
            return;
        }

        foreach ( var t in consumeTextAnimations )
        {
            t.tween.Play();
        }
    }
    
    public void SetSushiCoin(int value) { sushiCoinCounterView.SetText( value ); }

    private void OnDestroy()
    {
        if ( consumeTextAnimations.IsNullOrEmpty() )
        {
            return;
        }

        foreach ( var t in consumeTextAnimations )
        {
            // Kills each tween so none keep running after the view is destroyed.
            Utility.KillTween( ref t.tween, false );
        }
    }
}
}
