/*
 * A small per-slot record of play time, save time and last cleared stage, stored as the SUMM chunk
 * and shown in the slot list. ApplyData fills it from the current save objects just before each
 * save. Reset empties it when a slot is deleted.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// セーブデータの概要
    /// </summary>
    [Serializable]
    public class SummarySaveData
    {
		[SerializeField] double playTime = 0;
		[SerializeField] long dateTime = 0;
		[SerializeField] int lastClearedWorld = 0;
		[SerializeField] int lastClearedStage = 0;

		/// <summary>
		/// プレイ時間
		/// </summary>
		public double PlayTime => playTime;

		/// <summary>
		/// 日時
		/// </summary>
		public long DateTime => dateTime;

		/// <summary>
		/// ステージセレクトを開いたときのWorld
		/// </summary>
		public int LastClearedWorld => lastClearedWorld;

		/// <summary>
		/// ステージセレクトを開いたときのStage
		/// </summary>
		public int LastClearedStage => lastClearedStage;

		/// <summary>
		/// データをリセットする
		/// </summary>
		public void Reset()
		{
			playTime = 0;
			dateTime = 0;
			lastClearedWorld = 0;
			lastClearedStage = 0;
		}

		/// <summary>
		/// 読み込んだセーブデータからのデータ変更
		/// </summary>
		public void ApplyData(SystemSaveData systemSave, GameSaveData gameSave)
		{
			SavefileService.Initialize();

			playTime = systemSave.PlayTime;
			// Stored as a Windows file time: 100-nanosecond intervals since 1601, with the local
			// time converted to UTC.
			dateTime = System.DateTime.Now.ToFileTime();

			var (clearedWorld, clearedStage) = gameSave.GetLastClearedStage();
			lastClearedWorld = clearedWorld;
			lastClearedStage = clearedStage;
		}

		public string PlayTimeToString()
		{
			const long hour = 3600;
			const long minute = 60;

			// Fractions are truncated. For example, 3725.9 seconds gives 1 hour, 2 minutes and 5
			// seconds, printed as 01:02:05.
			long nTime = (long)playTime;
			long aHour = nTime / hour;
			nTime -= aHour * hour;
			long aMin = nTime / minute;
			nTime -= aMin * minute;
			long sec = nTime;
			return $"{aHour:00}:{aMin:00}:{sec:00}";
		}
    }
}
