using GALMEZA.Survival.QuestSystem.Tests;
using Zenject;

namespace Host
{
    /// <summary>questTest, loaded over GameScene by QUEST_UTIL: the quest tester, injected from the game's context.</summary>
    public static class QuestTest
    {
        public const string Name = "questTest";

        public static void Build()
        {
            Make.Component<SceneContext>("SceneContext");
            Make.Set(Make.Component<QuestTester>("QuestTester"), "_questID", 501);
        }
    }
}
