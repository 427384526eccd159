/*
 * A singleton that owns the full-screen FadeImage and DamageImage. While enabled it listens to
 * PlayerStats.OnGotDamage and runs a two-unit ColorFade of DamageImage from _color1 toward
 * _color2, with DamageCallback passed as the callback.
 */
using System.Collections;
using System.Collections.Generic;
using GALMEZA.Patterns;
using GALMEZA.Reusable;
using GALMEZA.Survival.Person;
using UnityEngine;
using UnityEngine.UI;
using static GALMEZA.Patterns.Base;

public class OverlayManager : SingletonMono<OverlayManager>
{
    public Image FadeImage;
    public Image DamageImage;

    private IEnumerator _damageIndicate;

    public Color _color1;
    public Color _color2;

    private void OnEnable()
    {
        PlayerStats.OnGotDamage += ListenDamage;
    }

    private void OnDisable()
    {
        PlayerStats.OnGotDamage -= ListenDamage;
        // Clearing the flag lets the next damage after re-enabling start a new fade.
        _damageIndicate = null;
    }

    private void ListenDamage(RangedFloatValue rangedFloatValue)
    {
        // A non-null _damageIndicate acts as a busy flag, so damage during a running fade is
        // ignored.
        if (_damageIndicate != null)
        {
            return;
        }
        DamageImage.enabled = true;
        DamageImage.color = _color1;
        _damageIndicate = ColorFade(DamageImage, _color2, 2, DamageCallback);
        StartCoroutine(_damageIndicate);
    }

    public void DamageCallback()
    {
        // Clears the busy flag and hides the image, so the next damage starts a new fade.
        _damageIndicate = null;
        DamageImage.enabled = false;
    }
}
