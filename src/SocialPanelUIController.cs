/*
 * While enabled, fires the tip animator's Play trigger whenever GoogleServicesManager reports a
 * connection, whatever state value it passes.
 */
using GALMEZA.Services.PlayServices;
using UnityEngine;

public class SocialPanelUIController : MonoBehaviour
{
    public Animator _tipAnimator;

    private void OnEnable()
    {
        GoogleServicesManager.OnConnect += Play;
    }

    private void OnDisable()
    {
        GoogleServicesManager.OnConnect -= Play;
    }

    public void Play(bool state)
    {
        _tipAnimator.SetTrigger("Play");
    }
}
