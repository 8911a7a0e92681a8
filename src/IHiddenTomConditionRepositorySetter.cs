/*
 * Adds a setter for the per-world found flag to the repository.
 */
namespace Gardador.SBW
{
    public interface IHiddenTomConditionRepositorySetter : IHiddenTomConditionRepository
    {
        /// <summary>
        /// 隠しトムを見つけているかどうかをセットする
        /// </summary>
        void SetIsFind(int world, bool value);
    }
}
