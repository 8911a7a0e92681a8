/*
 * Runs saving, loading, deleting and slot-summary reading for three save slots, and tracks which
 * of these is in progress. Each public entry point refuses with false while Busying and sets its
 * flag. It then does the file work on a thread-pool task and posts the finishing step back through
 * the SynchronizationContext it captured, where the flag is cleared and the matching Subject
 * fires. The save objects live in the injected saveDataSetter: a load fills them in place and a
 * new game replaces them. Initialize must run before slot info is used, because it creates the
 * SaveDataFileInfo entries.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Zenject;
using UniRx;

namespace Gardador.SBW
{
	/// <summary>
	/// `Savedataの読み込み・書き出し等とそれに連なる状態変化`の管理
	/// </summary>
	public class SaveLoadEvent : ISaveLoadEventSetter, ISaveLoadEvent
	{
		/// <summary>
		/// Each slot number from 0 to SaveFileCount - 1 maps to its own file and its own fileInfos
		/// entry.
		/// </summary>
		public static readonly int SaveFileCount = 3;
		/// <summary>
		/// Summary listing reads only this many bytes, 1 KiB, from each file, so the SUMM chunk
		/// must fit within it.
		/// </summary>
		public static readonly int SummaryReadSize = 1 * 1024;
		/// <summary>
		/// Size of the shared buffer that a save is built in, 128 KiB. The encoded save must fit,
		/// or the write fails.
		/// </summary>
		public static readonly int WorkMemorySize = 128 * 1024;
		
		[Inject] SaveDataSetter saveDataSetter;
		[Inject] readonly IScreenService screenService;
		[Inject] IGameSaveDataStartSetting startSetting;

		/// <summary>
		/// セーブファイル情報
		/// </summary>
		SaveDataFileInfo[] fileInfos = new SaveDataFileInfo[SaveFileCount];
		public SaveDataFileInfo[] FileInfos => fileInfos;
		Subject<SaveDataFileInfo> onSummaryLoaded = new Subject<SaveDataFileInfo>();
		Subject<Unit> onAllSummariesLoaded = new Subject<Unit>();

		/// <summary>
		/// セーブデータの読み込み終了時に呼ばれる
		/// </summary>
		Subject<GameLoadResult> onSavedataLoaded = new Subject<GameLoadResult>();
		Subject<GameSaveResult> onSavedataSaved = new Subject<GameSaveResult>();
		Subject<GameDeleteResult> onSavedataDeleted = new Subject<GameDeleteResult>();

		/// <summary>
		/// 現在のセーブファイルの番号
		/// </summary>
		private int saveFileNumber = 0;
		/// <summary>
		/// Expected to be 0 to SaveFileCount - 1, because PostSave and PostDelete use it to index
		/// fileInfos.
		/// </summary>
		public int SaveFileNumber => saveFileNumber;

		/// <summary>
		/// データ読み込み中
		/// </summary>
		private bool loading = false;
		public bool Loading => loading;

		/// <summary>
		/// データ保存中
		/// </summary>
		private bool saving = false;
		public bool Saving => saving;

		/// <summary>
		/// セーブファイル情報読み込み中
		/// </summary>
		private bool loadingSummaries = false;
		public bool LoadingSummaries => loadingSummaries;

		/// <summary>
		/// セーブファイル削除中
		/// </summary>
		private bool deleting = false;
		public bool Deleting => deleting;

		/// <summary>
		/// 何らかの処理中
		/// </summary>
		public bool Busying => Loading || Saving || LoadingSummaries || Deleting;

		/// <summary>
		/// bgm等の設定フラグがdirtyしているか
		/// </summary>
		private bool isDirtySystemSaveData = false;
		/// <summary>
		/// Set only by NewGame in this class. While it is false, Save(true) returns without
		/// writing.
		/// </summary>
		public bool IsDirtySystemSaveData => isDirtySystemSaveData;

		/// <summary>
		/// イベント
		/// </summary>
		public IObservable<SaveDataFileInfo> OnSummaryLoaded => onSummaryLoaded;
		public IObservable<GameLoadResult> OnSavedataLoaded => onSavedataLoaded;
		public IObservable<GameSaveResult> OnSavedataSaved => onSavedataSaved;
		public IObservable<GameDeleteResult> OnSavedataDeleted => onSavedataDeleted;
		public IObservable<Unit> OnAllSummariesLoaded => onAllSummariesLoaded;

		// セーブ、またはセーブ後の永続データの書き込みを行う前に通知
		Subject<SystemSaveData> onBeforeSaveSystemData = new Subject<SystemSaveData>();
		public IObservable<SystemSaveData> OnBeforeSaveSystemData => onBeforeSaveSystemData;
		
		// セーブ、またはセーブ後の永続データの書き込みを行う前に通知
		Subject<GameSaveData> onBeforeSaveGameData = new Subject<GameSaveData>();
		public IObservable<GameSaveData> OnBeforeSaveGameData => onBeforeSaveGameData;

		// セーブデータのロード後に通知
		Subject<Unit> onAfterSavedataLoaded = new Subject<Unit>();
		public IObservable<Unit> OnAfterSavedataLoaded => onAfterSavedataLoaded;

		// 最初からの場合の通知
		Subject<Unit> onNewGameStarted = new Subject<Unit>();
		public IObservable<Unit> OnNewGameStarted => onNewGameStarted;

		// 作業用メモリ
		byte[] workMemory = new byte[WorkMemorySize];

		/// <summary>
		/// 初期化(ゲーム起動後にしかできない処理はここで)
		/// </summary>
		public void Initialize()
		{
			// Calling this again replaces every slot info object, which loses any loaded
			// summaries, and it also resets the save data through saveDataSetter.
			SavefileService.Initialize();
			for (var fileNo = 0; fileNo < SaveFileCount; ++fileNo)
			{
				fileInfos[fileNo] = new SaveDataFileInfo(fileNo);
			}
			saveDataSetter.Reset(startSetting);
		}
        
		/// <summary>
		/// 新規データ
		/// </summary>
		public void NewGame()
		{
			// Marked dirty so that a following Save(true) writes the fresh settings instead of
			// skipping them.
			isDirtySystemSaveData = true;
			
			saveDataSetter.Reset(startSetting);

			// Listeners get the same result type as a real load, marked successful, followed by
			// the after-load and new-game notifications in that order.
			var result = new GameLoadResult();
			result.Success = true; //ロード成功(新規なので)
			result.GameSave = saveDataSetter.GameSave;
			result.SystemSave = saveDataSetter.SystemSave;

			onSavedataLoaded.OnNext(result);
			onAfterSavedataLoaded.OnNext(Unit.Default);
			onNewGameStarted.OnNext(Unit.Default);
			
			// 時刻計測を更新しておく
			ElapsedTimeManager.Instance.ResetStartTime();
		}

		/// <summary>
		/// セーブ処理
		/// </summary>
		public bool Save(bool isCheckDirtySystemSaveData = false)
		{
			// 処理中は中断
			if (Busying) return false;

			// システム系セーブデータがdirtyでないなら終了
			if (isCheckDirtySystemSaveData && !IsDirtySystemSaveData)
			{
				// Returns true even though nothing was written. False means only that another
				// operation is running; the write outcome arrives later through OnSavedataSaved.
				return true;
			}
			
			// 事前セットアップ
			if (!SavefileService.initialized)
			{
				Initialize();
			}

			// セーブ処理開始
			saving = true;
			screenService.AutoSaveNotice.Show();

			// セーブデータへの書き込み等の事前準備
			ApplyData();
			// The summary is built after ApplyData so that it carries the play time ApplyData has
			// just added.
			var summary = new SummarySaveData();
			summary.ApplyData(saveDataSetter.SystemSave, saveDataSetter.GameSave);

			// データをセーブ用に整形
			var jsonSaveData = new JsonSaveData();
			jsonSaveData.summaryJson = SavedataUtility.ToJson(summary);
			jsonSaveData.systemJson = SavedataUtility.ToJson(saveDataSetter.SystemSave);
			jsonSaveData.gameJson = SavedataUtility.ToJson(saveDataSetter.GameSave);
			var result = new GameSaveResult();
			result.Success = true;
			// The slot is captured now; changing SaveFileNumber during the write does not affect the
			// file name used.
			result.FileNo = SaveFileNumber;

			// 書き込みサウンド通知
			SavefileWriter.NotificationWriteStart();

			// Returns before the file is written, and the saving flag stays set until one second
			// after PostSave runs.
			StartSave(jsonSaveData, result);
			return true;
		}

		/// <summary>
		/// セーブファイル概要情報のロード
		/// </summary>
		/// <returns></returns>
		public bool LoadSummaries()
		{
			// 処理中は中断
			if (Busying) return false;

			loadingSummaries = true;
			StartLoadSummaries();
			return true;
		}
		public void ApplyLoadSummary(int saveFileNo, bool exists, string summaryJson)
		{
			// Runs once per slot on the captured context. A slot counts as broken both when its
			// summary JSON fails to parse and when no JSON was read, which includes a missing
			// file, so Loadable needs the file to exist and its summary to have parsed.
			FileInfos[saveFileNo].Exists = exists;
			if (!string.IsNullOrEmpty(summaryJson) & exists)
			{
				try
				{
					JsonUtility.FromJsonOverwrite(summaryJson, FileInfos[saveFileNo].Summary);
					FileInfos[saveFileNo].Broken = false;
				}
				catch (Exception e)
				{
					FileInfos[saveFileNo].Broken = true;
					Debug.LogError(e.Message);
				}
			}
			else
			{
				FileInfos[saveFileNo].Broken = true;
			}
			onSummaryLoaded.OnNext(FileInfos[saveFileNo]);
		}

		/// <summary>
		/// ロード処理
		/// </summary>
		public bool Load()
		{
			// 処理中は中断
			if (Busying) return false;

			loading = true;
			var result = new GameLoadResult();
			// Starts out successful, and each later step can only turn it false; PostLoad then
			// handles either outcome.
			result.Success = true;

			StartLoad(result);
			return true;
		}

		/// <summary>
		/// セーブデータ削除
		/// </summary>
		/// <returns></returns>
		public bool Delete()
		{
			// 処理中は中断
			if (Busying) return false;

			deleting = true;

			var result = new GameDeleteResult();
			result.Success = true;
			result.FileNo = SaveFileNumber;

			StartDelete(result);
			return true;
		}

		/// <summary>
		/// セーブファイルの番号をセットする
		/// </summary>
		/// <param name="number">セーブファイルの番号</param>
		public void SetSaveFileNumber(int number)
		{
			saveFileNumber = number;
		}

		/// <summary>
		/// セーブ時の直前
		/// </summary>
		private void ApplyData()
		{
			// Adds the play time since the last measurement into the system data, then notifies
			// subscribers with each object before it is serialized.
			saveDataSetter.SystemSave.ApplyData();
			saveDataSetter.GameSave.ApplyData();

			onBeforeSaveSystemData.OnNext(saveDataSetter.SystemSave);
			onBeforeSaveGameData.OnNext(saveDataSetter.GameSave);
		}

		/// <summary>
		/// データセーブ後の処理
		/// </summary>
		/// <param name="result"></param>
		private void PostSave(GameSaveResult result, string summaryJson)
		{
			SavefileWriter.NotificationWriteEnd();

			screenService.AutoSaveNotice.Hide();

			if (result.Success)
			{
				// On success the slot's info is refreshed from the summary JSON just written, so
				// the slot list is current without rereading the file.
				JsonUtility.FromJsonOverwrite(summaryJson, FileInfos[result.FileNo].Summary);
				FileInfos[result.FileNo].Exists = true;
				FileInfos[result.FileNo].Broken = false;
			}

			// Cleared only when the write succeeded.
			if (result.Success) isDirtySystemSaveData = false;
			onSavedataSaved.OnNext(result);
			var d = new SingleAssignmentDisposable();
			// Saving stays true for one more second of unscaled time, so Busying keeps rejecting
			// new operations during that gap.
			d.Disposable = Observable.Timer(System.TimeSpan.FromSeconds(1f), Scheduler.MainThreadIgnoreTimeScale).Subscribe(_ =>
			{
				saving = false;
				d.Dispose();
			});
		}

		/// <summary>
		/// データロード後の処理
		/// </summary>
		/// <param name="result"></param>
		private void PostLoad(GameLoadResult result)
		{
			// A failed load has no data of its own, so it hands on the holder's data, as a new game
			// does, instead of nulls.
			if (!result.Success)
			{
				result.SystemSave = saveDataSetter.SystemSave;
				result.GameSave = saveDataSetter.GameSave;
			}
			// On success these are the very objects LoadFromJson filled, so the holder keeps the
			// same instances.
			saveDataSetter.Overwrite(result.SystemSave, result.GameSave);
			
			// Loading is cleared before the notifications, so a listener can start another
			// operation from its handler.
			loading = false;
			onSavedataLoaded.OnNext(result);
			onAfterSavedataLoaded.OnNext(Unit.Default);

			// 時刻計測を更新しておく
			if (!ElapsedTimeManager.IsNullInstance)
			{
				ElapsedTimeManager.Instance.ResetStartTime();
			}
		}

		private void PostLoadSummaries()
		{
			loadingSummaries = false;
			onAllSummariesLoaded.OnNext(Unit.Default);
		}

		private void PostDelete(GameDeleteResult result)
		{
			deleting = false;
			// Resets the info of the currently selected slot, so it no longer counts as loadable.
			fileInfos[SaveFileNumber].OnDeleted();
			onSavedataDeleted.OnNext(result);
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				ApplyData();
			}
			else
			{
				ElapsedTimeManager.Instance.ResetStartTime();
			}
		}

		private string SaveFileName => GetSaveFileName(SaveFileNumber);
		private string GetSaveFileName(int fileNumber)
		{
			// Two-digit file names per slot; for example, slot 1 gives save01.dat.
			return string.Format("save{0:D2}.dat", fileNumber);
		}

		private void StartSave(JsonSaveData jsonSaveData, GameSaveResult result)
		{
			// Captured on the calling thread so the finishing step runs there. Save must therefore
			// be called where SynchronizationContext.Current is set, such as Unity's main thread.
			SynchronizationContext context = SynchronizationContext.Current;
			Task.Run(() =>
			{
				try
				{
					// Any exception, including a buffer too small for the JSON, becomes a failed
					// result instead of escaping the task.
					var writtenMemorySize = SaveLoadDetail.MakeSaveDataMemory(workMemory, jsonSaveData);
					SavefileWriter.Write(GetSaveFileName(result.FileNo), workMemory, writtenMemorySize);
				}
				catch (Exception e)
				{
					Debug.LogError(e.Message);
					result.Success = false;
					result.ErrorMessage = e.Message;
				}
				context.Post(state =>
				{
					PostSave(result, jsonSaveData.summaryJson);
				}, null);
			});
		}
		private void StartLoadSummaries()
		{
			SynchronizationContext context = SynchronizationContext.Current;
			Task.Run(() =>
			{
				for (var fileNo = 0; fileNo < SaveLoadEvent.SaveFileCount; ++fileNo)
				{
					var summaryJson = "";
					var exists = false;
					// The buffer is cleared for each slot, so a short read leaves zeros instead of
					// bytes left over from a previous slot or save.
					Array.Clear(workMemory, 0, WorkMemorySize);
					try
					{
						var fileName = GetSaveFileName(fileNo);
						if (SavefileService.Exists(fileName))
						{
							exists = true;
							SavefileReader.Read(workMemory, fileName, SaveLoadEvent.SummaryReadSize);
							summaryJson = SaveLoadDetail.BinaryToSummaryJson(workMemory);
						}
					}
					catch (Exception e)
					{
						// A read or parse failure leaves summaryJson empty, which ApplyLoadSummary
						// records as broken; exists stays true if the file was found.
						Debug.LogError(e.Message);
					}
					// Copied to a local so each posted callback keeps its own slot number. The
					// for-loop variable is shared and has moved on by the time the callbacks run.
					int no = fileNo;
					context.Post(state =>
					{
						ApplyLoadSummary(no, exists, summaryJson);
					}, null);
				}
				context.Post(state =>
				{
					PostLoadSummaries();
				}, null);
			});
		}
		private void StartLoad(GameLoadResult result)
		{
			JsonSaveData loadDataJson = null;
			SynchronizationContext context = SynchronizationContext.Current;

			Task.Run(() =>
			{
				// Reading and decoding run off the main thread, while applying the JSON to the
				// save objects is posted back, so those objects are changed only on the captured
				// context.
				var loadedBinary = SaveLoadDetail.ReadSaveData(SaveFileName, result);
				if (result.Success)
				{
					// Left null after a read failure, and LoadFromJson then returns at its first
					// check without using it.
					loadDataJson = SaveLoadDetail.BinaryToLoadDataJson(loadedBinary, result);
				}

				context.Post(state =>
				{
					SaveLoadDetail.LoadFromJson(loadDataJson,
						saveDataSetter.GameSave, saveDataSetter.SystemSave, result);
					PostLoad(result);
				}, null);
			});
		}
		private void StartDelete(GameDeleteResult result)
		{
			SynchronizationContext context = SynchronizationContext.Current;
			Task.Run(() =>
			{
				try
				{
					// SaveFileName is read here on the worker thread, so it uses the slot selected
					// at that moment.
					SavefileDeleter.Delete(SaveFileName);
					result.Success = true;
				}
				catch (Exception e)
				{
					result.Success = false;
					result.ErrorMessage = e.Message;
					Debug.LogError(e.Message);
				}

				context.Post(state =>
				{
					PostDelete(result);
				}, null);
			});
		}
	}
}
