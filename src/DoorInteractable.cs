/*
 * A MonoBehaviour whose Start and Update have empty bodies.
 */
using UnityEngine;

public class DoorInteractable : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
