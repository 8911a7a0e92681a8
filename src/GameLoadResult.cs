/*
 * Outcome of a load: success flag, the game and system save data read, and which load error
 * occurred, with None for no error.
 */
namespace Gardador.SBW
{
    public class GameLoadResult
    {
        public enum LoadError
        {
            None,
            FileNotFind,
            FileBroken,
        }

        public bool Success { get; set; }

        public GameSaveData GameSave { get; set; }

        public SystemSaveData SystemSave { get; set; }

        public LoadError Error { get; set; }
    }
}
