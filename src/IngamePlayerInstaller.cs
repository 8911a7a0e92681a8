/*
 * Builds the player's object graph for a game scene. The first objects are created by hand in
 * dependency order, so each can be passed into the next one's constructor: the character model,
 * then parameters for the current difficulty, then the condition, the damage owner and the action
 * unlocker. The remaining types are left for the container to construct and inject. Every bound
 * object is a non-lazy singleton exposed under its own type and all its interfaces.
 */
using Zenject;

namespace Gardador.SBW
{
    public class IngamePlayerInstaller : MonoInstaller
    {
        [UnityEngine.SerializeField] private Player               player;
        [UnityEngine.SerializeField] private PlayerCharacterType  characterType;
        [UnityEngine.SerializeField] private PlayerGamingInput    gamingInput;
        [Inject]                     private IPlayerSettings      playerSettings;
        [Inject]                     private IPlayerUnlockActionSettings unlockActionSettings;
        [Inject]                     private IGameProgressHolder  gameProgressHolder;
        [Inject]                     private ISystemOptionSettings systemOptionSettings;

        public override void InstallBindings()
        {
            var model = new PlayerCharacterModel(characterType);
            Container.BindInterfacesAndSelfTo<PlayerCharacterModel>().FromInstance(model).AsSingle().NonLazy();

            // Difficulty is read once here as a plain value, so this parameters instance gets the
            // setting as it is when the bindings are installed.
            var parameters = new PlayerParameters(playerSettings,systemOptionSettings.Difficulty.Value);
            Container.BindInterfacesAndSelfTo<PlayerParameters>().FromInstance(parameters).AsSingle().NonLazy();

            // The condition and the damage owner share the same parameters and condition instances
            // that are bound to the container, not separate copies.
            var condition = new PlayerCondition(playerSettings,parameters);
            Container.BindInterfacesAndSelfTo<PlayerCondition>().FromInstance(condition).AsSingle().NonLazy();

            var damageOwner = new DamageOwnerPlayer(condition);
            Container.BindInterfacesAndSelfTo<DamageOwnerPlayer>().FromInstance(damageOwner).AsSingle().NonLazy();

            // The unlocker is never bound; it acts once, here, unlocking actions on the shared
            // parameters object for the saved progress world.
            var unlocker = new PlayerActionUnlocker(parameters,unlockActionSettings);
            unlocker.Unlock(gameProgressHolder.Progress.World);

            Container.BindInterfacesAndSelfTo<PlayerActionBehaviour>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerFieldItemInventory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerGamingInput>().FromInstance(gamingInput).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerBuffCondition>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerItemEffectApplyer>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerHealEvent>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<Player>().FromInstance(player).AsSingle().NonLazy();
        }
    }
}
