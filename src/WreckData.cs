/*
 * Plain serializable record grouping a GameObject, a Material, chance and count values, and
 * rotation, scale and position vectors.
 */
using UnityEngine;


[System.Serializable]
public class WreckData
{
    public Vector3 rotation;
	public float chance;
	public float count;
    public GameObject obj;
    
    public Vector3 scale = Vector3.one;
    public Vector3 additivePosition = Vector3.zero;
    public Vector3 randomRotation = Vector3.up * 360f;

	public Material mat;
}
