/*
 * Static helpers for the byte and JSON steps of saving and loading one slot file. A file holds
 * three tagged string chunks, SUMM, SYST and GAME, written in that order, each with the encrypt
 * option. A full load reads SYST and GAME, while the slot list reads only SUMM. The load helpers
 * log failures and record them on the passed GameLoadResult instead of throwing, so each later
 * step checks result.Success.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace Gardador.SBW
{
	/// <summary>
	/// セーブデータのファイル読み込み関係
	/// </summary>
	public class SaveLoadDetail
	{
		/// <summary>
		/// セーブファイルからデータを取得
		/// </summary>
		public static byte[] ReadSaveData(string fileName, GameLoadResult result)
		{
			// This stays null when the read fails, so callers must check result.Success before
			// using the returned array.
			var binary = default(byte[]);
			try
			{
				binary = SavefileReader.Read(fileName);
			}
			catch (FileNotFoundException e)
			{
				Debug.LogError(e.Message);
				// A missing file gets its own error code; every other read failure counts as a
				// broken file.
				result.Error = GameLoadResult.LoadError.FileNotFind;
				result.Success = false;
			}
			catch (System.Exception e)
			{
				Debug.LogError(e.Message);
				result.Error = GameLoadResult.LoadError.FileBroken;
				result.Success = false;
			}
			return binary;
		}

		/// <summary>
		/// ゲームからメモリへデータを変換
		/// </summary>
		public static long MakeSaveDataMemory(byte[] writeTargetMemory, JsonSaveData jsonSaveData)
		{
			var writtenMemorySize = (long)0;
			// A MemoryStream over an existing array cannot grow, so JSON larger than the buffer
			// makes a write throw, and the save task reports that as a failed save.
			using (var ms = new MemoryStream(writeTargetMemory))
			using (var bw = new BinaryWriter(ms, Encoding.UTF8))
			{
				// SUMM must stay first, because the slot list reads only the first SummaryReadSize
				// bytes of each file and looks for it there.
				SaveDataChunk.WriteString(bw, "SUMM", 0, jsonSaveData.summaryJson, SaveDataChunk.Option.Encrypt);
				SaveDataChunk.WriteString(bw, "SYST", 0, jsonSaveData.systemJson, SaveDataChunk.Option.Encrypt);
				SaveDataChunk.WriteString(bw, "GAME", 0, jsonSaveData.gameJson, SaveDataChunk.Option.Encrypt);

				// The stream position after the last chunk is the number of bytes used in the
				// buffer, and it is passed on as the length to write.
				writtenMemorySize = ms.Position;
			}
			return writtenMemorySize;
		}

		/// <summary>
		/// BinaryメモリをJson文字列に変換
		/// </summary>
		public static JsonSaveData BinaryToLoadDataJson(byte[] loadBinary, GameLoadResult result)
		{
			var jsonSaveData = new JsonSaveData();
			try
			{
				using (var ms = new MemoryStream(loadBinary))
				using (var br = new BinaryReader(ms, Encoding.UTF8))
				{
					jsonSaveData.systemJson = SaveDataChunk.ReadString(br, "SYST");
					jsonSaveData.gameJson = SaveDataChunk.ReadString(br, "GAME");
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError(e.Message);
				result.Error = GameLoadResult.LoadError.FileBroken;
				result.Success = false;
			}
			return jsonSaveData;
		}

		/// <summary>
		/// Jsonデータからセーブデータに読み込み
		/// </summary>
		/// <param name="jsonSaveData">Jsonデータ</param>
		/// <param name="gameSaveData">Jsonから読み込んだデータでオーバーライド</param>
		/// <param name="systemSaveData">Jsonから読み込んだデータでオーバーライド</param>
		/// <param name="result">読み込みに成功したら、読み込んだデータを入れる</param>
		public static void LoadFromJson(JsonSaveData jsonSaveData,
			GameSaveData gameSaveData, SystemSaveData systemSaveData, GameLoadResult result)
		{
			if(!result.Success)
			{
				return;
			}

			// A null object or an empty string fails the load without setting an Error code,
			// unlike the exception path below.
			if (jsonSaveData == null)
			{
				result.Success = false;
				return;
			}
			if (string.IsNullOrEmpty(jsonSaveData.systemJson) || string.IsNullOrEmpty(jsonSaveData.gameJson))
			{
				result.Success = false;
				return;
			}
			try
			{
				// Both objects are filled in place, so the caller's existing instances receive the
				// loaded values, and fields absent from the JSON keep their current values.
				JsonUtility.FromJsonOverwrite(jsonSaveData.systemJson, systemSaveData);
				JsonUtility.FromJsonOverwrite(jsonSaveData.gameJson, gameSaveData);

				result.SystemSave = systemSaveData;
				result.GameSave = gameSaveData;
			}
			catch (System.Exception e)
			{
				Debug.LogError(e.Message);
				result.Error = GameLoadResult.LoadError.FileBroken;
				result.Success = false;
			}
		}

		/// <summary>
		/// BinaryメモリをJson文字列に変換
		/// </summary>
		public static string BinaryToSummaryJson(byte[] summaryBinary)
		{
			string summaryJson = "";
			using (var ms = new MemoryStream(summaryBinary))
			using (var br = new BinaryReader(ms, Encoding.UTF8))
			{
				summaryJson = SaveDataChunk.ReadString(br, "SUMM");
			}
			return summaryJson;
		}
	}

	/// <summary>
	/// Jsonへ変換したセーブデータ
	/// </summary>
	public class JsonSaveData
	{
		public string summaryJson;
		public string systemJson;
		public string gameJson;
	}
}
