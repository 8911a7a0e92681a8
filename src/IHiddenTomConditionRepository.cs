namespace Gardador.SBW
{
    /// <summary>
    /// ワールドごとの隠しトムを見つけているかどうかを記録しているインターフェース
    /// </summary>
    public interface IHiddenTomConditionRepository
    {
        /// <summary>
        /// ワールドごとに見つけているかどうか
        /// </summary>
        public bool IsFind(int world);

        /// <summary>
        /// 見つけている隠しトムの数を取得
        /// </summary>
        public int GetTotalFindCound();

        /// <summary>
        /// すべてのワールドの隠しトムを見つけているかどうか
        /// </summary>
        public bool IsFindAll();
    }
}
