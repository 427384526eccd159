using UnityEngine;
using GALMEZA.Reusable;

using CnControls;

/// <summary>
/// Simple first person camera controller hooked up to CnInputManager.
/// </summary>
public class CameraLookController : MonoBehaviour
{
	public string InputXAxis = "Horizontal";
	public string InputYAxis = "Vertical";
	/// <summary>
	/// Pitch, read as -180..180, is held within this limit, so the view never passes straight up or down.
	/// </summary>
	public RangedFloat _angleYLimit = new RangedFloat(-60f, 60f);
	public float Sensitivity = 3f;

	void Update()
	{
		var targetEulerAngles =
			Vector3.up * CnInputManager.GetAxis(InputXAxis) +
			Vector3.right * -CnInputManager.GetAxis(InputYAxis);

		// Scales the input by frame time, so the turn rate is Sensitivity degrees per second per
		// unit of input.
		targetEulerAngles *= Time.deltaTime * Sensitivity;

		// Adds the delta to the current Euler angles, then clamps the pitch.
		var eulerAngles = targetEulerAngles + transform.rotation.eulerAngles;
		eulerAngles.x = Mathf.Clamp(eulerAngles.x > 180f ? eulerAngles.x - 360f : eulerAngles.x, _angleYLimit.MinValue, _angleYLimit.MaxValue);
		transform.rotation = Quaternion.Euler(eulerAngles);
	}
}
