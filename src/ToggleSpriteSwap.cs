/*
 * Shows one of two sprites on a target Image, depending on whether the given Toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSpriteSwap : MonoBehaviour
{
    [SerializeField] private Image tergetGraphic;
    [SerializeField] private Sprite on;
    [SerializeField] private Sprite off;

    public void SetSprite(Toggle toggle)
    {
        tergetGraphic.sprite = toggle.isOn ? on : off;
    }
}
