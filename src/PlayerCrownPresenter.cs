/*
 * Keeps the leader crown on this player in step with game events. The crown is shown only in
 * multiplay and only for the current leader; visibility is re-checked on leader changes and area
 * starts, and the crown is hidden on Success. When the player takes applied damage while wearing
 * it, the crown is knocked off, a dropped crown is spawned and a sound plays.
 */
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;
namespace Gardador.SBW
{
    public class PlayerCrownPresenter : MonoBehaviour
    {
        [SerializeField]
        private PlayerCrown crown;

        [SerializeField]
        private PlayerDamageReaction damageReaction;

        [SerializeField, SoundGroup]
        private string crownDropSE = "";

        [Inject] private IPlayer player;
        [Inject] private IPlayerList playerList;
        [Inject] private IGameState gameState;
        [Inject] private IDropCrownSpawner dropCrownSpawner;
        [Inject] private IAreaSequenceEvent areaSequenceEvent;
        [Inject] private IPlayerLeaderUpdater playerLeaderUpdater;

        private bool IsShowLeaderCrown => gameState.IsMultiPlay() && player.Condition.IsLeader;

        private void Start()
        {
            // Leader changes during Success or Result are skipped, so the crown hidden at Success
            // is not brought back.
            playerLeaderUpdater.OnLeaderChanged
                .TakeUntilDestroy(this)
                .Where(_ => gameState.Current.Value != GameState.Success)
                .Where(_ => gameState.Current.Value != GameState.Result)
                .Subscribe(_ => { crown.SetObjectVisibility(IsShowLeaderCrown); });

            areaSequenceEvent.OnAreaStarted
                .TakeUntilDestroy(this)
                .Subscribe(_ => { crown.SetObjectVisibility(IsShowLeaderCrown); });

            gameState.Current
                .TakeUntilDestroy(this)
                .Where(state => state == GameState.Success)
                .Subscribe(_ =>
                {
                    crown.SetObjectVisibility(false);
                });

            // The crown falls off only when it is visible, the player survives the hit and at
            // least two players are alive. With one survivor left, it stays on.
            damageReaction.OnDamaged
                .TakeUntilDestroy(this)
                .Where(_ => crown.IsVisible)
                .Where(_ => !player.Condition.IsDead)
                .Where(_ => playerList.GetAlivePlayerCount() > 1)
                .Subscribe(_ =>
                {
                    crown.SetObjectVisibility(false);
                    dropCrownSpawner.Spawn(player);
                    MasterAudio.PlaySoundAndForget(crownDropSE);
                });
        }
    }
}
