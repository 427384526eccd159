/*
 * Exposes a settable quest ID and a CheckTriggers call.
 */
namespace GALMEZA.Survival.QuestSystem.QuestGivers
{
	public interface IQuestGiver
	{
		int QuestID { get; set; }
        void CheckTriggers();
	}
}
