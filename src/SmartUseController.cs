/*
 * Reads a two-axis use stick each frame and treats any off-centre position as an active press.
 * When a press starts, a closest interactable that is an InteractableStateMachine with active
 * options opens a menu in SmartUseUIController. Anything else is used directly through
 * ScreenUseController. While held, the stick highlights the nearest option; on release, the option
 * at the last stick position is clicked and the menu is cleared. OnUseInput reports each change of
 * state.
 */
using CnControls;
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Interact;

using System;
using UnityEngine;

public class SmartUseController : SingletonMonoBehaviour<SmartUseController>
{

	[SerializeField] private SmartUseUIController _uiController;

	private const string UseXAxis = "Use X Axis";
	private const string UseYAxis = "Use Y Axis";

	private Vector3 _position;
	private Vector3 _lastPosition;
	private Vector3 _pressPosition;

	public bool _isActive = false;

	[SerializeField] private float minimumDelta = 0.15f;
	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor; it fills in the UI
	/// controller from the scene if unassigned.
	/// </summary>
	private void Reset()
    {
		if (!_uiController)
			_uiController = FindObjectOfType<SmartUseUIController>();
	}


	public void Start()
	{
		_uiController.SetActive(IsActive);
	}
	private void CheckIsActive()
	{
		_position.x = CnInputManager.GetAxis(UseXAxis);
		_position.y = CnInputManager.GetAxis(UseYAxis);
		if (_position != Vector3.zero)
        {
			// Records the first non-zero position of a press; it is reset to zero on release.
			if (_pressPosition == Vector3.zero)
			{
				_pressPosition = _position;
			}
			// Keeps the last non-zero position, since on release the axes read zero and this value
			// chooses which option gets clicked.
			_lastPosition = _position;
		}
		IsActive = _position != Vector3.zero;
	}

	public bool IsActive
	{
		get => _isActive;
		set
		{
			// Only real changes pass, so ProcessStateChange runs once per press and once per
			// release, before OnUseInput is raised.
			if (_isActive != value)
			{
				_isActive = value;
				ProcessStateChange(value);
				OnUseInput?.Invoke(_isActive);
			}
		}
	}


	public static event Action<bool> OnUseInput;
	void Update()
	{
		CheckIsActive();
		if (IsActive)
		{
			float positionMagnitude = (_pressPosition - _lastPosition).magnitude;
			_uiController.SetActiveButton(_position);
		}
		else
		{
			// Runs every frame while idle, keeping the menu hidden and empty.
			_uiController.SetActive(false);
			_uiController.Clear();
		}
	}

	private void ProcessStateChange(bool value)
	{
		if (value)
		{
			var interractable = InteractionTrigger.Instance.Closest as InteractableStateMachine;
			if (interractable)
			{
				InteractableBase[] options = interractable.GetAllActive();
				Debug.Log("ProcessStateChange " + options.Length);
				if (options.Length > 0)
				{
					_uiController.SetActive(true);
					_uiController.Initialize(options);
					return;
				}
			}

			// Also reached when the closest interactable has no active options.
			SingletonMono<ScreenUseController>.Instance.Use(InteractionTrigger.Instance.Closest);
		}
		else
		{
			// Clicks before clearing, because ClickActiveButton returns early once the buttons are
			// gone; after a direct use no menu buttons exist, so this click does nothing.
			_uiController.ClickActiveButton(_lastPosition);
			_uiController.SetActive(false);
			_uiController.Clear();
			_pressPosition = Vector3.zero;
		}
	}
}
