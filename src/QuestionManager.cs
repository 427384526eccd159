/*
 * Coordinates the quiz. Start shows screen 0 and fills the category list with the distinct Theme
 * values from the Questions.db table. Picking a question forwards every record sharing its Theme
 * to the question list, or the single question to the panel. Revealed questions are written back
 * through the cache.
 */
using System;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Servicies.Database;
using UnityEngine;

public class QuestionManager : SingletonMono<QuestionManager>
{
	/// <summary>
	/// Starts with an empty handler, so raising it needs no null check.
	/// </summary>
	public static event Action<Themes> OnThemeChange = theme => { };
	
	public GameObject QuestionButtonPrefab;
	
	private static readonly UltimateDataService QuestionsUltimateData = new UltimateDataService("Questions.db");
	
	public void SetShowed(QuestionStruct question)
	{
		QuestionsUltimateData.InsertOrReplaceCache(question);
	}

	public void Start()
	{
		GameInterface.Instance.SetActive(0);
		CategoryInterface.Instance.InitThemes(
			Instance.QuestionButtonPrefab,
			QuestionsUltimateData.Table<QuestionStruct>().Select(x => x.Theme).Distinct());
	}
	
	public void InitQuestions(QuestionStruct questionTheme)
	{
		QuestionsInterface.Instance.InitQuestions(
			questionTheme,
			QuestionButtonPrefab,
			QuestionsUltimateData.GetRecords<QuestionStruct, QuestionStruct>(x => x.Theme == questionTheme.Theme));
	}
	
	public void InitQuestion(QuestionStruct question)
	{
		QuestionPanel.Instance.InitQuestion(question);
	}

	public void SetTheme(string num)
	{
		// Parses by enum name, e.g. "Warcraft"; Enum.Parse also accepts a numeric string and
		// throws on unknown text.
		OnThemeChange(num.StringToEnum<Themes>());
	}

	public void SetTheme(Themes theme)
	{
		OnThemeChange(theme);
	}
	
	public enum Themes : byte
	{
		HarryPotter,
		Warcraft,
		TheLordOfTheRings,
		Skyrim,
		DarkSouls
	}
}
