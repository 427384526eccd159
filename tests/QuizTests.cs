/*
 * Plays QuizScene through TestHost. Picking the second theme lists its questions, and tapping a
 * question shows its text. ShowAnswer replaces that text with the answer. After Back, the same
 * question's button can no longer be tapped, so each question can be answered only once. All steps
 * run in one Play call, and the asserts search its combined output.
 */
using Host;
using Xunit;

namespace Game.Tests
{
    public class QuizTests
    {
        [Fact]
        public void PlayerPicksThemeAndQuestionThenSeesAnswerOnce()
        {
            using (var host = new TestHost(QuizScene.Name))
            {
                var printed = host.Play("tap Canvas/Quiz/Themes/QuestionButton(Clone)#2", "show Canvas/Quiz/Questions",
                    "tap Canvas/Quiz/Questions/QuestionButton(Clone)", "show Canvas/Quiz/Question/Text",
                    "tap Canvas/Quiz/Question/ShowAnswer", "show Canvas/Quiz/Question/Text",
                    "tap Canvas/Quiz/Question/Back", "tap Canvas/Quiz/Themes/QuestionButton(Clone)#2",
                    "tap Canvas/Quiz/Questions/QuestionButton(Clone)");

                Assert.Contains("QuestionButton(Clone)/Text: 200", printed);
                Assert.Contains("Question/Text: What do you shout to push enemies away?", printed);
                Assert.Contains("Question/Text: Unrelenting Force", printed);
                Assert.Contains("QuestionButton(Clone) is not interactable", printed);
            }
        }
    }
}
