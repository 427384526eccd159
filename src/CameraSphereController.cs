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
		// The camera is kept on a sphere of the given radius around the target's world position.
		transform.position = _target.position + (transform.position - _target.position).normalized * Radius;
	}
}
