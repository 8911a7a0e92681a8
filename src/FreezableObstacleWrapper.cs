/*
 * Attaches the obstacle to a snowball's wrapper as soon as the shared condition reports it frozen.
 * It disables its colliders, makes the rigidbody kinematic, marks the condition wrapped and adds
 * itself to that snowball's wrapper. OnBreak reverses this by restoring physics and melting the
 * condition, and it breaks the obstacle only when the damage carries a force.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="FreezableObstacle"/>を巻き取る処理
    /// </summary>
    public class FreezableObstacleWrapper : MonoBehaviour, IWrapable
    {
        [SerializeField] private GameObject wrapObj;
        [SerializeField] private Rigidbody rigidBody;
        [SerializeField] private Collider bodyCollider;
        [SerializeField] private Collider hitTrigger;
        [Inject] private IFreezableObstacleConditionSetter condition;

        public bool IsAddComboOnBreak => false;

        public GameObject WrapObj => wrapObj;

        public Transform WrapParent { get; private set; }

        public void OnBreak(Damage damage)
        {
            //物理演算ON
            bodyCollider.enabled = true;
            hitTrigger.enabled = true;
            rigidBody.isKinematic = false;

            // Melt sets IsFrozen to false, which zeroes the freezer's accumulated amount and turns
            // shadows back on.
            condition.Melt();

            //攻撃された方向にはじけ飛ぶ
            if (damage is AddForceDamage addForceDamage)
            {
                // The damage's force is applied before Break, and FreezableObstacle then destroys
                // the object in its OnBroken handler.
                rigidBody.AddForce(addForceDamage.Force);

                condition.Break();
            }
        }

        public bool TryWrap()
        {
            //物理演算OFF
            bodyCollider.enabled = false;
            hitTrigger.enabled = false;
            rigidBody.isKinematic = true;

            condition.Wrap();

            return true;
        }

        public void OnAddedWrapper(SnowBallWrapper wrapper) { }

        private void Awake()
        {
            WrapParent = wrapObj.transform.parent;
        }
        
        private void Start()
        {
            condition.OnFrozen.TakeUntilDestroy(this)
                .Select(ball => ball.gameObject.GetComponent<SnowBall>().Wrapper)
                .Subscribe(wrapper =>
                {
                    TryWrap();
                    wrapper.Add(this);
                });
        }
    }
}
