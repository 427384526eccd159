/*
 * Registers each fire light with PointLightManager while enabled, in edit mode too. Reset fills in
 * the Light from this object or its children.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameFire : MonoBehaviour
{
    public Light _light;

    private void Reset()
    {
        if(!_light)
            _light = GetComponent<Light>();
        if (!_light)
            _light = GetComponentInChildren<Light>();
    }

    private void OnEnable()
    {
        PointLightManager.Instance.Register(this);
    }

    private void OnDisable()
    {
        PointLightManager.Instance.UnRegister(this);
    }

}
