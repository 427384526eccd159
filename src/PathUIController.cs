/*
 * Shows the trip timer text; hiding disables only the Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class PathUIController : MonoBehaviour
{
    [SerializeField]
    Text _timer;

    public void UpdateTimer(string str)
    {
        _timer.text = str;
    }

    public void UpdateTimer(System.TimeSpan span)
    {
        // Drops the fraction of a second, e.g. 01:02:03.4560000 becomes 01:02:03.
        _timer.text = span.ToString().Split('.')[0];
    }

    public void SetActive(bool state)
    {
        _timer.enabled = state;
    }

}
