/*
 * Changes the background sprite when QuestionManager raises a theme change, and keeps at most one
 * of the Screens array active at a time.
 */
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class GameInterface : SingletonMono<GameInterface>
{
    public Image background;

    public GameObject[] Screens;

    private void OnEnable()
    {
        QuestionManager.OnThemeChange += ChangeBackground;
    }

    private void OnDisable()
    {
        QuestionManager.OnThemeChange -= ChangeBackground;
    }

    private void ChangeBackground(QuestionManager.Themes theme)
    {
        // Loads from Resources/Backgrounds/ followed by the enum name, e.g. Backgrounds/Skyrim.
        background.sprite = Resources.Load<Sprite>("Backgrounds/" + theme);
    }

    public void SetActive(GameObject screen)
    {
        for (int i = 0; i < Screens.Length; i++)
        {
            // A screen that is not in the array leaves every screen inactive.
            Screens[i].SetActive(screen == Screens[i]);
        }
    }

    public void SetActive(int index)
    {
        SetActive(Screens[index]);
    }
}
