using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Animancer;
using Gardador.SBW.Host;
using KinematicCharacterController;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// J13 (the ice shot, from the Gaming map's Shot press) and J14 (an enemy frozen by ice bullet hits and defeated).
    /// </summary>
    public class ActorJobTests : EngineTest
    {
        private readonly DiContainer project;
        private PlayerSettings settings = new PlayerSettings(ScriptableObject.CreateInstance<PlayerSettingsRaw>());
        private PlayerParameters parameters;
        private PlayerCondition condition;

        public ActorJobTests()
        {
            Boot.BuildProjectContext(Wiring.InputActions);
            project = ProjectContext.Instance.Container;
        }

        private static GameObject Inactive(string name)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            return gameObject;
        }

        // An ice bullet prefab: its body, its trigger and its rigidbody.
        private static IceBullet BulletPrefab()
        {
            var prefab = Prefabs.Create("IceBullet", typeof(Rigidbody), typeof(SphereCollider), typeof(IceBullet)).GetComponent<IceBullet>();
            Serialized.Set(prefab, "rigidBody", prefab.GetComponent<Rigidbody>());
            Serialized.Set(prefab, "bulletShapeBindings", Array.CreateInstance(typeof(IceBullet).GetNestedType("IceBulletShapeBinding", BindingFlags.NonPublic), 0));
            Serialized.Set(prefab, "bulletTrailBindings", Array.CreateInstance(typeof(IceBullet).GetNestedType("IceBulletTrailBinding", BindingFlags.NonPublic), 0));
            prefab.GetComponent<Rigidbody>().useGravity = false;
            Serialized.Set(prefab, "hitEffect", Prefabs.Create("HitEffect"));
            Serialized.Set(prefab, "breakEffect", Prefabs.Create("BreakEffect"));
            return prefab;
        }

        // The stage's per-player bindings these paths reach, as IngamePlayerInstaller and IngameSettingsInstaller make them.
        private void PlayerBindings(DiContainer container, DifficultyType difficulty)
        {
            parameters = new PlayerParameters(settings, difficulty);
            condition = new PlayerCondition(settings, parameters);
            container.BindInterfacesAndSelfTo<PlayerParameters>().FromInstance(parameters).AsSingle();
            container.BindInterfacesAndSelfTo<PlayerCondition>().FromInstance(condition).AsSingle();
            container.BindInterfacesAndSelfTo<DamageOwnerPlayer>().FromInstance(new DamageOwnerPlayer(condition)).AsSingle();
            container.BindInterfacesAndSelfTo<GameStateModel>().AsSingle();
            container.BindInterfacesAndSelfTo<PlayerList>().AsSingle();
            container.Bind<IPlayerCamera>().FromInstance(null);
            container.Bind<IPlayer>().FromInstance(null);
        }

        private static Transform Launchers(Transform player, string name, int count)
        {
            var parent = new GameObject(name).transform;
            parent.SetParent(player);
            for (var i = 0; i < count; i++)
            {
                new GameObject("Launcher").transform.SetParent(parent);
            }
            return parent;
        }

        [Fact]
        public void ShotPressFiresOneBulletUsesItUpAndPlaysTheThrow()
        {
            var wall = new GameObject("Wall").AddComponent<BoxCollider>();
            wall.size = new Vector3(10f, 10f, 1f);
            wall.transform.position = new Vector3(0f, 0f, 4.5f);
            var player = Inactive("Player");
            var raw = player.AddComponent<PlayerGamingInputRaw>();
            var input = player.AddComponent<PlayerGamingInput>();
            Serialized.Set(input, "inputRaw", raw);
            var holder = player.AddComponent<AnimancerTransitionHolder>();
            var controller = player.AddComponent<PlayerCharacterController>();
            Serialized.Set(controller, "motor", player.AddComponent<KinematicCharacterMotor>());
            controller.enabled = false;
            player.GetComponent<KinematicCharacterMotor>().enabled = false;
            var charger = player.AddComponent<PlayerGaugeCharger>();
            charger.enabled = false;
            var shooter = player.AddComponent<PlayerIceShooter>();
            Serialized.Set(shooter, "transitionHolder", holder);
            Serialized.Set(shooter, "controller", controller);
            Serialized.Set(shooter, "charger", charger);
            Serialized.Set(shooter, "bulletPrefab", BulletPrefab());
            Serialized.Set(shooter, "defaultLaunchersParent", Launchers(player.transform, "Default", 1));
            Serialized.Set(shooter, "spreadLaunchersParent", Launchers(player.transform, "Spread", 3));
            // The model Player.Initialize generates, with the throw its animation list registers.
            var model = new GameObject("Model").AddComponent<PlayerModel>();
            Serialized.Set(model, "animancer", model.gameObject.AddComponent<AnimancerComponent>());
            var throwAsset = ScriptableObject.CreateInstance<ClipTransitionAsset>();
            throwAsset.Transition.Clip = new AnimationClip();
            var pair = new TransitionAssetPair();
            Serialized.Set(pair, "key", "Throw");
            Serialized.Set(pair, "assetTransition", new ClipTransitionAsset.UnShared { Asset = throwAsset });
            var animations = ScriptableObject.CreateInstance<PlayerAnimationAssetList>();
            Serialized.Set(animations, "assetPairs", new[] { pair });
            Serialized.Set(animations, "float1AssetPairs", new Float1ControllerTransitionAssetPair[0]);
            holder.Register(animations);
            var characterModel = new PlayerCharacterModel(PlayerCharacterType.Nick);
            characterModel.SetModel(model);
            var stage = Wiring.Context<SceneContext>(container =>
            {
                PlayerBindings(container, DifficultyType.Normal);
                container.BindInterfacesAndSelfTo<PlayerCharacterModel>().FromInstance(characterModel).AsSingle();
                container.BindInterfacesAndSelfTo<PlayerGamingInput>().FromInstance(input).AsSingle();
                container.BindInterfacesAndSelfTo<PlayerActionBehaviour>().AsSingle();
                container.BindInterfacesAndSelfTo<PlayerBuffCondition>().AsSingle();
                container.BindInterfacesAndSelfTo<EnemyList>().AsSingle();
            });
            // The pad joins as player 1 and Player.Initialize hands its input to the raw input.
            var assigner = project.Resolve<PcPlayerInputAssigner>();
            Assert.True(assigner.TryRegisterDevice(Gamepad.current));
            raw.SetInput(assigner.GetFirstAssignedInput().Input);
            raw.PlayerInput.SwitchCurrentActionMap(PlayerGamingInputRaw.GamingMapName);
            player.SetActive(true);
            Frames(1);
            // The range-up buff makes the trail without asking the player's ability slot (the Player needs its model prefabs).
            stage.Resolve<PlayerBuffCondition>().Add(PlayerBuff.ShotRangeUp);
            // As Player.Reset does at the area's start, the state machine enabling the shot, and the game playing.
            shooter.Reset();
            stage.Resolve<PlayerActionBehaviour>().SetIsEnable(PlayerActions.IceShot, true);
            stage.Resolve<GameStateModel>().SetState(GameState.Playing);
            var shots = 0;
            shooter.OnShot.Subscribe(_ => shots++);

            Gamepad.current.rightTrigger.StandInPress();
            Frames(4);
            Gamepad.current.rightTrigger.StandInRelease();
            Frames(1);

            // One bullet per default launcher, one shot only while the interval runs.
            Assert.Equal(1, shots);
            Assert.True(shooter.IsShooting);
            Assert.Equal(9, shooter.BulletRemaining.Remaining);
            var bullets = UnityEngine.Object.FindObjectsOfType<IceBullet>().Where(each => each.gameObject.activeInHierarchy).ToArray();
            Assert.Single(bullets);
            Assert.True(bullets[0].GetComponent<Rigidbody>().velocity.z > 0f);
            Assert.True(model.Animator.IsPlaying(holder.GetTransition("Throw")));

            // It flies on, stops on the wall ahead, breaks there and goes back to the pool.
            Frames(40);
            Assert.False(bullets[0].gameObject.activeInHierarchy);
            Assert.Equal(3.5f, bullets[0].transform.position.z, 2);
        }

        // A floor whose top is at height 0.
        private static void Floor()
        {
            var floor = new GameObject("Floor").AddComponent<BoxCollider>();
            floor.size = new Vector3(20f, 1f, 20f);
            floor.transform.position = new Vector3(0f, -0.5f, 0f);
        }

        // J13: a jump from a floor placed under the player.
        [Fact]
        public void AJumpPressOnTheFloorLiftsThePlayerOffItAndHeLandsBackOnIt()
        {
            Floor();
            var raw = ScriptableObject.CreateInstance<PlayerSettingsRaw>();
            Serialized.Set(raw, "jumpCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
            settings = new PlayerSettings(raw);
            var player = Inactive("Player");
            player.transform.position = new Vector3(0f, 0.5f, 0f);
            var input = player.AddComponent<PlayerGamingInput>();
            Serialized.Set(input, "inputRaw", player.AddComponent<PlayerGamingInputRaw>());
            player.AddComponent<CapsuleCollider>().center = Vector3.up;
            var motor = player.AddComponent<KinematicCharacterMotor>();
            var controller = player.AddComponent<PlayerCharacterController>();
            // Its Update steers by the stage camera, which this test does not build; the motor still calls it each step.
            controller.enabled = false;
            var holder = player.AddComponent<PlayerHolder>();
            var gimmicks = player.AddComponent<PlayerGimmickReciever>();
            var jump = player.AddComponent<PlayerJumpAction>();
            Serialized.Set(controller, "motor", motor);
            Serialized.Set(controller, "holder", holder);
            Serialized.Set(holder, "playerController", controller);
            Serialized.Set(gimmicks, "controller", controller);
            Serialized.Set(gimmicks, "tagObjectDetector", player.AddComponent<TagObjectDetector>());
            Serialized.Set(jump, "controller", controller);
            Serialized.Set(jump, "holder", holder);
            Serialized.Set(jump, "gimmickReciever", gimmicks);
            var stage = Wiring.Context<SceneContext>(container =>
            {
                PlayerBindings(container, DifficultyType.Normal);
                container.BindInterfacesAndSelfTo<PlayerGamingInput>().FromInstance(input).AsSingle();
                container.BindInterfacesAndSelfTo<PlayerActionBehaviour>().AsSingle();
                container.BindInterfacesAndSelfTo<PlayerBuffCondition>().AsSingle();
                container.BindInterfacesAndSelfTo<PlayerHealEvent>().AsSingle();
                container.Bind<IPortalUnlocker>().FromInstance(null);
            });
            var assigner = project.Resolve<PcPlayerInputAssigner>();
            Assert.True(assigner.TryRegisterDevice(Gamepad.current));
            player.GetComponent<PlayerGamingInputRaw>().SetInput(assigner.GetFirstAssignedInput().Input);
            player.GetComponent<PlayerGamingInputRaw>().PlayerInput.SwitchCurrentActionMap(PlayerGamingInputRaw.GamingMapName);
            player.SetActive(true);
            stage.Resolve<PlayerActionBehaviour>().SetIsEnable(PlayerActions.Jump, true);
            stage.Resolve<GameStateModel>().SetState(GameState.Playing);
            Frames(30);
            Assert.True(controller.IsGrounded);
            Assert.Equal(0f, player.transform.position.y, 3);

            Gamepad.current.buttonSouth.StandInPress();
            Frames(10);
            Gamepad.current.buttonSouth.StandInRelease();
            Assert.True(jump.IsOnJumping);
            Assert.False(controller.IsGrounded);
            Assert.True(player.transform.position.y > 1f);
            Frames(60);
            Assert.True(controller.IsGrounded);
            Assert.Equal(0f, player.transform.position.y, 3);
        }

        // An enemy prefab as its file holds it: a root with its GameObjectContext, EnemyInstaller and the ZenjectBinding of the enemy's
        // components; the enemy below it, of 2 HP, whose body takes ice and snowball hits (its behaviour off: its Start builds the
        // model and the Arbor trees, which a test cannot plainly give).
        private static GameObject EnemyPrefab()
        {
            var root = Prefabs.Create("EnemyRoot", typeof(GameObjectContext), typeof(EnemyInstaller), typeof(ZenjectBinding));
            var enemy = Prefabs.Create("Enemy");
            enemy.transform.SetParent(root.transform);
            var behaviour = enemy.AddComponent<EnemyBehaviour>();
            behaviour.enabled = false;
            var health = enemy.AddComponent<EnemyHealth>();
            Serialized.Set(health, "enemyHp", 2f);
            Serialized.Set(behaviour, "hp", health);
            var processor = enemy.AddComponent<FreezeProcessor>();
            var freezer = enemy.AddComponent<EnemyFreezer>();
            Serialized.Set(freezer, "freezeProcessor", processor);
            Serialized.Set(freezer, "difficultyFreezeResistRatio", ScriptableObject.CreateInstance<EnemyDifficultyFreezeResistRatio>());
            var id = enemy.AddComponent<EnemyIdSettings>();
            Serialized.Set(id, "id", (EnemyID)3);
            var presenter = enemy.AddComponent<EnemyPresenter>();
            Serialized.Set(presenter, "enemyIdSettings", id);
            Serialized.Set(presenter, "damageEffectPosition", enemy.transform);
            Serialized.Set(presenter, "deadStatusId", ScriptableObject.CreateInstance<EnemyStatusId>());
            var body = Prefabs.Create("Body");
            body.transform.SetParent(enemy.transform);
            body.AddComponent<SphereCollider>().isTrigger = true;
            Serialized.Set(body.AddComponent<DamageReciever>(), "layer", DamageLayer.Enemy);
            var trigger = body.AddComponent<EnemyDamageTrigger>();
            Serialized.Set(trigger, "group", ScriptableObject.CreateInstance<EnemyDamageTriggerGroup>());
            Serialized.Set(trigger, "iceBulletDamage", 1f);
            Serialized.Set(trigger, "snowBallDamage", 2f);
            Serialized.Set(body.AddComponent<EnemyFreezeTrigger>(), "hitToDamage", true);
            var binding = root.GetComponent<ZenjectBinding>();
            binding.Components = new Component[] { behaviour, freezer, health, enemy.AddComponent<EnemyVoicePlayer>(), enemy.AddComponent<EnemyGadgetPreSpawnList>() };
            binding.BindType = ZenjectBinding.BindTypes.AllInterfaces;
            return root;
        }

        // The enemy made from its prefab as EnemyObjectPool makes it, in a stage context with the given bindings, woken as
        // EnemyBehaviour.Start would; its defeats are collected.
        private (GameObject body, EnemyFreezer freezer, EnemyHealth health, DiContainer stage, List<DefeatEnemyContents> defeats) Enemy(DifficultyType difficulty, Action<DiContainer> more)
        {
            var snowBall = ScriptableObject.CreateInstance<SnowBallSettingsRaw>();
            Serialized.Set(snowBall, "meltingRatePerSeconds", 0f);
            var stage = Wiring.Context<SceneContext>(container =>
            {
                PlayerBindings(container, difficulty);
                container.Bind<ISystemOptionSettings>().FromInstance(project.Resolve<ISystemOptionSettings>());
                container.BindInterfacesAndSelfTo<SnowBallSettings>().FromInstance(new SnowBallSettings(snowBall)).AsSingle();
                container.BindInterfacesAndSelfTo<SnowBallParameters>().AsSingle();
                container.BindInterfacesAndSelfTo<DefeatEnemyEvent>().AsSingle();
                container.BindInterfacesTo<InGameParticlePool>().FromInstance(null);
                container.Bind<IEnemyPlayerDetector>().FromInstance(null);
                more(container);
            });
            project.Resolve<ISystemOptionSettings>().SetDifficulty(difficulty);
            var enemy = stage.InstantiatePrefabForComponent<EnemyBehaviour>(EnemyPrefab(), Vector3.zero, Quaternion.identity, null).gameObject;
            // As EnemyBehaviour.Start does: the initializables learn their enemy.
            foreach (var initializable in enemy.GetComponentInParent<GameObjectContext>().Container.Resolve<List<IEnemyInitializable>>())
            {
                initializable.InitializeEnemy(enemy);
            }
            var defeats = new List<DefeatEnemyContents>();
            stage.Resolve<IDefeatEnemyEvent>().OnTriggered.Subscribe(defeats.Add);
            Frames(1);
            condition.SetID(1);
            return (enemy.transform.Find("Body").gameObject, enemy.GetComponent<EnemyFreezer>(), enemy.GetComponent<EnemyHealth>(), stage, defeats);
        }

        [Fact]
        public void IceBulletHitsFreezeTheEnemyByItsResistanceAndTheKillingHitReportsTheDefeat()
        {
            var (body, freezer, health, stage, defeats) = Enemy(DifficultyType.Hard, container =>
            {
                container.Bind<ISnowBallSpawner>().FromInstance(null);
                container.Bind<IAreaSequenceEvent>().FromInstance(null);
            });
            var processor = freezer.GetComponent<FreezeProcessor>();
            var bullet = stage.InstantiatePrefabForComponent<IceBullet>(BulletPrefab());
            bullet.SetFreezeAmount(parameters.BulletFreezeAmount.Value);
            bullet.SetDamageOwner(stage.Resolve<IDamageOwner>());

            for (var hit = 0; hit < 2; hit++)
            {
                bullet.Launch(Vector3.zero);
                bullet.transform.position = new Vector3(0f, 0f, 20f);
                Frames(2);
                bullet.transform.position = body.transform.position;
                Frames(3);
            }

            // Hard makes the resistance 4 x 1.5 = 6, so each hit of 1 freezes a sixth.
            Assert.Equal(6f, freezer.FreezeResistance, 3);
            var amount = (ReactiveProperty<float>)typeof(FreezeProcessor).GetField("freezeAmount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(processor);
            Assert.Equal(2f / 6f, amount.Value, 3);
            Assert.False(freezer.IsFrozen);
            Assert.Equal(0f, health.Hp.Value);
            var defeat = Assert.Single(defeats);
            Assert.Equal(1, defeat.OwnerID.ID);
            Assert.Equal((EnemyID)3, defeat.EnemyID);
            Assert.IsType<IceBulletDamage>(defeat.Damage);
        }

        // A snowball prefab as SnowBallSpawner spawns it: its body and solid sphere, the parts a roll and a hit use, and the
        // hit trigger on a child.
        private static SnowBall SnowBallPrefab()
        {
            var prefab = Prefabs.Create("SnowBall", typeof(Rigidbody), typeof(SphereCollider), typeof(SnowBallConditionContainer), typeof(SnowBall), typeof(SnowBallMovement),
                typeof(SnowBallPhysics), typeof(SnowBallWrapper), typeof(SnowBallBreak), typeof(WithinAreaObserver), typeof(DamageReciever), typeof(SnowBallHitStop), typeof(RigidbodyPauser));
            prefab.GetComponent<Rigidbody>().useGravity = false;
            var hitTrigger = new GameObject("HitTrigger").AddComponent<SphereCollider>();
            hitTrigger.transform.SetParent(prefab.transform);
            hitTrigger.isTrigger = true;
            hitTrigger.radius = 0.6f;
            var hitDetection = hitTrigger.gameObject.AddComponent<SnowBallHitDetection>();
            var (ball, movement, conditions, wrapper, breaker) = (prefab.GetComponent<SnowBall>(), prefab.GetComponent<SnowBallMovement>(), prefab.GetComponent<SnowBallConditionContainer>(),
                prefab.GetComponent<SnowBallWrapper>(), prefab.GetComponent<SnowBallBreak>());
            foreach (var (target, field, value) in new (object, string, object)[]
            {
                (ball, "movement", movement), (ball, "snowBallBreak", breaker), (ball, "damageReciever", prefab.GetComponent<DamageReciever>()), (ball, "hitDetection", hitDetection),
                (ball, "withinAreaObserver", prefab.GetComponent<WithinAreaObserver>()), (ball, "conditionContainer", conditions), (ball, "wrapper", wrapper),
                (ball, "sphereCollider", prefab.GetComponent<SphereCollider>()), (movement, "rigidBody", prefab.GetComponent<Rigidbody>()), (movement, "snowBallPhysics", prefab.GetComponent<SnowBallPhysics>()),
                (movement, "conditionContainer", conditions), (prefab.GetComponent<SnowBallPhysics>(), "rigidBody", prefab.GetComponent<Rigidbody>()),
                (prefab.GetComponent<SnowBallPhysics>(), "sphereCollider", prefab.GetComponent<SphereCollider>()), (wrapper, "wrapParent", prefab.transform), (wrapper, "conditionContainer", conditions),
                (breaker, "wrapper", wrapper), (breaker, "conditionContainer", conditions), (breaker, "breakEffectPrefab", Prefabs.Create("BreakEffect")), (hitDetection, "snowBall", ball),
                (hitDetection, "breaker", breaker), (hitDetection, "movement", movement), (hitDetection, "hitTrigger", hitTrigger), (hitDetection, "wrapper", wrapper),
                (hitDetection, "hitStoper", prefab.GetComponent<SnowBallHitStop>()), (hitDetection, "conditionContainer", conditions), (prefab.GetComponent<SnowBallHitStop>(), "conditionContainer", conditions),
                (prefab.GetComponent<SnowBallHitStop>(), "rigidbodyPauser", prefab.GetComponent<RigidbodyPauser>()), (prefab.GetComponent<RigidbodyPauser>(), "rigidBody", prefab.GetComponent<Rigidbody>()),
            })
            {
                Serialized.Set(target, field, value);
            }
            return ball;
        }

        // J14: an obstacle frozen by a flying ice shot becomes a snowball around it; kicked, the ball rolls along the floor into an
        // enemy and defeats it.
        [Fact]
        public void AShotFreezesAnObstacleIntoASnowBallThatRollsWhenKickedAndDefeatsTheEnemyItHits()
        {
            Floor();
            var spawner = new GameObject("SnowBalls").AddComponent<SnowBallSpawner>();
            Serialized.Set(spawner, "snowBallPrefab", SnowBallPrefab());
            var obstacle = Inactive("Obstacle");
            obstacle.transform.position = new Vector3(0f, 0.5f, 0f);
            obstacle.AddComponent<Rigidbody>().isKinematic = true;
            var hitTrigger = obstacle.AddComponent<SphereCollider>();
            hitTrigger.isTrigger = true;
            hitTrigger.radius = 1.5f;
            var obstacleFreezer = obstacle.AddComponent<FreezableObstacleFreezer>();
            Serialized.Set(obstacleFreezer, "freezeProcessor", obstacle.AddComponent<FreezeProcessor>());
            Serialized.Set(obstacleFreezer, "powerOfResistance", 1);
            var obstacleWrapper = obstacle.AddComponent<FreezableObstacleWrapper>();
            foreach (var (field, value) in new (string, object)[] { ("wrapObj", obstacle), ("rigidBody", obstacle.GetComponent<Rigidbody>()), ("bodyCollider", obstacle.AddComponent<SphereCollider>()), ("hitTrigger", hitTrigger) })
            {
                Serialized.Set(obstacleWrapper, field, value);
            }
            var obstacleCondition = obstacle.AddComponent<FreezableObstacleCondition>();
            var (body, _, health, stage, defeats) = Enemy(DifficultyType.Normal, container =>
            {
                container.BindInterfacesTo<SnowBallSpawner>().FromInstance(spawner);
                container.BindInterfacesTo<FreezableObstacleCondition>().FromInstance(obstacleCondition);
                container.BindInterfacesAndSelfTo<AreaSequenceEvent>().AsSingle();
                container.BindInterfacesAndSelfTo<StageContinueEvent>().AsSingle();
                container.BindInterfacesAndSelfTo<HitCombo>().AsSingle();
                container.BindInterfacesAndSelfTo<HitComboSettings>().FromInstance(ScriptableObject.CreateInstance<HitComboSettings>()).AsSingle();
                container.BindInterfacesAndSelfTo<HitComboUpdater>().AsSingle();
                container.Bind<ICurrentAreaObject>().FromInstance(null);
                container.Bind<IPrizeSpawnEventTrigger>().FromInstance(null);
                container.Bind<IPrizeSpawnerSettings>().FromInstance(null);
                container.Bind<IKickBackBonusView>().FromInstance(null);
            });
            body.transform.parent.position = new Vector3(0f, 0.5f, 6f);
            obstacle.SetActive(true);
            Frames(1);

            var bullet = stage.InstantiatePrefabForComponent<IceBullet>(BulletPrefab());
            bullet.transform.position = new Vector3(-6f, 1f, 0f);
            bullet.SetFreezeAmount(parameters.BulletFreezeAmount.Value);
            bullet.SetDamageOwner(stage.Resolve<IDamageOwner>());
            bullet.Launch(new Vector3(20f, 0f, 0f));
            Frames(30);
            var ball = Assert.Single(spawner.BallList);
            Assert.Same(obstacleWrapper, Assert.Single(ball.Wrapper.Wrapables));
            Assert.Equal(2f, health.Hp.Value);

            ball.Kick(new Vector3(0f, 0f, 10f));
            Frames(60);
            Assert.True(ball.transform.position.z > 6f);
            Assert.Equal(0f, ball.transform.position.y - ball.Collider.bounds.extents.y, 2);
            Assert.Equal(0f, health.Hp.Value);
            Assert.IsType<BallDetectDamage>(Assert.Single(defeats).Damage);
        }
    }
}
