// Stand-in for Time of Day's TOD_Sky: a sky component that keeps the quality and fog settings set on it.
using System;
using UnityEngine;

public enum TOD_FogType
{
    Atmosphere,
    Height
}

public enum TOD_CloudQualityType
{
    Low,
    Medium,
    High
}

public enum TOD_MeshQualityType
{
    Low,
    Medium,
    High
}

[Serializable]
public class TOD_FogParameters
{
    public TOD_FogType Mode = TOD_FogType.Atmosphere;
}

public class TOD_Sky : MonoBehaviour
{
    public static TOD_Sky Instance { get; private set; }

    public TOD_FogParameters Fog = new TOD_FogParameters();
    public TOD_CloudQualityType CloudQuality = TOD_CloudQualityType.High;
    public TOD_MeshQualityType MeshQuality = TOD_MeshQualityType.High;

    private void OnEnable()
    {
        Instance = this;
    }

    private void OnDisable()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
