namespace Gardador.SBW
{
    /// <summary>
    /// 凍結される障害物の状態を変更するインターフェース
    /// </summary>
    public interface IFreezableObstacleConditionSetter : IFreezableObstacleCondition
    {
        /// <summary>
        /// 凍結状態にする
        /// </summary>
        void Freeze(SnowBall ball);

        /// <summary>
        /// 溶かす
        /// </summary>
        void Melt();

        /// <summary>
        /// 凍結状態のまま上に障害物を乗せる
        /// </summary>
        void Wrap();

        /// <summary>
        /// 障害物を壊す
        /// </summary>
        void Break();
    }
}
