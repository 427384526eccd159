/*
 * Component whose Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;

public class InventoryQuickSlotsUIController : MonoBehaviour
{
    void Start()
    {
    }

    private void Update()
    {
    }
}
