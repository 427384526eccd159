/*
 * Pairs a handler-ID setup contract, with an optional int predicate, and enable, disable, save and
 * load hooks.
 */
using System;

namespace GALMEZA.Survival.SaveLoadModule
{

	public interface IInstanceSave
	{
		int HandlerId { get; set; }
		void InitializeHandler(Predicate<int> extraPredicate = null);
	}
	
	public interface ISaveObject
	{
		void OnEnable();
		void OnDisable();

		void OnSaveHandler(int id);
        void OnLoadHandler(int id);
	}
}
