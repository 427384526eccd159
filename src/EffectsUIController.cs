/*
 * Mirrors the continuous effects reported by the GameEffectsManager singleton as slots in a
 * spawner module. An added effect that also implements IEffectDescription gets a slot with its
 * localized name, description and icon, and a removed effect has its slot found and despawned.
 * Handlers are attached in Awake and detached in OnDestroy, but only if the manager still exists
 * then.
 */
using GALMEZA.Localization;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Reusable.Scriptable.Powerups;
using System;
using UnityEngine;

public class EffectsUIController : UIController
{
    [SerializeField] private SpawnerUIModule _spawner;

    private void Awake()
    {
        AutoSingletonMonoBehaviour<GameEffectsManager>.Instance.OnAddEffect += Spawn;
        AutoSingletonMonoBehaviour<GameEffectsManager>.Instance.OnRemoveEffect += Despawn;
    }

    private void OnDestroy()
    {
        if (AutoSingletonMonoBehaviour<GameEffectsManager>.Instance)
        {
            AutoSingletonMonoBehaviour<GameEffectsManager>.Instance.OnAddEffect -= Spawn;
            AutoSingletonMonoBehaviour<GameEffectsManager>.Instance.OnRemoveEffect -= Despawn;
        }
    }

    private void Despawn(SimpleContiniousEffect effect)
    {
        // The slot is found through the effect that Spawn stored as the slot's callback data.
        var slot = _spawner.GetSlot(x => x.OnClickData as SimpleContiniousEffect == effect);
        _spawner.Despawn(slot);
    }

    private void Spawn(SimpleContiniousEffect effect)
    {
        IEffectDescription description = effect as IEffectDescription;
        // Effects that don't implement IEffectDescription get no slot at all.
        if (description != null)
        {
            var slot = _spawner.Spawn();
            slot.Clear();
            slot.SetText(LocalizationManager.GetValueWithinCategory("Effect.", description.Name));
            slot.GetModule<DescriptionUIModule>().SetDescription(LocalizationManager.GetValueWithinCategory("Effect.", description.Description));
            // Storing the effect as the slot's data is what lets UpdateSlot and Despawn identify
            // it later.
            slot.SetCallback(UpdateSlot, effect);
            slot.SetIcon(description.Icon);
            slot.SetIconColor(Color.white);
        }
    }

    private void UpdateSlot(SimpleUISlot slot, System.Object data)
    {
        var effect = data as SimpleContiniousEffect;
        var effectDescription = data as IEffectDescription;
        // Only the description text is refreshed, localized with the same "Effect." prefix that
        // Spawn uses.
        if (effect)
        {
            slot.GetModule<DescriptionUIModule>().SetDescription(LocalizationManager.GetValueWithinCategory("Effect.", effectDescription.Description));
        }
    }
}
