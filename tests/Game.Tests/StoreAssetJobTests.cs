/*
 * Engine tests that build game objects in code, set their serialized fields by name, inject them
 * from a fresh Zenject DiContainer, then step frames and assert positions, colours, play states
 * and destruction. One test drives an enemy's behaviour tree through a curve move and a wait.
 * Another spawns a score pop-up and follows its rise and fade until it removes itself.
 * ResultScorePagePrefab builds a result score page whose director is given OneSecondAnimation, so
 * the start animation has a fixed length.
 */
using System.Collections.Generic;
using System.Linq;
using Arbor;
using Arbor.BehaviourTree;
using Cysharp.Threading.Tasks;
using KinematicCharacterController;
using Pathfinding;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Playables;
using UnityEngine.StandIn;
using UnityScreenNavigator.Runtime.Core.Page;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    public class StoreAssetJobTests : EngineTest
    {
        [Fact]
        public void AnEnemyMovedAlongACurveStandsAtTheTargetWhenTheCurveEndsYetItsMoveWaitEndsOnlyAfterTheDuration()
        {
            // The enemy starts at x 1 and the move's target is x 5 with the same y and z, so the
            // whole move is 4 units along x.
            var enemy = new GameObject("Enemy");
            enemy.transform.position = new Vector3(1f, 0f, 1f);
            enemy.AddComponent<Rigidbody>();
            enemy.AddComponent<KinematicCharacterMotor>();
            enemy.AddComponent<Seeker>();
            enemy.AddComponent<RichPathTracer>();
            // The locomotor is kept so it can be bound below as the navigation executer used for
            // injection.
            var locomotor = enemy.AddComponent<EnemyLocomotor>();
            var move = enemy.AddComponent<EnemyMoveLinearAnimationCurve>();
            var wait = enemy.AddComponent<EnemyMoveWait>();
            Serialized.Set(move, "target", new FlexibleVector3(new Vector3(5f, 0f, 1f)));
            // The linear curve goes from 0 to 1 over times 0 to 0.8. With a duration of 1 it
            // reaches its end before the duration is over, which is what separates the arrival
            // from the end of the wait.
            Serialized.Set(move, "curve", new FlexibleAnimationCurve(AnimationCurve.Linear(0f, 0f, 0.8f, 1f)));
            Serialized.Set(move, "duration", new FlexibleFloat(1f));
            // Its tree: the move, then the wait for its end.
            var tree = enemy.AddComponent<BehaviourTree>();
            // The root holds the move's node first and the wait's node second.
            tree.rootNode = new CompositeNode { children = { new ActionNode { behaviour = move }, new ActionNode { behaviour = wait } } };
            var container = new DiContainer();
            // Binding the locomotor before InjectGameObject lets each component on the enemy that
            // asks for IEnemyAgentNavigationExecuter receive it.
            container.Bind<IEnemyAgentNavigationExecuter>().FromInstance(locomotor);
            container.InjectGameObject(enemy);

            // The tree plays on its start and begins the move.
            Frames(25);
            // Reading x as 1 + 4 × the curve value, the range 2.8 to 3.05 puts the value near 0.45
            // to 0.51, which is a curve time near 0.36 to 0.41.
            Assert.InRange(enemy.transform.position.x, 2.8f, 3.05f);
            Frames(30);
            // After 55 frames the enemy stands exactly on the target while the tree still plays,
            // since the curve has ended but the duration has not.
            Assert.Equal(Arbor.PlayState.Playing, tree.playState);
            Assert.True(enemy.transform.position == new Vector3(5f, 0f, 1f));
            Frames(12);
            // Twelve more frames pass the duration: the tree has moved to Stopping and the enemy
            // is still on the target.
            Assert.Equal(Arbor.PlayState.Stopping, tree.playState);
            Assert.True(enemy.transform.position == new Vector3(5f, 0f, 1f));
        }

        [Fact]
        public void AResultScorePopUpRisesAndFadesOverItsDurationThenRemovesItself()
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
            var parent = new GameObject("PopUps", typeof(RectTransform)).transform;
            parent.SetParent(canvas.transform, false);
            // scoreText is pointed at the prefab's own text, so each spawned copy writes into its
            // own label.
            var prefab = Prefabs.Create("ScorePopUp", typeof(RectTransform), typeof(TextMeshProUGUI), typeof(ResultScorePopUpText));
            Serialized.Set(prefab.GetComponent<ResultScorePopUpText>(), "scoreText", prefab.GetComponent<TextMeshProUGUI>());
            var setting = new PlayerUIColorSetting();
            Serialized.Set(setting, "playerID", 1);
            Serialized.Set(setting, "scoreColor", Color.red);
            var colors = ScriptableObject.CreateInstance<PlayerUIColorData>();
            // The colour data holds one setting, which maps player 1 to red. It is bound as
            // IPlayerUIColorData for the pop-upper's injection.
            Serialized.Set(colors, "playerUIColorSettings", new List<PlayerUIColorSetting> { setting });
            var popUpper = new GameObject("PopUpper").AddComponent<ResultScorePopUpper>();
            Serialized.Set(popUpper, "prefab", prefab.GetComponent<ResultScorePopUpText>());
            Serialized.Set(popUpper, "parent", parent);
            var container = new DiContainer();
            container.Bind<IPlayerUIColorData>().FromInstance(colors);
            container.Inject(popUpper);

            // Pops score 4200 for player 1. The copy lands under parent, where
            // GetComponentInChildren finds it.
            popUpper.PopUp(new Vector3(100f, 200f, 5f), 4200, 1, true);
            var text = parent.GetComponentInChildren<TextMeshProUGUI>();
            Assert.Equal("4200", text.text);
            Assert.Equal(48f, text.fontSize);
            // Red comes from the colour setting whose playerID matches the player argument 1.
            Assert.Equal(Color.red, text.color);
            Frames(45);
            // After 45 frames the text has risen to y 236 to 239 and its alpha is near 0.75.
            Assert.InRange(text.transform.localPosition.y, 236f, 239f);
            Assert.InRange(text.color.a, 0.72f, 0.78f);
            Frames(40);
            // After 85 frames the text still exists but is nearly transparent.
            Assert.False(text == null);
            Assert.InRange(text.color.a, 0.05f, 0.15f);
            Frames(10);
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // pop-up has destroyed its text within 95 frames.
            Assert.True(text == null);
            Assert.Equal(0f, text.color.a, 4);
            Assert.Equal(250f, text.transform.localPosition.y, 3);
        }

        // The result score page: its start animation a one-second timeline, a half-second wait.
        internal static GameObject ResultScorePagePrefab()
        {
            // The components are linked by name below: the presenter to the view, and the view to
            // the director, the new-record label and the coin-convert view.
            var prefab = Prefabs.Create("ResultScore", typeof(ZenAutoInjecter), typeof(ResultScorePageView), typeof(ResultScorePresenter), typeof(PlayableDirector));
            var label = new GameObject("NewRecord");
            label.transform.SetParent(prefab.transform);
            // The new-record label starts inactive, and its CanvasGroup is handed to the view.
            label.SetActive(false);
            var convert = new GameObject("CoinConvert");
            convert.transform.SetParent(prefab.transform);
            var convertView = convert.AddComponent<ResultScoreCoinConvertView>();
            // The coin-convert view gets a FloatRangeRecipient on its own child as its score
            // conversion value, and a default LocalizedString for its reward text.
            Serialized.Set(convertView, "scoreConvertTimeLineValue", convert.AddComponent<FloatRangeRecipient>());
            Serialized.Set(convertView, "sushiCoinRewardString", new LocalizedString());
            var director = prefab.GetComponent<PlayableDirector>();
            director.playableAsset = ScriptableObject.CreateInstance<OneSecondAnimation>();
            var view = prefab.GetComponent<ResultScorePageView>();
            Serialized.Set(view, "playableDirector", director);
            Serialized.Set(view, "newRecordLabelCanvasGroup", label.AddComponent<CanvasGroup>());
            Serialized.Set(view, "resultScoreCoinConvertView", convertView);
            Serialized.Set(prefab.GetComponent<ResultScorePresenter>(), "pageView", view);
            Serialized.Set(prefab.GetComponent<ResultScorePresenter>(), "waitTimeSecond", 0.5f);
            return prefab;
        }

        /// <summary>
        /// A playable asset that reports a duration of one second and creates Playable.Null, so the
        /// director has a length to play through but nothing to play.
        /// </summary>
        private sealed class OneSecondAnimation : PlayableAsset
        {
            public override double duration => 1d;

            public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
        }
    }
}
