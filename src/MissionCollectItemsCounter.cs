/*
 * Pairs a target item with the number required and a progress value that callers increment.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// 集めたアイテムの数を管理するクラス
    /// </summary>
    public class MissionCollectItemsCounter
    {
        public ItemID Target { get; private set; }

        public int CollectCount { get; private set; }

        /// <summary>
        /// The setter is public so that the collect condition can increment it.
        /// </summary>
        public int Current { get; set; }

        public MissionCollectItemsCounter(ItemID target, int collectCount)
        {
            Target = target;
            CollectCount = collectCount;
        }
    }
}
