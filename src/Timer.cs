/*
 * Countdown: StartTimer restarts a coroutine that drains the fill image from 1 to 0 over TotalTime
 * seconds and shows the whole seconds left. A clip plays until the countdown ends. Enabling the
 * object resets the display and pauses the audio.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public float TotalTime = 60;

    [SerializeField]
    private Image _fillImage;

    [SerializeField] private Text _timerText;

    [SerializeField]
    private AudioClip _clip;
    [SerializeField]
    private AudioSource _source;
    
    private IEnumerator _activeTimer;

    public void OnEnable()
    {
        _fillImage.fillAmount = 1;
        _timerText.text = TotalTime.ToString();
        
        _source.Pause();
    }

    public void StartTimer()
    {
        // Stopping the earlier run keeps two coroutines from writing to the same UI.
        if (_activeTimer != null)
        {
            StopCoroutine(_activeTimer);
        }

        _activeTimer = TimerCoroutine(TotalTime);
        StartCoroutine(_activeTimer);
        
        _source.clip = _clip;
        _source.Play();
    }

    private IEnumerator TimerCoroutine(float totalTime)
    {
        var time = 0f;
        while (time < totalTime)
        {
            yield return null;
            time += Time.deltaTime;
            _fillImage.fillAmount = (totalTime - time) / totalTime;
            // The cast truncates, e.g. 59.6 s left shows 59.
            _timerText.text = ((int) (totalTime - time)).ToString();
        }
        _source.Pause();
    }
}
