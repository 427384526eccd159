/*
 * Stores free-standing build pieces as SerialObject rows in the game database and respawns them
 * whenever SaveController raises OnLoad. The constructor subscribes LoadLocation, so each
 * constructed module adds one handler.
 */
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Patterns;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses.Build;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;
using System;
using System.Linq;
using SQLite4Unity3d;

namespace GALMEZA.Survival.Build {

	public class BuildSaveModule {

		public BuildSaveModule() {
			SaveController.OnLoad += LoadLocation;
		}
		
		~BuildSaveModule() {
			SaveController.OnLoad -= LoadLocation;
		}
		
		public void Initialize() {
		}
        
		public void Add(GameObject go, int instanceId) {
			// Drops the text from the first '(' on, so a spawned "Wall(Clone)" is saved as "Wall";
			// Remove derives the name the same way, so both build the same row.
			var buildName = go.name.Split('(')[0];
			var serialObject = new SerialObject(instanceId, buildName, go) ;
       
			DataBaseManager.GameDataBase.WriteSingle(serialObject, true);
		}
        
		public void Remove(GameObject go, int instanceId) {
			var buildName = go.name.Split('(')[0];
			var serialObject = new SerialObject(instanceId, buildName, go) ;
			DataBaseManager.GameDataBase.Delete(serialObject);
		}

		public bool HasObject(int instanceId) {
			return DataBaseManager.GameDataBase.Table<SerialObject>().Any( x => x.InstanceId == instanceId);
		}
		
		/// <summary>
		/// Each row is spawned from BuildPrimitives, gets its HandlerId back from the row, and is
		/// placed with add false so loading does not write the row again. Renaming the object to
		/// ObjectId lets a later Remove rebuild the same name.
		/// </summary>
		public void LoadLocation(int i) {
			foreach (SerialObject poi in DataBaseManager.GameDataBase.Table<SerialObject>()) {
				var go = AutoSingletonMonoBehaviour<SmartPool>.Instance
					.Spawn("BuildPrimitives/" + GameConveter.GetResourcesPath(poi.ObjectId));
				go.transform.position = poi.ParsedPosition;
				go.transform.rotation = Quaternion.Euler(poi.EulerRotation);
				go.name = poi.ObjectId;
				var buildObject = go.GetComponent<BuildObject>();
				// A row whose piece lacks BuildObject is skipped; the rows after it still load.
				if (buildObject == null) {
					continue;
				}

				var instanceSave = buildObject.InstanceSave;
				if (instanceSave != null) {
					instanceSave.HandlerId = poi.InstanceId;
				}

				buildObject.Place(instanceSave,false);
			}
		}
	
	}

}
