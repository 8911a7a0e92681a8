/*
 * Holds player settings and total play time, saved as the SYST chunk. Reset sets the new-data
 * defaults: full volumes, normal difficulty, controller type A and empty locale codes. ApplyData
 * runs before each save; it adds the play time measured since the last call, capped at 99:59:00,
 * and then calls ResetStartTime. The setters store values as given, without range checks.
 */
using UnityEngine;

namespace Gardador.SBW
{
	/// <summary>
	/// システム上のセーブデータ
	/// </summary>
	[System.Serializable]
	public class SystemSaveData
	{
		/// <summary>
		/// セーブデータのバージョン
		/// </summary>
		[SerializeField] string version;
		public string Version => version;

		/// <summary>
		/// プレイ時間(秒)
		/// </summary>
		[SerializeField] double playTime = 0;
		public double PlayTime => playTime;

		/// <summary>
		/// BGMの音量
		/// </summary>
		[SerializeField] float bgmVolume;
		public float BgmVolume => bgmVolume;

		/// <summary>
		/// SEの音量
		/// </summary>
		[SerializeField] float seVolume;
		public float SeVolume => seVolume;

		/// <summary>
		/// ボイスの音量
		/// </summary>
		[SerializeField] float voiceVolume;
		public float VoiceVolume => voiceVolume;

		/// <summary>
		/// 難易度
		/// </summary>
		[SerializeField] DifficultyType difficulty;
		public DifficultyType Difficulty => difficulty;

		/// <summary>
		/// 操作設定
		/// </summary>
		[SerializeField] ControllerOptionType controllerType;
		public ControllerOptionType ControllerType => controllerType;

		/// <summary>
		/// ローカライズしたテキストを表示する際に利用する言語情報の短縮名
		/// <br>
		/// LocaleIdentifier型は非serialize型なので代わりとなるstring型で設定し、主に表示の際に利用する
		/// </br>
		/// </summary>
		[SerializeField] string localeCode;
		public string LocaleCode => localeCode;
		
		/// <summary>
		/// ローカライズしたテキストを表示する際に利用する言語情報の短縮名
		/// <br>
		/// LocaleIdentifier型は非serialize型なので代わりとなるstring型で設定し、主に表示の際に利用する
		/// </br>
		/// </summary>
		[SerializeField] string voiceLocaleCode;
		public string VoiceLocaleCode => voiceLocaleCode;

		/// <summary>
		/// データをリセットする
		/// </summary>
		public void Reset()
		{
			version = "0.0.1";
			bgmVolume = 1f;
			seVolume = 1f;
			voiceVolume = 1f;
			playTime = 0;
			difficulty = DifficultyType.Normal;
			controllerType = ControllerOptionType.TypeA;
			localeCode = "";
			voiceLocaleCode = "";
		}

		/// <summary>
		/// セーブ時にデータを適応する
		/// 保持データの外部参照等で保持したままが具合が悪いものはここで代入する
		/// </summary>
		public void ApplyData()
		{
			// プレイ時間の記録
			float time = ElapsedTimeManager.Instance.GetTime();
			// The measured time is added and then ResetStartTime is called, so the next call
			// measures from this point.
			playTime += time;

			// プレイ時間の上限(99時間59分)
			int maxHour = 99;
			int maxMinute = 59;
			// 99 * 3600 + 59 * 60 = 359940 seconds. Any larger total is held at this cap, so
			// PlayTimeToString shows at most 99:59:00.
			int maxTime = maxHour * 60 * 60 + maxMinute * 60;
			playTime = System.Math.Min(playTime, (double)maxTime);
			ElapsedTimeManager.Instance.ResetStartTime();
		}

		public void SetBgmVolume(float volume)
		{
			// Like the other setters, this only changes memory; nothing reaches disk until the
			// next Save. Volumes are stored unclamped, and 1 is the Reset value.
			bgmVolume = volume;
		}
		public void SetSeVolume(float volume)
		{
			seVolume = volume;
		}
		public void SetVoiceVolume(float volume)
		{
			voiceVolume = volume;
		}
		public void SetDifficulty(DifficultyType value)
		{
			difficulty = value;
		}
		public void SetControllerOptionType(ControllerOptionType value)
		{
			controllerType = value;
		}

		/// <summary>
		/// ローカライズ言語を設定する
		/// </summary>
		/// <param name="code"></param>
		public void SetLocaleCode(string code)
		{
			localeCode = code;
		}
		
		/// <summary>
		/// ローカライズ(ボイス)言語を設定する
		/// </summary>
		/// <param name="code"></param>
		public void SetVoiceLocaleCode(string code)
		{
			voiceLocaleCode = code;
		}
	}
}
