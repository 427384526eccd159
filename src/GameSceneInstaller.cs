/*
 * Binds scene-wide services in Zenject: one eagerly created EventAggregator, five signal types,
 * and, optionally, a save observer.
 */
using System;
using Zenject;
using UnityEngine;
using SaveSystem;
using SaveSystem.Observers;

public class GameSceneInstaller : MonoInstaller<GameSceneInstaller>
{
	[Header("Initialize Game Events")]
	[SerializeField]
	private bool _installSave;

	public override void InstallBindings()
	{
		Container.Bind<EventAggregator>().AsSingle().NonLazy();
		InstallEvents();

		// Save observers are installed only when _installSave is ticked in the inspector.
		if(_installSave)
		{
			InstallSaveObservers();
		}
	}

	private void InstallEvents()
	{
		Container.DeclareSignal<CraftSignal>();
		Container.DeclareSignal<PlayerSignal>();
		Container.DeclareSignal<EventAggregatorSignal>();
		Container.DeclareSignal<InventorySignal>();		
		Container.DeclareSignal<AttackSignal>();	
	}

	private void InstallSaveObservers()
	{
		Container.Bind<EventAggregatorObserver>().AsSingle().NonLazy();
		// With AsSingle, this IDisposable binding resolves to the same observer instance, so
		// Zenject disposes it when the container is torn down.
		Container.Bind<IDisposable>().To<EventAggregatorObserver>().AsSingle().NonLazy();
	}
}
