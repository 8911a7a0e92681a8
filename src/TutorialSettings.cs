/*
 * Defines the tutorial data model: row types for four spreadsheet sheets held by
 * TutorialSettingsExcelTable, and the serialized tutorial steps. TutorialData is the abstract
 * base, and its Type tells Message, KeyGuide, Dialog and None apart. TutorialDataSet groups an
 * ordered list of these entries under a tutorial name, and TutorialSettings holds those sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
	[Serializable]
	public class KeyGuideTutorialExcelRow
	{
		public string id;
		public string messageKey;
		public KeyGuideButtonType buttonType;
		public TutorialActionType actionType;
	}
	[Serializable]
	public class MessageTutorialExcelRow
	{
		public string id;
		public string messageKey;
		public string speakerID;
	}

	[Serializable]
	public class TipsDialogTutorialExcelRow
	{
		public string id;
		public string dialogKey;
	}

	/// <summary>
	/// A TutorialSet row pairs a tutorial name with an id, and the rows of the other sheets also
	/// carry an id.
	/// </summary>
	[Serializable]
	public class TutorialSetExcelRow
	{
		public string tutorialName;
		public string id;
	}

	[ExcelAsset]
	public class TutorialSettingsExcelTable : ScriptableObject
	{
		public List<TutorialSetExcelRow> TutorialSet = new List<TutorialSetExcelRow>();
		public List<MessageTutorialExcelRow> MessageTutorial = new List<MessageTutorialExcelRow>();
		public List<KeyGuideTutorialExcelRow> KeyGuideTutorial = new List<KeyGuideTutorialExcelRow>();
		public List<TipsDialogTutorialExcelRow> TipsDialogTutorial = new List<TipsDialogTutorialExcelRow>();
	}


	[Serializable]
	public abstract class TutorialData
	{
		/// <summary>
		/// None is the type of StopTutorialData, which has no fields of its own.
		/// </summary>
		public enum TutorialType
		{
			None,
			Message,
			KeyGuide,
			Dialog
		}
		/// <summary>
		/// Each subclass returns a fixed value, so callers can switch on Type and cast to the
		/// matching subclass to read its fields.
		/// </summary>
		public abstract TutorialType Type { get; }
	}

	[Serializable]
	public class StopTutorialData : TutorialData
	{
		public override TutorialType Type => TutorialType.None;
	}

	[Serializable]
	public class MessageTutorialData : TutorialData
	{
		[SerializeField] string messageKey;
		[SerializeField] string speakerID;
		
		public override TutorialType Type => TutorialType.Message;
		public string MessageKey => messageKey;
		public string SpeakerID => speakerID;
		/// <summary>
		/// Fields are set only through the constructor and are exposed read-only.
		/// </summary>
		public MessageTutorialData(string messageKey, string speakerID)
		{
			this.messageKey = messageKey;
			this.speakerID = speakerID;
		}
	}
	
	[Serializable]
	public class KeyGuideTutorialData : TutorialData
	{
		[SerializeField] string messageKey;
		[SerializeField] KeyGuideButtonType buttonType;
		[SerializeField] TutorialActionType actionType;

		public override TutorialType Type => TutorialType.KeyGuide;
		public string MessageKey => messageKey;
		public KeyGuideButtonType ButtonType => buttonType;
		public TutorialActionType ActionType => actionType;
		public KeyGuideTutorialData(string messageKey, KeyGuideButtonType buttonType, TutorialActionType actionType)
		{
			this.messageKey = messageKey;
			this.buttonType = buttonType;
			this.actionType = actionType;
		}
	}

	[Serializable]
	public class TipsDialogTutorialData : TutorialData
	{
		[SerializeField] string dialogKey;
		public override TutorialType Type => TutorialType.Dialog;
		public string DialogKey => dialogKey;

		public TipsDialogTutorialData(string dialogKey)
		{
			this.dialogKey = dialogKey;
		}
	}

	[Serializable]
	public class TutorialDataSet
	{
		public string TutorialName => tutorialName;
		/// <summary>
		/// The list is returned directly, so a caller that changes it changes the set's data.
		/// </summary>
		public List<TutorialData> TutorialData => tutorialData;

		[SerializeField] string tutorialName;
		/// <summary>
		/// SerializeReference lets Unity store each element's concrete subclass, so Message,
		/// KeyGuide, TipsDialog and Stop entries keep their own fields in one list. A plain
		/// serialized list of the abstract type would not keep them.
		/// </summary>
		[SerializeReference] List<TutorialData> tutorialData = new List<TutorialData>();
		
		public TutorialDataSet(string tutorialName)
		{
			this.tutorialName = tutorialName;
		}
	}

	[CreateAssetMenu(menuName = "SnowBros/Settings/Tutorial")]
	public class TutorialSettings : ScriptableObject, ITutorialSettings
	{
		[SerializeField] List<TutorialDataSet> tutorialDataSet;
		/// <summary>
		/// Returns the serialized list itself, not a copy.
		/// </summary>
		public List<TutorialDataSet> TutorialDataSet => tutorialDataSet;

		[SerializeField] TutorialSettingsExcelTable tutorialSettingsExcelTable;
	}
}
