namespace Gardador.SBW
{
    // セーブデータを書き換えるのに使う
    public interface SaveDataSetter : ISaveDataHolder
    {
        // セーブデータの上書き
        void Overwrite(SystemSaveData systemSave, GameSaveData gameSave);

        // セーブデータのリセット
        void Reset(IGameSaveDataStartSetting startSetting);
    }
}
