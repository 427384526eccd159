/*
 * Rebuilds the question buttons under QuestionsRoot by despawning all pooled children, then
 * spawning one button per question in ascending Cost order.
 */
using System.Linq;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Patterns;
using UnityEngine;

public class QuestionsInterface : SingletonMono<QuestionsInterface>
{
    public Transform QuestionsRoot;

    public void InitQuestions(QuestionStruct questionTheme, GameObject questionButtonPrefab, System.Collections.Generic.IEnumerable<QuestionStruct> questionsData)
    {
        AutoSingletonMonoBehaviour<SmartPool>.Instance.DespawnAll(QuestionsRoot);
        // OrderBy is stable, so questions with equal Cost keep their input order.
        foreach (var item in questionsData.OrderBy(x => x.Cost))
        {
            var question = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(questionButtonPrefab, QuestionsRoot, Vector3.one);
            question.GetComponent<QuestionButton>().InitQuestion(item);
        }
    }
}
