/*
 * Base class for cutscenes: subclasses implement running, pausing, resuming and stopping, and call
 * Complete to raise OnComplete.
 */
using System;
using GALMEZA.Patterns;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GALMEZA.Survival.Cutscenes
{
	public abstract class AbstractCutscene : MonoBehaviour {

		public event System.Action OnStart;
		public event System.Action OnComplete;
		public event System.Action OnPaused;
		public event System.Action OnResumed;

		public abstract void Run();
		public abstract void Run(object data);
		public abstract void Pause();
		public abstract void Resume();
		public abstract void Stop(bool callComplete);

		/// <summary>
		/// A subclass that overrides this must call base to raise OnComplete.
		/// </summary>
		protected virtual void Complete()
		{
			if (OnComplete != null)
			{
				OnComplete();
			}
		}
	}
}
