/*
 * One icon-and-text slot in the quest detail panel. InitializeSlot writes the text and looks up a
 * sprite by name, and Despawn returns the slot's object to the shared SmartPool.
 */
using GALMEZA.SaveSystem.Database;
using UnityEngine;
using UnityEngine.Experimental.PlayerLoop;
using UnityEngine.UI;

public class QuestInfoSlot : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Text _countText;
    private int count;

    private string _spriteName;

    public void InitializeSlot(string reward, string spriteName)
    {
        _spriteName = spriteName;
        // The count text may be left unassigned; the image field is used without a check.
        if (_countText != null)
        {
            _countText.text = reward;
        }

        _image.sprite = GameConveter.ToSprite(spriteName);
    }

    public void SetActive()
    {
        int id = GameConveter.ToId(_spriteName);
    }

    public void Despawn()
    {
        GALMEZA.Portable.Singletons.AutoSingletonMonoBehaviour<GALMEZA.Portable.Pool.SmartPool>.Instance.Despawn(gameObject);
    }
}
