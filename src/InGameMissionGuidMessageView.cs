/*
 * Displays mission guide messages through one node that is created in Start and reused for every
 * message. Each CreateNode call sets the text, plays the enter animation and, once the show
 * finishes, schedules the hide after showTimeSeconds. IsShow stays true from the call until the
 * hide completes.
 */
using System;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class InGameMissionGuidMessageView : Page
    {
        [SerializeField] private Transform root;
        [SerializeField] private MissionGuidMessageNode nodePrefab;
        [SerializeField] private float showTimeSeconds;
        [Inject] private DiContainer container;
        private bool isShow = false;
        public bool IsShow => isShow;

        MissionGuidMessageNode node;
        /// <summary>
        /// /// 미션;퀘스트 가이드 메세지 출력
        /// /// 연출 실행
        /// /// 실제 출력 가이드메세지 데이터 반환
        /// </summary>
        public IMissionGuidMessageNode CreateNode(string entryKey, Action onShowComplete = null, Action onHideComplete = null)
        {
            // 노드 출력, 연출
            isShow = true;
            // This relies on Start having already created the node.
            node.SetMessageEntry(entryKey);
            node.PlayEnterAnimation();
            node.Show(() =>
            {
                // The show callback runs before the hide is scheduled, so the voice plays at the
                // moment the message becomes fully visible.
                onShowComplete?.Invoke();
                node.Hide(showTimeSeconds, () =>
                {
                    isShow = false;
                    onHideComplete?.Invoke();
                });
            });
            return node;
        }

        private void Start()
        {
            // The container instantiates the node so that its injected fields get filled.
            node = container.InstantiatePrefabForComponent<MissionGuidMessageNode>(nodePrefab, root);
        }

        private void OnDestroy()
        {
            node.NullCast()?.Destroy();
            container = null;
        }
    }
}
