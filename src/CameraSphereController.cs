using UnityEngine;

/// <summary>
/// Controlls camera like on a sphere, with defined radius.
/// </summary>
public class CameraSphereController : MonoBehaviour
{
	public Transform _target;
	public float Radius = 3f;

	void Update()
	{
		// The target's local direction to the camera is used as a world position, so the result is
		// correct only when the target is at the origin without rotation or scale.
		transform.position = _target.InverseTransformPoint(transform.position).normalized * Radius;
	}
}
