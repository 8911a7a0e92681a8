/*
 * Plays the continue screen: it shows the coin cost, waits, starts the consume animation, counts
 * the displayed coins down to the balance after paying, waits again, then calls model.Continue
 * when the DOTween sequence completes. The coin count shown is only an animation; paying and
 * continuing happen in the model.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
public class GameContinuePresenter : BasePagePresenter
{
    [Header( "カウントダウンが始まるまでの待機時間" )]
    [SerializeField]
    private float countDownWaitTime;

    [Header( "カウントダウン時間" )]
    [SerializeField]
    private float countDownTime;

    [Header( "コンティニューまでの待機時間" )]
    [SerializeField]
    private float continueWaitTime;

    [SerializeField]
    private GameContinueView view;

    [Inject]
    private IGameOverModelSetter model;

    private void Awake() { view.AddLifecycleEvent( this ); }

    private void Start()
    {
        view.SetUp();

        // 必要なコイン数
        var consumeValue = model.GetRequiredContinueCoinAmount();
        view.SetConumeAmount( consumeValue );

        var coin  = model.SushiCoinHolder.Count.Value; // 現在のコイン数
        // The target of the countdown. For example, 10 coins and a cost of 3 count down from 10 to
        // 7.
        var coin2 = coin - consumeValue;
        view.SetSushiCoin( coin );

        // SetLink ties the sequence to this GameObject, and TakeUntilDestroy keeps Continue from
        // being called after this object has been destroyed.
        DOTween.Sequence()
               // カウントダウン開始までの待機時間
               .AppendInterval( countDownWaitTime )
               // コイン使用アニメーションの再生
               .AppendCallback( () =>
                {
                    // Reveals the hidden cost text and plays its tweens.
                    view.StartConsumeAnimation();
                } )
               // コイン表示のカウントダウン再生
               .Append( DOTween.To( () => coin, x => view.SetSushiCoin( x ), coin2, countDownTime ) )
               // コンティニューまでの待機時間
               .AppendInterval( continueWaitTime )
               .SetLink( gameObject )
               // このシーケンスが完了した時にコンティニュー処理を呼び出す
               .OnCompleteAsObservable( true ).TakeUntilDestroy( this ).Subscribe( _ => { model.Continue(); } );
    }

    private void OnDestroy() { view.RemoveLifecycleEvent( this ); }
}
}
