/*
 * Both Log overloads have empty bodies, so calls compile but print nothing, though arguments are
 * still built at each call.
 */
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.QuestSystem.Configuration;
using GALMEZA.Survival.QuestSystem.Observers;
using GALMEZA.Survival.QuestSystem.Rewards;

public static class QuestHelper
{
	public static void Log(string msg)
	{
	}

	public static void Log(string msg,params object[] args)
	{
	}
}
