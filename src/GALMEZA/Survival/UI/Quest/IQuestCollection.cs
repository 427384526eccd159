/*
 * Implementers expose their quest units through GetCollection as a List.
 */
using System.Collections.Generic;
using GALMEZA.Survival.QuestSystem;

namespace GALMEZA.Survival.UI.Quest
{
	public interface IQuestCollection
	{
		List<QuestUnit> GetCollection();
	}
}
