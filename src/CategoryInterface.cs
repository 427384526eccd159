/*
 * Rebuilds the theme list: it first returns the buttons already under ThemesRoot to the shared
 * pool, then spawns one QuestionButton for each string and initialises it with that string.
 */
using System.Collections.Generic;
using GALMEZA.Patterns;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using UnityEngine;

public class CategoryInterface : SingletonMono<CategoryInterface>
{
    public Transform ThemesRoot;

    public void InitThemes(GameObject questionButtonPrefab, IEnumerable<string> _questions)
    {
        AutoSingletonMonoBehaviour<SmartPool>.Instance.DespawnAll(ThemesRoot);
        foreach (var question in _questions)
        {
            AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(questionButtonPrefab, ThemesRoot, Vector3.one)
                .GetComponent<QuestionButton>().Init(question);
        }
    }
}
