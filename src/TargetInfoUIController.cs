/*
 * Singleton panel showing a target's name and a fill bar, hidden three seconds after the last
 * update. SetInto and BarChanges fill the panel, show it and restart the hide coroutine. OnEnable
 * starts with the panel hidden.
 */
using System.Collections;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.UI;

public class TargetInfoUIController : SingletonMonoBehaviour<TargetInfoUIController>{
	[SerializeField] private GameObject _panel;

	[SerializeField] private Text _targetName;
	[SerializeField] private Image _fillBar;

	private IEnumerator _disable;
	
    private void OnEnable()
    {
		SetActive(false);
    }

    public void SetInto(float fill, string name)
    {
        // Returns while inactive in the hierarchy, so the gameObject.SetActive(true) below never
        // changes anything and StartCoroutine always runs on an active object.
        if (!gameObject.activeInHierarchy)
            return;

       	gameObject.SetActive(true);
		SetActive(true);
		
		_fillBar.fillAmount = fill;
		_targetName.text = name;
		
		// Stopping the previous timer restarts the three-second window: updates at t = 0 and t = 2
		// hide the panel at t = 5.
		if(_disable != null)
			StopCoroutine(_disable);

		_disable = Disable();
		StartCoroutine(_disable);
	}

	public void BarChanges(float fill, float hpFill, string name)
	{
        // Unlike SetInto, this activates the object first, and the bar shows hpFill.
        gameObject.SetActive(true);
        SetActive(true);

		_fillBar.fillAmount = hpFill;
		
		_targetName.text = name;

		// A coroutine can only start on an active object; with an inactive parent this stays false
		// and no hide timer starts.
		if (gameObject.activeInHierarchy)
		{
			if(_disable != null)
				StopCoroutine(_disable);

            _disable = Disable();
			StartCoroutine(_disable);
		}
	}


	private IEnumerator Disable()
    {
        yield return new WaitForSeconds(3);
        SetActive(false);
	}
    /// <summary>
    /// Toggles only the panel; the component's own GameObject stays active so coroutines can keep
    /// running.
    /// </summary>
    private void SetActive(bool state)
    {
        _panel.SetActive(state);
	}
}
