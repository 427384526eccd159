/*
 * Each run of the Flicker coroutine turns the assigned object by a random z angle and shows it for
 * about 0.05 seconds.
 */
using UnityEngine;

public class ShootingWeapon : MonoBehaviour
{
    public GameObject go;

    /// <summary>
    /// This single wait is reused by every Flicker run.
    /// </summary>
    WaitForSeconds wait = new WaitForSeconds(0.05f);
    
    #region BackEnd

    #endregion

    #region Methods

    #endregion

    #region CallBacks

    public System.Collections.IEnumerator Flicker()
    {
        // Adds 0 to 180 degrees to the current z angle, so the turns build up across calls.
        go.transform.rotation = Quaternion.Euler(go.transform.rotation.eulerAngles + Vector3.forward * Random.value * 180);
        go.SetActive(true);
        
        yield return wait;
        
        go.SetActive(false);
    }

    #endregion
}
