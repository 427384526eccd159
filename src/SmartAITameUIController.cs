/*
 * Shows health and hunger as image fill bars on a canvas: Init sets the canvas camera and both
 * bars, then SetHunger and SetHealth update one bar each.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmartAITameUIController : MonoBehaviour
{
    [SerializeField]
    private Canvas _canvas;

    [SerializeField]
    private Image _healthImage, _hungerImage;

    /// <summary>
    /// Values are fill fractions that Unity clamps to 0 to 1, so 0.5 shows a half-filled bar.
    /// </summary>
    public void Init(Camera camera, float Health, float Hunger)
    {
        _canvas.worldCamera = camera;
        _hungerImage.fillAmount = Hunger;
        _healthImage.fillAmount = Health;
    }
    public void SetHunger(float Hunger)
    {
        _hungerImage.fillAmount = Hunger;
    }
    public void SetHealth(float Health)
    {
        _healthImage.fillAmount = Health;
    }
}
