/*
 * Unity component that gets a data service from Zenject and loads quest configs into its two
 * public collections as soon as it is injected, announcing completion through OnConfigsLoaded.
 * With DummyDataService the event fires inside Construct, so handlers added after injection miss
 * it and must read Configuration directly or call Load again.
 */
using Newtonsoft.Json;
using GALMEZA.Survival.QuestSystem.Configuration;
using GALMEZA.Survival.QuestSystem.Data;
using UnityEngine;
using Zenject;
using System;
using System.Collections.ObjectModel;

namespace GALMEZA.Survival.QuestSystem.Data
{
    public class QuestDataController : MonoBehaviour
    {
        public event Action OnConfigsLoaded;

        public ReadOnlyCollection<QuestConfig> Configuration;
        public ReadOnlyCollection<QuestGiverConfig> QuestGivers;

        IDataService _dataService;

        [Inject]
        void Construct(IDataService service)
        {
            _dataService = service;
            Load();
        }

        public void Load()
        {
            // Calling Load before injection does nothing.
            if (_dataService != null)
            {
                // The fields are passed by ref, so the service writes its results straight into
                // them.
                _dataService.Load(ref Configuration, ref QuestGivers, RaiseOnConfigsLoaded);
            }
        }

        void RaiseOnConfigsLoaded()
        {
            if (OnConfigsLoaded != null)
            {
                OnConfigsLoaded();
            }
        }
    }
}
