/*
 * Abstract base for one item effect: start and finish hooks, an optional per-frame Update, and a
 * completion check.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// アイテム効果のクラス
    /// </summary>
    public abstract class ItemEffectCondition
    {
        public ItemID ID { get; protected set; }
        public virtual void Update(float deltaTime) { }
        public abstract void OnStarted();
        public abstract void OnFinished();
        public abstract bool IsFinished();
    }
}
