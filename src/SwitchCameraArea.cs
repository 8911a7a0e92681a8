/*
 * Tracks players inside a trigger area and enables the area's virtual camera only while a living
 * leader is among them.
 */
using System.Collections.Generic;
using Cinemachine;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    // エリア判定からカメラのエリア内振る舞いのスイッチを行う
    // リーダーが死亡したらエリア判定外にすることで対応可能
    public class SwitchCameraArea : MonoBehaviour
    {
        [SerializeField] private CinemachineVirtualCamera targetCamera;
        [SerializeField] private GameObject targetCameraPrefab;
        [SerializeField] private TriggerEventObserver triggerEventObserver;

        private readonly List<IPlayer> playerList = new List<IPlayer>();

        private void Awake()
        {
            // Starts off so only Update enables it.
            targetCamera.gameObject.SetActive(false);
        }

        private void Start()
        {
            triggerEventObserver.OnEnter
                .TakeUntilDestroy(this)
                .Subscribe(other =>
                {
                    if (!other.gameObject.TryGetComponent<IPlayer>(out var player))
                    {
                        return;
                    }

                    // The contains check keeps each player listed once even if several colliders
                    // enter.
                    if (!playerList.Contains(player))
                    {
                        playerList.Add(player);
                    }
                });

            triggerEventObserver.OnExit
                .TakeUntilDestroy(this)
                .Subscribe(other =>
                {
                    if (!other.gameObject.TryGetComponent<IPlayer>(out var player))
                    {
                        return;
                    }

                    if (playerList.Contains(player))
                    {
                        playerList.Remove(player);
                    }
                });
        }

        private void Update()
        {
            // Dead players are pruned every frame before the leader check, so a dead leader
            // switches the camera off without leaving the area.
            playerList.RemoveAll(x => x.Condition.IsDead);
            
            var isActiveCamera = false;
            foreach (var player in playerList)
            {
                // Any remaining leader activates the camera; an empty list turns it off.
                isActiveCamera |= player.Condition.IsLeader;
            }

            targetCamera.gameObject.SetActive(isActiveCamera);
        }
    }
}
