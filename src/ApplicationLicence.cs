/*
 * Quits the app at startup unless it was installed by one of the listed store installers and runs
 * under one of the listed bundle identifiers; either check failing is enough.
 */
using UnityEngine;
using System;
using System.Linq;

public class ApplicationLicence: MonoBehaviour
{
	string[] AvalibleInstallers = new string[]{"com.android.vending", "de.androidpit.app"};
	string[] AvalibleBundles = new string[]{"com.examplestudio.survival_island_evolve_clans", "com.samplegames.survival.clans"};

	void Start()
	{
		var instalModal = Application.installMode;
		if(!AvalibleInstallers.Contains(Application.installerName))
			Application.Quit();

		if(!AvalibleBundles.Contains(Application.identifier))
			Application.Quit();
	}
}
