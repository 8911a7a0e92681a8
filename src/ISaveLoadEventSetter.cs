/*
 * Adds the operations behind the save events; Save, LoadSummaries, Load and Delete return a bool,
 * and ApplyLoadSummary takes one slot's existence flag and JSON summary.
 */
namespace Gardador.SBW
{

    public interface ISaveLoadEventSetter : ISaveLoadEvent
    {
        void Initialize();
        void NewGame();

        bool Save(bool isCheckDirtySystemSaveData = false);
        bool LoadSummaries();
        void ApplyLoadSummary(int saveFileNo, bool exists, string summaryJson);
        bool Load();
        bool Delete();

        void SetSaveFileNumber(int number);
    }

}
