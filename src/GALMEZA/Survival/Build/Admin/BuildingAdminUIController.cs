/*
 * A placement panel that sends Cancel and Accept to the BuildController singleton and shows the
 * current construction name in an optional text label.
 */
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.Inventory;

using GALMEZA.Localization;
using GALMEZA.Survival.Build;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Craft;
using GALMEZA.Survival.UI;
using GALMEZA.Survival.Tips;
using GALMEZA.Portable.UI.Modules;

namespace GALMEZA.Survival.Build.Admin
{
   public class BuildingAdminUIController : GALMEZA.Portable.UI.UIController {

       public Text currentObjectID;
       public int _currentOjbectId = 0;
       public string _currentConstructionName = string.Empty;

       /// <summary>
       /// The name is always stored, but the label is written only when one is assigned.
       /// </summary>
       public string CurrentConstructionName {
		   get{return _currentConstructionName;}
		   set{ 
			   _currentConstructionName = value;
			   
			   if(currentObjectID)
			   currentObjectID.text = _currentConstructionName;
		   } 
	   }



       public void Cansel()
       {
          GALMEZA.Patterns.SingletonMono<BuildController>.Instance.Cancel();
       }

       public void Accept(){
            // Accept gives the controller back its own current PlacingData.
            GALMEZA.Patterns.SingletonMono<BuildController>.Instance.AcceptPlaceItem( GALMEZA.Patterns.SingletonMono<BuildController>.Instance.PlacingData);
       }
   }
}
