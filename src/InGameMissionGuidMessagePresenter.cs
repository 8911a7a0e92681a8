/*
 * Shows queued mission guide messages one at a time. Three triggers try to show the next message:
 * a game state change, the first message entering an empty queue, and a message finishing. Each
 * proceeds only when the queue is non-empty, the game is Playing and no blocking message is on
 * screen. Showing dequeues the message, plays its voice when the show completes, and reports
 * completion after the hide.
 */
using UnityEngine;
using System.Collections;
using UniRx;
using Zenject;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class InGameMissionGuidMessagePresenter : BasePagePresenter
    {
        [SerializeField] private InGameMissionGuidMessageView pageView;
        [Inject] private IInGameMissionGuidMessageRequest helpMessageRequest;
        [Inject] private IInGameMissionGuidMessageEvent helpMessageEvent;

        public override IEnumerator Initialize()
        {
            helpMessageRequest.GameState.Current
                 .TakeUntilDestroy(this)
                 .Where(_ => CheckMissionMessageDataExistence())
                 .Subscribe(_ => { MessageRequest(); });

            helpMessageRequest.OnMessageFirstAppend
                 .TakeUntilDestroy(this)
                 .Where(_ => CheckMissionMessageDataExistence())
                 .Subscribe(_ => { MessageRequest(); });

            helpMessageRequest.OnMessageFinished
                .TakeUntilDestroy(this)
                .Where(_ => CheckMissionMessageDataExistence())
                .Subscribe(entryKey => { MessageRequest(); });

            yield break;
        }


        private void MessageRequest()
        {
            // The message is dequeued here, before display. From then on, GetMessageData without
            // dequeue returns the next queued message, not the one on screen.
            var data = helpMessageEvent.GetMessageData(true);
            pageView.CreateNode(
                   data.MessageData.MessageEntryKey,
                   () =>
                   {
                       var v = data.MessageData.VoiceMetaData;
                       if (v != null)
                           if (!string.IsNullOrEmpty(v.Voice))
                               MasterAudio.PlaySound(v.Voice);
                   },
                   () => { helpMessageEvent.MessageFinished(); }
                );
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }
        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }

        private bool CheckMissionMessageDataExistence()
        {
            // Example: two messages queued while Playing, with one on screen, and the head is
            // marked IsInterrupt. The check passes, and the single view node is restarted with the
            // new message.
            return helpMessageRequest.MessageQueueCount > 0 && helpMessageRequest.GameState.Current.Value == GameState.Playing && IsMessageViewShowLock == false;
        }

        private bool IsMessageViewShowLock
        {
            get
            {
                // With an empty queue, any visible message blocks. Otherwise a visible message
                // blocks unless the head of the queue is an interrupt.
                if (helpMessageEvent.GetMessageData() == null) return pageView.IsShow;
                else return pageView.IsShow && !helpMessageEvent.GetMessageData().IsInterrupt;
            }
        }
    }
}
