/*
 * Pointer marker with an optional title and icon. Init points the canvas at the global map camera
 * and hides the title. SetTitle and SetIcon hide their component for null or empty input and
 * otherwise show it with the given value.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Boating.GlobalMap;
using UnityEngine;
using UnityEngine.UI;

public class PointerUIController : MonoBehaviour
{
	public Canvas canvas;
	public Image pointerImage;
    public Text title;
	public LookAt lookAt;
	
	/// <summary>
	/// Needs the GlobalMapController singleton to exist, since its camera becomes the canvas's
	/// worldCamera.
	/// </summary>
	public void Init()
    {
		canvas.worldCamera = SingletonMonoBehaviour<GlobalMapController>.Instance.camera;
		SetTitle();
	}

	public void SetTitle(string data = null)
    {
		if(string.IsNullOrEmpty(data))
        {
			title.enabled = false;
			return;
		}
		title.enabled = true;
		title.text = data;
	}

	public void SetIcon(Sprite sprite = null)
	{
		if (sprite == null)
		{
			pointerImage.enabled = false;
			return;
		}
		pointerImage.enabled = true;
		pointerImage.sprite = sprite;
	}
}
