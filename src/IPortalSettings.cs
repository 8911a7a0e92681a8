namespace Gardador.SBW
{
    /// <summary>
    /// Wait times for portals, in seconds.
    /// </summary>
    public interface IPortalSettings
    {
        /// <summary> ワープポータルが使用可能になるまでの待機時間 </summary>
        float WarpReadyDuration { get; }

        /// <summary> クリアポータルが使用可能になるまでの待機時間 </summary>
        float GoalReadyDuration { get; }
        
        /// <summary> 解放するまでの待機時間 </summary>
        float UnlockWaitTime { get; }
    }
}
