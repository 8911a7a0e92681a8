/*
 * Holds mission guide messages in a queue ordered by Priority. It signals when an empty queue
 * gains a message and when a displayed message finishes while others remain. GetMessageData either
 * peeks at or dequeues the head, returning null when the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System.Linq;
using Zenject;
using DarkTonic.MasterAudio;
using System;

namespace Gardador.SBW
{
    public class MissionGuidMessageData
    {
        public int Priority { get; private set; } = default;
        public IMessageData MessageData { get; private set; } = default;
        public bool IsInterrupt { get; private set; } = default;

        public MissionGuidMessageData(int priority, IMessageData messageData, bool isInterrupt = false)
        {
            Priority = priority;
            MessageData = messageData;
            IsInterrupt = isInterrupt;
        }
    }

    public class InGameMissionGuidMessageModel : IInGameMissionGuidMessageRequest, IInGameMissionGuidMessageEvent
    {
        private readonly Subject<Unit> onMessageFirstAppend = new Subject<Unit>();
        public IObservable<Unit> OnMessageFirstAppend => onMessageFirstAppend;
        private readonly Subject<Unit> onMessageFinished = new Subject<Unit>();
        public IObservable<Unit> OnMessageFinished => onMessageFinished;

        private readonly Queue<MissionGuidMessageData> messageDataQueue = new Queue<MissionGuidMessageData>();
        public int MessageQueueCount => messageDataQueue.Count;

        [Inject] private IGameState gameState;
        public IGameState GameState => gameState;


        public void MessageFinished()
        {
            // The signal is sent only while messages remain, so finishing the last message
            // triggers no further request.
            if (messageDataQueue.Count == 0) return;
            onMessageFinished.OnNext(Unit.Default);
        }

        public void MessageRequest(MissionGuidMessageData data)
        {
            var isQueueEmpty = messageDataQueue.Count == 0;
            messageDataQueue.Enqueue(data);
            // The queue is rebuilt in ascending order after each insert, so lower Priority values
            // come out first. Equal priorities keep arrival order because OrderBy is stable.
            // Example: a queue of 2, 5 plus a new 1 becomes 1, 2, 5.
            var sorted = messageDataQueue.OrderBy(x => x.Priority).ToList();
            messageDataQueue.Clear();
            foreach (var item in sorted) messageDataQueue.Enqueue(item);

            // Fires only on the change from empty to one message, not for messages added while
            // others are waiting.
            if (isQueueEmpty) onMessageFirstAppend.OnNext(Unit.Default);
        }

        public MissionGuidMessageData GetMessageData(bool isDequeue = false)
        {
            if (messageDataQueue.Count == 0) return null;
            if (isDequeue == false) return messageDataQueue.Peek();
            else return messageDataQueue.Dequeue();
        }
    }
}
