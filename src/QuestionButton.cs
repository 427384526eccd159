using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button of the quiz lists: a theme button opens that theme's questions, a question button opens
/// the question. A question whose answer was shown can't be picked again.
/// </summary>
public class QuestionButton : MonoBehaviour
{
    private const int QUESTIONS_SCREEN = 1;
    private const int QUESTION_SCREEN = 2;

    [SerializeField] private Text _label;
    [SerializeField] private Button _button;

    private string _theme;
    private QuestionStruct _question;

    public void Init(string theme)
    {
        _theme = theme;
        _question = null;
        SetView(theme, true);
    }

    public void InitQuestion(QuestionStruct question)
    {
        _theme = null;
        _question = question;
        SetView(question.Cost.ToString(), !question.IsShowed);
    }

    /// <summary>
    /// Bound to the button's click.
    /// </summary>
    public void BtnSelect()
    {
        if (_question != null)
        {
            QuestionManager.Instance.InitQuestion(_question);
            GameInterface.Instance.SetActive(QUESTION_SCREEN);
            return;
        }

        QuestionManager.Instance.SetTheme(_theme);
        QuestionManager.Instance.InitQuestions(new QuestionStruct { Theme = _theme });
        GameInterface.Instance.SetActive(QUESTIONS_SCREEN);
    }

    private void SetView(string text, bool interactable)
    {
        if (_label)
        {
            _label.text = text;
        }
        if (_button)
        {
            _button.interactable = interactable;
        }
    }
}
