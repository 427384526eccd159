/*
 * Exposes three camera references on a singleton component; Start does nothing.
 */
using UnityEngine;
using GALMEZA.Patterns;

public class CameraSetup : SingletonMono<CameraSetup>
{
    public Camera TPCamera;
    public Camera FPCamera;
    public Camera NPCamera;

    void Start()
    {

    }
}
