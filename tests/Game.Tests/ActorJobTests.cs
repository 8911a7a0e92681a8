using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Animancer;
using Arbor;
using Arbor.BehaviourTree;
using KinematicCharacterController;
using Pathfinding;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// The ice shot, the jump and the aimed upper kick (from the Gaming map's presses), and a wave-spawned enemy's behaviour
    /// trees, an enemy frozen by ice bullet hits and defeated, a frozen obstacle's snowball kicked into an enemy, by the player a
    /// started stage makes from its prefab.
    /// </summary>
    public class ActorJobTests : SceneTest
    {
        private readonly DiContainer project;
        private readonly StageListData stageList = StageList(1);
        private Player player;

        public ActorJobTests()
        {
            project = Project(StageList(1));
        }

        // The player prefab with the parts these jobs use, as its file holds them: the Player tag, the motor's capsule, one
        // launcher ahead and three spread ones at hand height, and the kick's trigger ahead of the feet.
        internal static GameObject Nick()
        {
            var nick = NickPrefab();
            nick.tag = "Player";
            nick.AddComponent<CapsuleCollider>().center = Vector3.up;
            var shooter = nick.GetComponent<PlayerIceShooter>();
            foreach (var (field, count) in new[] { ("defaultLaunchersParent", 1), ("spreadLaunchersParent", 3) })
            {
                for (var i = 0; i < count; i++)
                {
                    Wiring.Part(Field<Transform>(shooter, field).gameObject, "Launcher").transform.localPosition = new Vector3(0f, 1f, 1.2f);
                }
            }
            var kick = Wiring.Part(nick, "KickArea", typeof(SphereCollider), typeof(PlayerKickableFocus));
            kick.GetComponent<SphereCollider>().isTrigger = true;
            kick.transform.localPosition = new Vector3(0f, 0.5f, 1f);
            Serialized.Set(nick.GetComponent<PlayerKickAction>(), "kickableFocus", kick.GetComponent<PlayerKickableFocus>());
            // The aim's hold area over the kick's reach, and the point ahead where an aimed ball is held.
            var aim = Wiring.Part(nick, "HoldAimArea", typeof(BoxCollider));
            aim.GetComponent<BoxCollider>().isTrigger = true;
            aim.transform.localPosition = kick.transform.localPosition;
            nick.transform.Find("holdAimPoint").localPosition = new Vector3(0f, 1f, 1f);
            Serialized.Set(nick.GetComponent<PlayerAim>(), "holdAimArea", aim.GetComponent<BoxCollider>());
            return nick;
        }

        // Stage 1-1 started as the game does (PlayStage) with the given settings and difficulty; the pad's player once it plays.
        private void Play(DifficultyType difficulty, Action<Scene> holds, params ScriptableObject[] assets)
        {
            project.Resolve<ISystemOptionSettings>().SetDifficulty(difficulty);
            player = PlayStage(project, stageList, Nick(), false, holds, assets);
        }

        internal static void Press(ButtonControl button, int frames)
        {
            button.StandInPress();
            Frames(frames);
            button.StandInRelease();
        }

        // An ice bullet prefab: its body, its trigger and its rigidbody.
        internal static IceBullet BulletPrefab()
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

        [Fact]
        public void ShotPressFiresOneBulletUsesItUpAndPlaysTheThrow()
        {
            Play(DifficultyType.Normal, scene =>
            {
                var wall = InScene(scene, new GameObject("Wall")).AddComponent<BoxCollider>();
                wall.size = new Vector3(10f, 10f, 1f);
                wall.transform.position = new Vector3(0f, 0f, 4.5f);
            });
            var shooter = (PlayerIceShooter)player.IceShooter;
            var shots = 0;
            shooter.OnShot.Subscribe(_ => shots++);

            Press(Gamepad.current.rightTrigger, 4);
            Frames(1);

            // One bullet per default launcher, one shot only while the interval runs.
            Assert.Equal(1, shots);
            Assert.True(shooter.IsShooting);
            Assert.Equal(9, shooter.BulletRemaining.Remaining);
            var bullets = UnityEngine.Object.FindObjectsOfType<IceBullet>().Where(each => each.gameObject.activeInHierarchy).ToArray();
            Assert.Single(bullets);
            Assert.True(bullets[0].GetComponent<Rigidbody>().velocity.z > 0f);
            Assert.True(player.GetComponentInChildren<PlayerModel>().Animator.IsPlaying(player.GetComponent<AnimancerTransitionHolder>().GetTransition("Throw")));

            // It flies on, stops on the wall ahead, breaks there and goes back to the pool.
            Frames(40);
            Assert.False(bullets[0].gameObject.activeInHierarchy);
            Assert.Equal(3.5f, bullets[0].transform.position.z, 2);
        }

        // A walk into a field wall ends against it: the wall's face at x 2.5, less the capsule's radius, and no further however long
        // the stick is held.
        [Fact]
        public void APlayerWalkingIntoAFieldWallStopsAgainstIt()
        {
            Play(DifficultyType.Normal, scene =>
            {
                var wall = InScene(scene, new GameObject("Wall")).AddComponent<BoxCollider>();
                wall.size = new Vector3(1f, 10f, 10f);
                wall.transform.position = new Vector3(3f, 0f, 0f);
                wall.gameObject.layer = LayerMask.NameToLayer("FieldWall");
            });
            Frames(30);

            Gamepad.current.leftStick.StandInSet(Vector2.right);
            Frames(90);
            Gamepad.current.leftStick.StandInSet(Vector2.zero);
            Assert.InRange(player.Position.x, 1.99f, 2f);
        }

        // An enemy's hit on the player, who stands with his back to it, costs him a life and knocks him back: he is turned to face
        // it and pushed away from it, 10 a second for the hit's fifth of a second.
        [Fact]
        public void AnEnemysHitOnThePlayerKnocksHimBackAwayFromTheEnemy()
        {
            Play(DifficultyType.Normal, scene => EnemyIn(scene, new Vector3(0f, 0.5f, -2f)));
            var knockBacker = player.GetComponent<PlayerKnockBacker>();
            var hp = player.Condition.Hp.Value;

            Wiring.RunUntil(() => player.Condition.Hp.Value < hp, 60);
            Assert.True(knockBacker.IsOnKnockBack);
            Assert.True(player.transform.forward.z < -0.99f);
            Frames(20);
            Assert.False(knockBacker.IsOnKnockBack);
            Assert.InRange(player.Position.z, 2f, 3f);
        }

        // A jump from the floor under the player.
        [Fact]
        public void AJumpPressOnTheFloorLiftsThePlayerOffItAndHeLandsBackOnIt()
        {
            Play(DifficultyType.Normal, _ => { }, Make<PlayerSettingsRaw>(("jumpCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f))));
            var controller = player.GetComponent<PlayerCharacterController>();
            Frames(30);
            Assert.True(controller.IsGrounded);
            Assert.Equal(0f, player.transform.position.y, 3);

            Press(Gamepad.current.buttonSouth, 10);
            Assert.True(player.GetComponent<PlayerJumpAction>().IsOnJumping);
            Assert.False(controller.IsGrounded);
            Assert.True(player.transform.position.y > 1f);
            Frames(60);
            Assert.True(controller.IsGrounded);
            Assert.Equal(0f, player.transform.position.y, 3);
        }

        // Two pads' players: the other one, beside the leader, charges; the leader walks far off, the camera following him, and the
        // other one, out of view now, warps to him on the same press.
        [Fact]
        public void TheOtherPadsPlayerChargesInViewAndWarpsToTheLeaderOnceTheLeaderWalksOutOfView()
        {
            var leaderPad = Gamepad.current;
            project.Resolve<IPlayerInputAssigner>().TryRegisterDevice(leaderPad);
            var pad = InputSystem.AddDevice<Gamepad>();
            Play(DifficultyType.Normal, _ => { });
            var other = (Player)stage.Resolve<IPlayerList>().Players.Single(each => (Player)each != player);
            var charger = other.GetComponent<PlayerGaugeCharger>();
            Frames(30);
            pad.buttonNorth.StandInPress();
            Frames(2);
            Assert.True(charger.IsOnCharging);
            pad.buttonNorth.StandInRelease();
            Frames(2);

            leaderPad.leftStick.StandInSet(new Vector2(1f, 0f));
            Frames(240);
            leaderPad.leftStick.StandInSet(Vector2.zero);
            Assert.True(player.Position.x - other.Position.x > 20f);
            Press(pad.buttonNorth, 2);
            Assert.False(charger.IsOnCharging);
            Frames(120);
            Assert.InRange(other.Position.x - player.Position.x, -1f, 1f);
        }

        // An enemy prefab as its file holds it: its GameObjectContext, EnemyInstaller and the ZenjectBinding of its components; the
        // enemy of 2 HP, whose body (2 high) takes ice and snowball hits; its locomotor on its motor's capsule, its model and its 8
        // behaviour trees; its player detector looks 5 ahead; its attack hits for the given damage.
        internal static GameObject EnemyPrefab(float damage = 1f)
        {
            var enemy = Prefabs.Create("Enemy", typeof(GameObjectContext), typeof(EnemyInstaller), typeof(ZenjectBinding), typeof(CapsuleCollider), typeof(KinematicCharacterMotor),
                typeof(Seeker), typeof(RichPathTracer), typeof(EnemyLocomotor), typeof(EnemyAnimator), typeof(EnemyBehaviour));
            var capsule = enemy.GetComponent<CapsuleCollider>();
            (capsule.center, capsule.height, capsule.radius) = (Vector3.up, 2f, 0.5f);
            var behaviour = enemy.GetComponent<EnemyBehaviour>();
            var health = enemy.AddComponent<EnemyHealth>();
            Serialized.Set(health, "enemyHp", 2f);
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
            var bodyCollider = body.AddComponent<SphereCollider>();
            bodyCollider.isTrigger = true;
            bodyCollider.center = Vector3.up;
            bodyCollider.radius = 1f;
            Serialized.Set(body.AddComponent<DamageReciever>(), "layer", DamageLayer.Enemy);
            Serialized.Set(body.AddComponent<SnowBallDetectTarget>(), "isAddComboOnHit", true);
            var trigger = body.AddComponent<EnemyDamageTrigger>();
            Serialized.Set(trigger, "group", ScriptableObject.CreateInstance<EnemyDamageTriggerGroup>());
            Serialized.Set(trigger, "iceBulletDamage", 1f);
            Serialized.Set(trigger, "snowBallDamage", 2f);
            Serialized.Set(body.AddComponent<EnemyFreezeTrigger>(), "hitToDamage", true);
            var locomotor = enemy.GetComponent<EnemyLocomotor>();
            Serialized.Set(locomotor, "bodyCollider", capsule);
            var detector = enemy.AddComponent<EnemyPlayerDetector>();
            Set(detector, ("idleDistance", 5f), ("playerLayerMask", (LayerMask)1));
            var model = Prefabs.Create("EnemyModel", typeof(Animator), typeof(EnemyModel));
            Serialized.Set(model.GetComponent<EnemyModel>(), "modelAnimator", model.GetComponent<Animator>());
            // Its trees: the spawn waits till it lands, the idle stands, discovery turns to the player, and while he stays within its
            // reach the detected tree tries its attack, then follows him (its follow node's target the player's transform that its calculator gives)
            // for half a second, and starts again; a defeat stands it still for half a second.
            var detected = Tree("DetectedTree", typeof(EnemyAttackTry), typeof(EnemyMoveFollowTransform), typeof(WaitFrame));
            Serialized.Set(detected.GetComponent<WaitFrame>(), "waitFrame", new FlexibleInt(30));
            Serialized.Set(detected.GetComponent<EnemyMoveFollowTransform>(), "followTarget", Set(new FlexibleTransform(), ("calculator", detected.gameObject.AddComponent<EnemyDetectPlayerGetTransform>()), ("slot", "playerTransform")));
            detected.rootNode.decorators.Add(Set(detected.gameObject.AddComponent<EnemyDetectPlayerWithin>(), ("revaluation", true)));
            Set(behaviour, ("locomotion", locomotor), ("hp", health), ("enemyAnimator", enemy.GetComponent<EnemyAnimator>()), ("enemyWrapper", body.AddComponent<EnemyWrapper>()),
                ("enemyModelPrefab", model.GetComponent<EnemyModel>()), ("spawnBehavior", Instantiator(Tree("SpawnTree", typeof(EnemyMoveWaitGrounded)))), ("idleBehavior", Instantiator(Pause("IdleTree"))),
                ("discoverBehaviorPrefab", Tree("DiscoverTree", typeof(EnemyRotateStartPlayer))), ("detectedBehavior", Instantiator(detected)), ("lostBehaviorPrefab", Pause("LostTree")),
                ("freezeBehavior", Instantiator(Tree("FreezeTree", typeof(KeepWait)))), ("freezeRecoveryBehaviorPrefab", Pause("FreezeRecoveryTree")), ("deadBehaviour", Instantiator(Pause("DeadTree"))));
            var binding = enemy.GetComponent<ZenjectBinding>();
            binding.Components = new Component[] { behaviour, freezer, health, enemy.AddComponent<EnemyVoicePlayer>(), enemy.AddComponent<EnemyGadgetPreSpawnList>(), locomotor, detector,
                enemy.GetComponent<EnemyAnimator>(), Attack(enemy, damage) };
            binding.BindType = ZenjectBinding.BindTypes.AllInterfaces;
            return enemy;
        }

        // The enemy's attack: its trigger of the given damage ahead of it at chest height (on its own kinematic body, switched off
        // till an attack), and its executer's one entry, chosen when the detected player stands within 3 ahead; the attack's tree
        // starts its animation and keeps the trigger's group on for half a second.
        private static EnemyAttackExecuter Attack(GameObject enemy, float damage)
        {
            var group = ScriptableObject.CreateInstance<EnemyAttackTriggerGroup>();
            var part = Wiring.Part(enemy, "AttackTrigger", typeof(Rigidbody), typeof(SphereCollider), typeof(EnemyAttackTrigger));
            part.transform.localPosition = new Vector3(0f, 1f, 1f);
            part.GetComponent<Rigidbody>().isKinematic = true;
            (part.GetComponent<SphereCollider>().isTrigger, part.GetComponent<SphereCollider>().radius) = (true, 0.75f);
            Set(part.GetComponent<EnemyAttackTrigger>(), ("damageAmount", damage), ("triggerGroup", group));
            var tree = Tree("AttackTree", typeof(EnemyAttackAnimationStart), typeof(WaitFrame));
            Serialized.Set(tree.GetComponent<WaitFrame>(), "waitFrame", new FlexibleInt(30));
            tree.rootNode.services.Add(Set(tree.gameObject.AddComponent<EnemyAttackTriggerEnableNode>(), ("attackTriggerGroup", group)));
            var condition = Prefabs.Create("AttackCondition", typeof(ZenAutoInjecter), typeof(EnemyConditionLookPlayer)).GetComponent<EnemyConditionLookPlayer>();
            var entry = Set(new EnemyAttackEntry(), ("attackId", ScriptableObject.CreateInstance<EnemyAttackId>()), ("attackBehaviour", Instantiator(tree)), ("conditionPrefab", condition));
            return Set(enemy.AddComponent<EnemyAttackExecuter>(), ("attackList", new List<EnemyAttackEntry> { entry }));
        }

        // An enemy's tree prefab as its file holds it: ZenAutoInjecter, the tree and its nodes' behaviours, its root a sequencer of the
        // given actions.
        private static BehaviourTree Tree(string name, params Type[] actions)
        {
            var prefab = Prefabs.Create(name, typeof(ZenAutoInjecter), typeof(BehaviourTree));
            var root = new CompositeNode();
            root.children.AddRange(actions.Select(action => new ActionNode { behaviour = (ActionBehaviour)prefab.AddComponent(action) }));
            prefab.GetComponent<BehaviourTree>().rootNode = root;
            return prefab.GetComponent<BehaviourTree>();
        }

        // A tree that stops the enemy's moves and waits half a second.
        private static BehaviourTree Pause(string name)
        {
            var tree = Tree(name, typeof(EnemyMoveStop), typeof(WaitFrame));
            Serialized.Set(tree.GetComponent<WaitFrame>(), "waitFrame", new FlexibleInt(30));
            return tree;
        }

        private static BehaviourTreeInstantiator Instantiator(BehaviourTree tree) => Set(new BehaviourTreeInstantiator(), ("tree", tree));

        // What area 1 holds for an enemy: the enemy made from its prefab at the given point, under a holder whose ZenjectBinding's
        // context (the area's) makes what the enemy instantiates, and the snowball spawner, awake; the holder.
        internal static Transform EnemyIn(Scene scene, Vector3 position, float damage = 1f)
        {
            var enemies = InScene(scene, new GameObject("Enemies"));
            enemies.AddComponent<ZenjectBinding>().Components = new Component[0];
            UnityEngine.Object.Instantiate(EnemyPrefab(damage), position, Quaternion.identity, enemies.transform);
            var bound = InScene(scene, Bound(typeof(SnowBallSpawner)));
            Serialized.Set(bound.GetComponent<SnowBallSpawner>(), "snowBallPrefab", SnowBallPrefab());
            bound.SetActive(true);
            return enemies.transform;
        }

        // Snowballs that do not melt; a hit adds no freeze (its curve blank).
        internal static SnowBallSettingsRaw NoMelting() => Make<SnowBallSettingsRaw>(("meltingRatePerSeconds", 0f), ("addFreezeAmountCurvePerHit", new AnimationCurve()));

        // The enemy of the playing stage: its freezer and health; its defeats are collected.
        private (EnemyFreezer freezer, EnemyHealth health, List<DefeatEnemyContents> defeats) Enemy()
        {
            var enemy = UnityEngine.Object.FindObjectOfType<EnemyBehaviour>(true).gameObject;
            var defeats = new List<DefeatEnemyContents>();
            stage.Resolve<IDefeatEnemyEvent>().OnTriggered.Subscribe(defeats.Add);
            return (enemy.GetComponent<EnemyFreezer>(), enemy.GetComponent<EnemyHealth>(), defeats);
        }

        [Fact]
        public void IceBulletHitsFreezeTheEnemyByItsResistanceAndTheKillingHitReportsTheDefeat()
        {
            Play(DifficultyType.Hard, scene => EnemyIn(scene, new Vector3(0f, 0.5f, 6f)), NoMelting());
            var (freezer, health, defeats) = Enemy();
            var processor = freezer.GetComponent<FreezeProcessor>();

            for (var hit = 0; hit < 2; hit++)
            {
                Press(Gamepad.current.rightTrigger, 2);
                Frames(30);
            }

            // Hard makes the resistance 4 x 1.5 = 6, so each hit of 1 freezes a sixth.
            Assert.Equal(6f, freezer.FreezeResistance, 3);
            var amount = (ReactiveProperty<float>)typeof(FreezeProcessor).GetField("freezeAmount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(processor);
            Assert.Equal(2f / 6f, amount.Value, 3);
            Assert.False(freezer.IsFrozen);
            Assert.Equal(0f, health.Hp.Value);
            var defeat = Assert.Single(defeats);
            Assert.Equal(0, defeat.OwnerID.ID);
            Assert.Equal((EnemyID)3, defeat.EnemyID);
            Assert.IsType<IceBulletDamage>(defeat.Damage);
        }

        // An enemy (its damage voice set) landing on a needle floor takes the floor's hits, which defeat it, but they are no
        // snowball hits: its damage voice stays silent, only its dead voice plays.
        [Fact]
        public void NeedleFloorHitsDefeatTheEnemyWithoutItsSnowBallDamageVoice()
        {
            Play(DifficultyType.Normal, scene =>
            {
                Serialized.Set(EnemyIn(scene, new Vector3(0f, 0.5f, 6f)).GetComponentInChildren<EnemyPresenter>(), "damageVoice", "EnemyDamageVoice");
                // The needle floor under it: a thin trigger on a kinematic body, hitting for 1 whatever stays in it.
                var floor = InScene(scene, new GameObject("NeedleFloor", typeof(Rigidbody), typeof(BoxCollider), typeof(TriggerEventObserver), typeof(DamageFloor)));
                floor.GetComponent<Rigidbody>().isKinematic = true;
                (floor.GetComponent<BoxCollider>().isTrigger, floor.GetComponent<BoxCollider>().size) = (true, new Vector3(2f, 0.2f, 2f));
                floor.transform.position = new Vector3(0f, 0.1f, 6f);
                Serialized.Set(floor.GetComponent<TriggerEventObserver>(), "isTriggerStayObservable", true);
                Set(floor.GetComponent<DamageFloor>(), ("damageAmount", 1), ("triggerEvent", floor.GetComponent<TriggerEventObserver>()));
            });
            var health = UnityEngine.Object.FindObjectOfType<EnemyHealth>(true);
            Wiring.RunUntil(() => health.Hp.Value == 0f, 120);
            Frames(2);

            var sounds = DarkTonic.MasterAudio.MasterAudio.PlayedSounds.Select(sound => sound.SoundGroupName).ToList();
            Assert.Contains("Voice_R-daemon_Blowaway_01", sounds);
            Assert.DoesNotContain("EnemyDamageVoice", sounds);
        }

        // An enemy killed at once, as a stopping spawn point kills what it spawned, tells its gadgets that it is dead, though its
        // prefab sets no instant death effect.
        [Fact]
        public void AnEnemyKilledAtOnceTellsItsGadgetsItIsDead()
        {
            Play(DifficultyType.Normal, scene => EnemyIn(scene, new Vector3(0f, 0.5f, 6f)));
            var enemy = UnityEngine.Object.FindObjectOfType<EnemyBehaviour>(true);
            var deadStatus = Field<EnemyStatusId>(enemy.GetComponent<EnemyPresenter>(), "deadStatusId");
            var told = false;
            enemy.GetComponent<GameObjectContext>().Container.Resolve<IEnemyStatusObserver>().FindOrCreate(deadStatus).Where(dead => dead).Subscribe(_ => told = true);

            enemy.Dead.DieImmediately();
            Frames(2);

            Assert.True(told);
        }

        // A debug scene's locomotor tester beside an enemy: its drawn Start Freeze button freezes the enemy's locomotor, which its first
        // label shows; Stop Freeze frees it.
        [Fact]
        public void TheLocomotorTestersFreezeButtonsFreezeAndFreeTheEnemy()
        {
            Play(DifficultyType.Normal, scene =>
            {
                var enemy = EnemyIn(scene, new Vector3(0f, 0.5f, 6f)).GetComponentInChildren<EnemyLocomotor>();
                Set(InScene(scene, new GameObject("Tester")).AddComponent<EnemyKinematicLocomotorTester>(), ("locomotor", enemy), ("bodyCollider", enemy.GetComponent<Collider>()), ("target", enemy.transform));
            });
            var locomotor = UnityEngine.Object.FindObjectOfType<EnemyLocomotor>();

            Imgui.Click("Start Freeze");
            Frames(2);
            Assert.True(locomotor.Freezing);
            Assert.StartsWith("Freezing True ", Imgui.Labels[0]);

            Imgui.Click("Stop Freeze");
            Frames(2);
            Assert.False(locomotor.Freezing);
            Assert.StartsWith("Freezing False ", Imgui.Labels[0]);
        }

        // An enemy spawned by its wave lands and leaves its spawn tree for its idle tree; when the pad's player walks within its
        // reach it discovers him and its detected tree follows him; his two shots defeat it, its dead tree ends and it is back in its pool.
        [Fact]
        public void AWaveSpawnedEnemyIdlesNoticesThePlayerFollowsHimAndAfterItsDefeatGoesBackToItsPool()
        {
            WaveEnemy(stageList, EnemyPrefab(), 9f);
            Play(DifficultyType.Hard, _ => { });
            Wiring.RunUntil(() => UnityEngine.Object.FindObjectOfType<EnemyBehaviour>() != null, 120);
            var enemy = UnityEngine.Object.FindObjectOfType<EnemyBehaviour>();
            BehaviourTree Tree(string name) => enemy.GetComponentsInChildren<BehaviourTree>(true).Single(tree => tree.name == name + "(Clone)");
            Assert.Equal(Arbor.PlayState.Playing, Tree("SpawnTree").playState);

            Wiring.RunUntil(() => Tree("IdleTree").playState == Arbor.PlayState.Playing, 60);
            Assert.Equal(Arbor.PlayState.Stopping, Tree("SpawnTree").playState);
            Frames(60);
            Assert.Equal(Arbor.PlayState.Playing, Tree("IdleTree").playState);

            Gamepad.current.leftStick.StandInSet(new Vector2(0f, 1f));
            Wiring.RunUntil(() => Tree("DetectedTree").playState == Arbor.PlayState.Playing, 180);
            Gamepad.current.leftStick.StandInSet(Vector2.zero);
            Assert.InRange((enemy.transform.position - player.transform.position).magnitude, 4f, 5f);
            var noticed = enemy.transform.position.z;
            Frames(20);
            Assert.True(enemy.transform.position.z < noticed - 0.3f);

            for (var shot = 0; shot < 2; shot++)
            {
                Press(Gamepad.current.rightTrigger, 2);
                Frames(20);
            }
            Assert.True(enemy.Dead.IsDead);
            Assert.Equal(Arbor.PlayState.Playing, Tree("DeadTree").playState);
            Wiring.RunUntil(() => enemy.StandbyOnAssignedPool, 60);
            Assert.Equal(Arbor.PlayState.Stopping, Tree("DeadTree").playState);
            Assert.False(enemy.gameObject.activeSelf);
        }

        // A solo game's wave enemy whose prefab also holds a health for two players (its multiplayer list starts at two) spawns
        // with its own 2 HP.
        [Fact]
        public void ASoloGamesWaveEnemySpawnsWithItsOwnHealthNotTheTwoPlayerOne()
        {
            var prefab = EnemyPrefab();
            Serialized.Set(prefab.GetComponent<EnemyHealth>(), "multiPlayHealths", new[] { 4f });
            WaveEnemy(stageList, prefab, 9f);
            Play(DifficultyType.Normal, _ => { });
            Wiring.RunUntil(() => UnityEngine.Object.FindObjectOfType<EnemyBehaviour>() != null, 120);
            var health = UnityEngine.Object.FindObjectOfType<EnemyHealth>();
            Assert.Single(stage.Resolve<IPlayerList>().Players);
            Assert.Equal(2f, health.Hp.Value);
        }

        // An enemy whose prefab holds no detected tree notices the pad's player when he walks within its reach and, having no tree
        // to play for him, goes back to its idle tree.
        [Fact]
        public void AnEnemyWithoutADetectedTreeGoesBackToItsIdleTreeAfterNoticingThePlayer()
        {
            var prefab = EnemyPrefab();
            Serialized.Set(prefab.GetComponent<EnemyBehaviour>(), "detectedBehavior", new BehaviourTreeInstantiator());
            WaveEnemy(stageList, prefab, 9f);
            Play(DifficultyType.Normal, _ => { });
            Wiring.RunUntil(() => UnityEngine.Object.FindObjectOfType<EnemyBehaviour>() != null, 120);
            var enemy = UnityEngine.Object.FindObjectOfType<EnemyBehaviour>();
            var idle = enemy.GetComponentsInChildren<BehaviourTree>(true).Single(tree => tree.name == "IdleTree(Clone)");
            Wiring.RunUntil(() => idle.playState == Arbor.PlayState.Playing, 60);

            Gamepad.current.leftStick.StandInSet(new Vector2(0f, 1f));
            Wiring.RunUntil(() => enemy.GetComponent<IDetectedPlayer>().DetectedPlayer != null, 180);
            Gamepad.current.leftStick.StandInSet(Vector2.zero);
            Assert.NotEqual(Arbor.PlayState.Playing, idle.playState);
            Wiring.RunUntil(() => idle.playState == Arbor.PlayState.Playing, 30);
        }

        // A snowball prefab as SnowBallSpawner spawns it: its body and solid sphere, the parts a roll and a hit use, and the
        // hit trigger on a child.
        internal static SnowBall SnowBallPrefab()
        {
            var prefab = Prefabs.Create("SnowBall", typeof(Rigidbody), typeof(SphereCollider), typeof(SnowBallConditionContainer), typeof(SnowBall), typeof(SnowBallMovement),
                typeof(SnowBallPhysics), typeof(SnowBallWrapper), typeof(SnowBallBreak), typeof(WithinAreaObserver), typeof(DamageReciever), typeof(SnowBallHitStop), typeof(RigidbodyPauser), typeof(SnowBallHold));
            prefab.GetComponent<Rigidbody>().useGravity = false;
            // The hold's handle on the ball's back.
            Wiring.Part(prefab, "Handle").transform.localPosition = new Vector3(0f, 0f, -0.5f);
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
                (ball, "holdable", prefab.GetComponent<SnowBallHold>()), (prefab.GetComponent<SnowBallHold>(), "movement", movement), (prefab.GetComponent<SnowBallHold>(), "handle", prefab.transform.Find("Handle")), (prefab.GetComponent<SnowBallHold>(), "conditionContainer", conditions),
            })
            {
                Serialized.Set(target, field, value);
            }
            return ball;
        }

        // The obstacle as its prefab holds it: its context with the ZenjectBinding of its condition, its body, hit trigger and parts.
        private static GameObject ObstaclePrefab()
        {
            var obstacle = Prefabs.Create("Obstacle", typeof(GameObjectContext), typeof(ZenjectBinding), typeof(FreezableObstacleCondition), typeof(Rigidbody), typeof(SphereCollider),
                typeof(SphereCollider), typeof(FreezeProcessor), typeof(FreezableObstacleFreezer), typeof(FreezableObstacleWrapper));
            obstacle.GetComponent<ZenjectBinding>().Components = new Component[] { obstacle.GetComponent<FreezableObstacleCondition>() };
            obstacle.GetComponent<ZenjectBinding>().BindType = ZenjectBinding.BindTypes.AllInterfaces;
            obstacle.GetComponent<Rigidbody>().isKinematic = true;
            var colliders = obstacle.GetComponents<SphereCollider>();
            colliders[1].isTrigger = true;
            colliders[1].radius = 1.5f;
            Set(obstacle.GetComponent<FreezableObstacleFreezer>(), ("freezeProcessor", obstacle.GetComponent<FreezeProcessor>()), ("powerOfResistance", 1));
            Set(obstacle.GetComponent<FreezableObstacleWrapper>(), ("wrapObj", obstacle), ("rigidBody", obstacle.GetComponent<Rigidbody>()), ("bodyCollider", colliders[0]), ("hitTrigger", colliders[1]));
            return obstacle;
        }

        // An obstacle frozen by the player's shot becomes a snowball around it; kicked, the ball rolls along the floor into an
        // enemy and defeats it, a combo hit that the combo counter shows.
        [Fact]
        public void AShotFreezesAnObstacleIntoASnowBallThatRollsWhenKickedAndDefeatsTheEnemyItHits()
        {
            Play(DifficultyType.Normal, scene =>
            {
                EnemyIn(scene, new Vector3(0f, 0.5f, 6f));
                InScene(scene, UnityEngine.Object.Instantiate(ObstaclePrefab(), new Vector3(0f, 0.5f, 3.5f), Quaternion.identity));
            }, Set(NoMelting(), ("isHitStopEnable", true), ("hitStopDuration", 0.25f)));
            var (_, health, defeats) = Enemy();

            Press(Gamepad.current.rightTrigger, 2);
            Frames(30);
            var ball = Assert.Single(UnityEngine.Object.FindObjectOfType<SnowBallSpawner>().BallList);
            Assert.Same(UnityEngine.Object.FindObjectOfType<FreezableObstacleWrapper>(), Assert.Single(ball.Wrapper.Wrapables));
            Assert.Equal(2f, health.Hp.Value);

            // He walks up to the ball till it is in his kick's reach, then kicks it.
            Gamepad.current.leftStick.StandInSet(new Vector2(0f, 1f));
            Wiring.RunUntil(() => player.transform.Find("KickArea").GetComponent<PlayerKickableFocus>().CurrentKickable != null, 60);
            Gamepad.current.leftStick.StandInSet(Vector2.zero);
            Press(Gamepad.current.buttonWest, 2);
            // Its hit on the enemy holds it still for the hit stop (a quarter second); then it rolls on with its kick's speed
            // till the enemy's body stops it.
            var held = ball.transform.position.z;
            Frames(10);
            Assert.Equal(held, ball.transform.position.z);
            Frames(50);
            Assert.Equal(5f, ball.transform.position.z, 2);
            Assert.Equal(0f, ball.transform.position.y - ball.Collider.bounds.extents.y, 2);
            Assert.Equal(0f, health.Hp.Value);
            Assert.IsType<BallDetectDamage>(Assert.Single(defeats).Damage);
            Assert.Equal("1", UnityEngine.Object.FindObjectOfType<HitComboPageView>().GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text);
        }

        // With the left trigger held he aims at the frozen obstacle's ball in his reach; his kick then launches it up and
        // away toward the aimed point, through whatever it passes.
        [Fact]
        public void AnUpperKickAtTheAimedBallLaunchesItUpTowardTheAimedPoint()
        {
            Play(DifficultyType.Normal, scene =>
            {
                var spawner = InScene(scene, Bound(typeof(SnowBallSpawner)));
                Serialized.Set(spawner.GetComponent<SnowBallSpawner>(), "snowBallPrefab", SnowBallPrefab());
                spawner.SetActive(true);
                InScene(scene, UnityEngine.Object.Instantiate(ObstaclePrefab(), new Vector3(0f, 0.5f, 3.5f), Quaternion.identity));
            }, NoMelting());
            Press(Gamepad.current.rightTrigger, 2);
            Frames(30);
            var ball = Assert.Single(UnityEngine.Object.FindObjectOfType<SnowBallSpawner>().BallList);
            Gamepad.current.leftStick.StandInSet(new Vector2(0f, 1f));
            Wiring.RunUntil(() => player.transform.Find("KickArea").GetComponent<PlayerKickableFocus>().CurrentKickable != null, 60);
            Gamepad.current.leftStick.StandInSet(Vector2.zero);

            // Aimed at, the ball is held; the aimed point starts 10 ahead of him (the settings' marker distance).
            Gamepad.current.leftTrigger.StandInPress();
            Frames(5);
            Assert.True(player.GetComponent<PlayerAim>().IsOnAim.Value);
            var aimed = player.transform.position + player.transform.forward * 10f;
            Press(Gamepad.current.buttonWest, 2);
            Gamepad.current.leftTrigger.StandInRelease();
            Wiring.RunUntil(() => ball.transform.position.y > 4f, 30);
            Wiring.RunUntil(() => ball.transform.position.y <= aimed.y, 60);
            Assert.InRange(ball.transform.position.z, aimed.z - 0.5f, aimed.z + 0.5f);
        }
    }
}
