/*
 * Holds the player panel's tab buttons and makes a given tab the active toggle of its button
 * group.
 */
using GALMEZA.Portable.UI;
using UnityEngine.UI;

public class PlayerTabsUIController : UIController
{
	public GameButtonGroup activeGroup;
	public GameButton inventoryTab;
	public GameButton craftTab;

	public void SetButton(GameButton tab)
    {
		activeGroup.SetActiveToggle(tab);
	}
}
