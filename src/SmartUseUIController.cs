/*
 * Builds and drives the option menu for SmartUseController. Initialize spawns, from SmartPool, one
 * background button and one text label per interactable. Each button's callback uses its
 * interactable through ScreenUseController. SetActiveButton and ClickActiveButton turn stick input
 * into a point through _backgroundsRoot and pick the closest spawned button. Clear returns every
 * spawned button and label to the pool.
 */
using GALMEZA.Patterns;
using GALMEZA.Portable;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.Interact;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SmartUseUIController : UIController
{
	[SerializeField] private Transform _backgroundsRoot;
	[SerializeField] private SimpleUISlot _backgroundPrefab;
	
	[SerializeField] private Transform _optionsRoot;
	[SerializeField] private Text _optionPrefab;

	private List<SimpleUISlot> _spawnedButtons = new List<SimpleUISlot>();
	private List<Text> _spawnedTexts = new List<Text>();

	// Vector3 must be in seletable space.
	public void SetActiveButton(Vector3 input)
    {
		// The release path calls into this class even when no menu was built, so an empty list
		// returns here.
		if (_spawnedButtons.Count == 0)
			return;

		// Converts the stick vector from _backgroundsRoot's local space to world space before it
		// is passed to Closest with the buttons.
		input = _backgroundsRoot.TransformPoint(input);
		var activeButtn = input.Closest(_spawnedButtons.ToArray());
		// Every other button is deselected, so only the chosen one stays highlighted.
		foreach (var btn in _spawnedButtons)
			if(activeButtn != btn)
				btn._button.OnDeselect(null);

		activeButtn._button.OnSelect(null);
	}						  

	// Vector3 must be in seletable space.
	public void ClickActiveButton(Vector3 input)
    {
        if (_spawnedButtons.Count == 0)
            return;

        // Same conversion as SetActiveButton, so the button that is clicked is the one that was
        // highlighted for the same input.
        input = _backgroundsRoot.TransformPoint(input);
		var closest = input.Closest(_spawnedButtons.ToArray());
		closest.Click();
	}

    public void Initialize(params InteractableBase[] options)
    {
		// Clearing first keeps a repeated Initialize from stacking buttons from the previous
		// options.
		Clear();
        foreach (var interactable in options)
        {
			var btn = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(_backgroundPrefab);
			btn.transform.SetParent(_backgroundsRoot);
			// SetParent keeps world scale by default, which can change a pooled object's local
			// scale, so it is reset to one.
			btn.transform.localScale = Vector3.one;
			// The interactable is handed to SetCallback and comes back as o, so each button uses
			// its own option.
			btn.SetCallback(delegate(SimpleUISlot s, object o) { SingletonMono<ScreenUseController>.Instance.Use(o as InteractableBase); }, interactable);
			_spawnedButtons.Add(btn);
			var text = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(_optionPrefab);
			text.transform.SetParent(_optionsRoot);
			text.transform.localScale = Vector3.one;
			text.text = interactable.MenuName;
			_spawnedTexts.Add(text);
		}
	}

	/// <summary>
	/// ContextMenu lets Clear be run from the component's inspector menu.
	/// </summary>
	[ContextMenu("Clear")]
    public void Clear()
    {
		foreach (var btn in _spawnedButtons)
			AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(btn.gameObject);
		_spawnedButtons.Clear();
		foreach (var text in _spawnedTexts)
			AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(text.gameObject);
		_spawnedTexts.Clear();
	}
}
