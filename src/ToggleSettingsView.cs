/*
 * A write-only IsOn property that sets the attached Toggle and then updates the sibling
 * ToggleSpriteSwap, so the shown sprite matches the new state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
[RequireComponent(typeof(ToggleSpriteSwap))]
public class ToggleSettingsView : MonoBehaviour
{
    private Toggle toggleComponent;
    private ToggleSpriteSwap toggleSpriteSwap;

    public bool IsOn
    {
        // Both components are fetched on first use and cached in their fields.
        set
        {
            // Defensive coding
            if (!toggleComponent) toggleComponent = GetComponent<Toggle>();
            if (!toggleSpriteSwap) toggleSpriteSwap = GetComponent<ToggleSpriteSwap>();

            toggleComponent.isOn = value;
            toggleSpriteSwap.SetSprite(toggleComponent);
        }
    }

}
