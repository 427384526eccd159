/*
 * Shows one question's text; ShowAnswer swaps in the answer and saves that question as shown.
 */
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QuestionPanel : SingletonMono<QuestionPanel>
{
	public Text questionText;
	
	private QuestionStruct activeQuestion;
	
	public void ShowAnswer()
	{
		// The flag is set before SetShowed, so the saved record carries it.
		activeQuestion.IsShowed = true;
		QuestionManager.Instance.SetShowed(activeQuestion);
		questionText.text = activeQuestion.Answer;
	}

	public void InitQuestion(QuestionStruct question)
	{
		activeQuestion = question;
		questionText.text = question.Question;
	}
}
