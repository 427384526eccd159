/*
 * Declares an empty MapGameEvents singleton component; all of its behaviour comes from
 * SingletonMonoBehaviour.
 */
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Boating.GlobalMap;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.AI;

namespace GALMEZA.Survival.Boating.GlobalMap
{
	public class MapGameEvents : SingletonMonoBehaviour<MapGameEvents>
	{
	}
}
