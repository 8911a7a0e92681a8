/*
 * Owns the current system and game save objects and hands them out by reference. Reset swaps in
 * brand-new instances, so objects obtained earlier keep their old data. Overwrite stores the given
 * objects themselves, as SaveLoadEvent does after a load.
 */
using UnityEngine;

namespace Gardador.SBW
{
	/// <summary>
	/// セーブデータを保持するClass
	/// </summary>
	public class SaveDataHolder : SaveDataSetter, ISaveDataHolder
	{
		/// <summary>
		/// システムのセーブデータ
		/// </summary>
		SystemSaveData systemSaveData = new SystemSaveData();
		public SystemSaveData SystemSave => systemSaveData;

		/// <summary>
		/// ゲーム本編のセーブデータ
		/// </summary>
		GameSaveData gameSaveData = new GameSaveData();
		public GameSaveData GameSave => gameSaveData;

		/// <summary>
		/// セーブデータを初期化
		/// </summary>
		public void Reset(IGameSaveDataStartSetting startSetting)
		{
			systemSaveData = new SystemSaveData();
			systemSaveData.Reset();

			gameSaveData = new GameSaveData();
			gameSaveData.Reset(startSetting);
		}

		public void Overwrite(SystemSaveData systemSave, GameSaveData gameSave)
		{
			systemSaveData = systemSave;
			gameSaveData = gameSave;
		}
	}
}
