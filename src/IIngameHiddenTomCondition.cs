/*
 * Found flag for the hidden Tom in game, split into a read-only interface and an interface that
 * adds a setter.
 */
namespace Gardador.SBW
{
    public interface IIngameHiddenTomCondition
    {
        /// <summary>
        /// 見つかっているか
        /// </summary>
        bool IsFind { get; }
    }

    public interface IIngameHiddenTomConditionSetter : IIngameHiddenTomCondition
    {
        /// <summary>
        /// 隠しトムを見つけているかどうかをセットする
        /// </summary>
        void SetIsFind(bool value);
    }
}
