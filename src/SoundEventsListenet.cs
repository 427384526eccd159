/*
 * Plays a one-shot clip from one AudioSource when the shop activates an offer or the player levels
 * up. It subscribes to both static events while enabled and unsubscribes when disabled.
 */
using GALMEZA.Survival.Person.Level;
using GALMEZA.Survival.Shop;
using UnityEngine;

public class SoundEventsListenet : MonoBehaviour
{
    public AudioSource _source;
    public AudioClip _shopAudioClip;
    public AudioClip _playerLevelUpClip;

    private void Reset()
    {
        // Fills the source from this object's AudioSource when the component is added or reset in
        // the editor.
        _source = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        ShopManager.OnShopActivate += ListenShop;
        PlayerLevelManager.OnLevelUp += LevelUp;
    }
    private void OnDisable()
    {
        ShopManager.OnShopActivate -= ListenShop;
        PlayerLevelManager.OnLevelUp -= LevelUp;
    }

    private void ListenShop() => _source.PlayOneShot(_shopAudioClip);
    /// <summary>
    /// The level value that the event passes is ignored.
    /// </summary>
    private void LevelUp(float i) => _source.PlayOneShot(_playerLevelUpClip);
}
