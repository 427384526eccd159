using UnityEngine;

public class ShopSaleManager : MonoBehaviour
{
    public static int CurrentSale = 30;

    public ShopSaleUIController _uiController;

    void Awake()
    {
        // Requires _uiController to be assigned in the Inspector, or this throws.
        _uiController.IndicateSale(CurrentSale);
    }
}
