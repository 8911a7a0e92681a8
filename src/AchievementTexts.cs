/*
 * A ScriptableObject holding the achievement text table: one serializable row per achievement,
 * with an ID, a description, Japanese text and English text.
 */
using System.Collections.Generic;
using UnityEngine;
using Gardador.SBW;

[ExcelAsset]
public class AchievementTexts : ScriptableObject
{
	public List<AchievementTextsExcelRow> achievement = new List<AchievementTextsExcelRow>();
}

[System.Serializable]
public class AchievementTextsExcelRow
{
	public string id;
	public string description;
	public string ja;
	public string en;
}
