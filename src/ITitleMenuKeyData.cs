/*
 * Names the title screen's page container, logo, menu and difficulty views, and its BGM playlist.
 */
namespace Gardador.SBW
{
    public interface ITitleMenuKeyData
    {
        string TitlePageContainerKey { get; }
        string TitleLogoKey { get; }
        string TitleMenuViewKey { get; }
        string DifficultyMenuViewKey { get; }
        string BGMPlaylistName { get; }
    }
}
