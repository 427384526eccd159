/*
 * Shows the signed-in Google Play player's icon while connected. Each frame it clears the sprite
 * on disconnect and builds it from the player's icon texture after connecting. The panel is
 * visible only while a sprite is set.
 */
using UnityEngine;
using UnityEngine.UI;


public class GPConnectionIndicator : MonoBehaviour
{
    public Image icon;
    public GameObject iconPanel;
    int i = 0;
    private void Update()
    {
        if (!icon)
            return;
        if (!iconPanel)
            return;

        if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
            icon.sprite = null;
        // The null-sprite check makes the conversion run only once per connection.
        if( GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED && icon.sprite == null )
            if (SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player.icon)
                icon.sprite = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player.icon.ToSprite();

        iconPanel.SetActive(icon.sprite != null);
    }
}
