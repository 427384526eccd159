/*
 * Shows the privacy policy panel until the player agrees, storing agreement as a PlayerPrefs key.
 * The close button only becomes usable while the read toggle is on, and closing records agreement,
 * which ProjectManager polls before leaving startup.
 */
using GALMEZA.Portable.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using GALMEZA.Portable.Singletons;
using AssetBundles;
using UnityEngine.UI;
using GALMEZA.Survival.Inventory;
using GALMEZA.Reusable.SceneLoader;

public class PrivacyPolicyUIController : UIController
{
	public const string PRIVACY_POLICY_KEY = "PRIVACY_POLICY";
	public Toggle ReadToggle;
	public Button CloseButton;

	public bool Agreed
	{
		get
		{
			// Only the key's presence counts, not its stored text.
			return PlayerPrefs.HasKey(PRIVACY_POLICY_KEY);
		}
		set
		{
			// Any assignment, even false, stores the key.
			PlayerPrefs.SetString(PRIVACY_POLICY_KEY, "y");
		}
	}

	/// <summary>
	/// Lets the key be cleared from the component's context menu in the Unity editor.
	/// </summary>
	[ContextMenu("DeleteKey")]
	void DeleteKey()
	{
		PlayerPrefs.DeleteKey(PRIVACY_POLICY_KEY);
	}

	void Start()
	{
		ReadToggle.onValueChanged.AddListener(ListenToggle);
		CloseButton.onClick.AddListener(ListenButton);

		SetActive(!Agreed);

		// Runs after SetActive, resetting the toggle off and the button disabled.
		Initialize();
	}

	public override void Initialize()
	{
		base.Initialize();

		CloseButton.interactable = false;
		ReadToggle.isOn = false;
	}

	void ListenButton()
	{
		SetActive(false);
		Agreed = true;
	}

	void ListenToggle(bool state)
	{
		CloseButton.interactable = state;
	}
}
