/*
 * Spawns a falling model under modelParent in Awake and starts it when a Player-tagged collider
 * enters this trigger: the model shakes at once, then StartFall is called dropWaitTime seconds
 * later. isTriggered limits the sequence to one run, and it is also set when the model reports on
 * its own that it has started falling. Once the model reports that it broke, the reference is
 * cleared so that the pending timer skips StartFall.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    ///     トリガーで進行を開始する落下ギミック
    /// </summary>
    public class FallingGimmickObjTrigger : MonoBehaviour
    {
        [SerializeField] private Transform modelParent;
        [SerializeField] private FallingGimmickObj gimmickPrefab;
        [SerializeField] private CapsuleCollider detectTrigger;
        [SerializeField] [Header("プレイヤー検知半径(XZ平面)")] private float playerDetectRadius = 5f;
        [SerializeField] [Header("プレイヤー検知高さ(Y方向)")] private float playerDetectHeight = 10f;
        [SerializeField] [Header("揺れ始めから落下開始までの時間")] private float dropWaitTime = 1f;

        private FallingGimmickObj fallingGimmickObj;
        private bool isTriggered;

        private void Awake()
        {
            fallingGimmickObj = Instantiate(gimmickPrefab, modelParent);
        }

        private void Start()
        {
            fallingGimmickObj.OnStartFalling.TakeUntilDestroy(this)
                .Subscribe(_ => { isTriggered = true; });

            // Clearing the reference makes the timer's Where filter drop StartFall if the model
            // broke during the shake wait.
            fallingGimmickObj.OnBroken.TakeUntilDestroy(this)
                .Subscribe(_ => { fallingGimmickObj = null; });
        }

        private void OnTriggerEnter(Collider other)
        {
            if (isTriggered) return;
            if (!other.gameObject.CompareTag("Player")) return;

            fallingGimmickObj.StartShake();

            //一定時間後に落下開始
            Observable.Timer(TimeSpan.FromSeconds(dropWaitTime))
                .TakeUntilDestroy(this)
                //落下しきる前に壊れてたら何もしない
                .Where(_ => fallingGimmickObj != null)
                .Subscribe(_ => { fallingGimmickObj.StartFall(); });
            // Set after scheduling, so later enters by any player neither shake the model again
            // nor queue a second fall.
            isTriggered = true;
        }

        private void ValidateCapsuleShape()
        {
            detectTrigger.radius = playerDetectRadius;
            detectTrigger.height = playerDetectHeight;
            // Center y is radius minus half the height, which puts the upper hemisphere's centre
            // at the local origin so that the capsule reaches downward: radius 2 and height 10
            // give center y -3, spanning y -8 to 2.
            detectTrigger.center = new Vector3(0f, playerDetectRadius - playerDetectHeight / 2f, 0f);
        }
    }
}
