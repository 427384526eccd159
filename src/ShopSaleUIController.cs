using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopSaleUIController : MonoBehaviour
{
    public bool IsActive { get { return (_saleTime - TimeManager.CurrentDateTime).TotalSeconds > 0; } }

    private DateTime _firstLaunch;
    private DateTime _saleTime;

    [SerializeField]
    private Text _timerText;
    [SerializeField]
    private Text _percentsText;

    private TimeSpan ts;

    public void IndicateSale(int percents)
    {
        _percentsText.text = string.Format("-{0}%", percents);
    }

    void Start()
    {
        _firstLaunch = TimeManager.GetFirstLaunchTime();
        // The sale window lasts 24 hours from first launch, so a first launch at 10:00 ends the
        // sale at 10:00 the next day.
        _saleTime = _firstLaunch.AddHours(24);
    }

    void Update()
    {
        ts = _saleTime - TimeManager.CurrentDateTime;
        if (ts.TotalSeconds <= 0)
        {
            // Disabling the object stops further Update calls, so the sale ends once and stays
            // hidden.
            gameObject.SetActive(false);
            Debug.Log("SALE ENDED " + ts);
            return;
        }
        // Shows remaining time as hh:mm:ss, so 5h 3m 9s becomes 05:03:09; any days part is not
        // shown.
        _timerText.text = String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);        
    }
}
