namespace Gardador.SBW
{
    /// <summary>
    /// ミッション状態を取得するインターフェース
    /// </summary>
    public interface IMissionConditionGetter
    {
        /// <summary>
        /// Condition registered for the given mission id.
        /// </summary>
        MissionCondition GetCondition(string id);

        /// <summary>
        /// 全ての条件が成功したか
        /// </summary>
        bool IsAllSucceed(string[] ids);
    }

    /// <summary>
    /// ミッション状態の全ての操作を持つインターフェース
    /// </summary>
    public interface IMissionConditionSetter : IMissionConditionGetter
    {
        /// <summary>
        /// 条件を登録する
        /// </summary>
        void Register(MissionCondition condition);
    }
}
