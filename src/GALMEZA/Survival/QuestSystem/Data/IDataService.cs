/*
 * Abstracts loading of quest and quest-giver configurations: Load fills both ref collections, then
 * signals through completeCallback.
 */
using System;
using System.Collections.ObjectModel;
using GALMEZA.Survival.QuestSystem.Configuration;

namespace GALMEZA.Survival.QuestSystem.Data
{
    public interface IDataService
    {
        void Load(ref ReadOnlyCollection<QuestConfig> configurationList, ref ReadOnlyCollection<QuestGiverConfig> questGivers, Action completeCallback);
    }
}
