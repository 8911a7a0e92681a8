/*
 * A stage map line between two portal addresses: initialization, colors for each end point and the
 * line, visibility, flipping, and animations for the line and each end point.
 */
namespace Gardador.SBW
{

    public interface IStageMapPortalLine
    {
        bool IsLineEnable { get; }
        PortalAddress FromPortalAddress { get; }
        PortalAddress ToPortalAddress { get; }

        void Initialize();

        void SetFromPointColor(StageMapPortalColorType colorType);
        void SetToPointColor(StageMapPortalColorType colorType);
        void SetLineColor(StageMapLineColorType colorType);
        void SetLineActive(bool isEnabled);
        void ShowLine();
        void SetLineFlipX(bool isFlipX);
        /// <summary>
        /// Takes its own flip flag, separate from SetLineFlipX.
        /// </summary>
        void PlayAnimation(bool isFlipX = false);
        void StopAnimation();
        void PlayFromPointAnimation();
        void PlayToPointAnimation();
        void SetEnableFromPointFrame(bool isActive);
        void SetEnableToPointFrame(bool isActive);
    }

}
