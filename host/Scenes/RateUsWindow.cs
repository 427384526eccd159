/*
 * Builds the rate-us window in code: a canvas carrying RateUsUIController, a question text, and
 * Yes, No and Later buttons wired to Btn_Yes, Btn_No and Btn_Later.
 */
using GALMEZA.Survival.UI.RateUs;

namespace Host
{
    /// <summary>RateUsWindow, loaded over the game by RateUsManager: Yes, No and Later.</summary>
    public static class RateUsWindow
    {
        public static void Build()
        {
            var window = Make.Canvas("RateUs").gameObject.AddComponent<RateUsUIController>();
            Make.Text("Question", window.transform, "Do you like the game? Rate us!");
            Make.Button("Yes", window.transform, window.Btn_Yes);
            Make.Button("No", window.transform, window.Btn_No);
            Make.Button("Later", window.transform, window.Btn_Later);
        }
    }
}
