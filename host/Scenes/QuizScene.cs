/*
 * Builds the quiz scene in code. It adds an optional ApplicationLicence, a canvas whose
 * GameInterface holds three screens (themes, questions and one question), and a QuestionManager
 * that is given the question-button prefab. The prefab is registered with Resources under
 * "Quiz/QuestionButton" and later loaded back from that path.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The quiz's own scene: themes, then a theme's questions, then a question and its answer.</summary>
    public static class QuizScene
    {
        public const string Name = "Quiz";

        public static void Build(bool withLicence)
        {
            if (withLicence)
            {
                Make.Component<ApplicationLicence>("ApplicationLicence");
            }
            Resources.RegisterPrefab("Quiz/QuestionButton", QuestionButtonPrefab);
            var canvas = Make.Canvas("Canvas").transform;
            var game = Make.Ui("Quiz", canvas).AddComponent<GameInterface>();
            game.background = Make.Image("Background", game.transform);
            var themes = Make.Ui("Themes", game.transform);
            var questions = Make.Ui("Questions", game.transform);
            var question = Make.Ui("Question", game.transform);
            // The array order sets the screen indexes, so SetActive(0) on the Back button returns
            // to Themes.
            game.Screens = new[] { themes, questions, question };
            themes.AddComponent<CategoryInterface>().ThemesRoot = themes.transform;
            questions.AddComponent<QuestionsInterface>().QuestionsRoot = questions.transform;
            var panel = question.AddComponent<QuestionPanel>();
            panel.questionText = Make.Text("Text", question.transform);
            Make.Button("ShowAnswer", question.transform, panel.ShowAnswer);
            Make.Button("Back", question.transform, () => game.SetActive(0));
            // This Load finds the prefab only because RegisterPrefab ran earlier in this Build.
            Make.Component<QuestionManager>("QuestionManager").QuestionButtonPrefab = Resources.Load<GameObject>("Quiz/QuestionButton");
        }

        private static GameObject QuestionButtonPrefab()
        {
            var button = Make.Button("QuestionButton", null);
            var script = button.gameObject.AddComponent<QuestionButton>();
            // The script's private _label is the button's child Text and _button is the button
            // itself. Clicks call BtnSelect.
            Make.Set(script, "_label", button.GetComponentInChildren<Text>());
            Make.Set(script, "_button", button);
            button.onClick.AddPersistentListener(script.BtnSelect);
            return button.gameObject;
        }
    }
}
