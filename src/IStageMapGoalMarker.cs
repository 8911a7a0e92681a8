/*
 * Controls a goal marker on the stage map: color type, effect playback and frame visibility.
 */
namespace Gardador.SBW
{

    public interface IStageMapGoalMarker
    {
        void SetColorType(StageMapPortalColorType colorType);
        void PlayEffect();
        void StopEffect();
        void SetEnableFrame(bool isEnebled);
    }

}
