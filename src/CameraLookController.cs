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
	/// This limit is never applied, so pitch is not clamped.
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

		// Adds the delta to the current Euler angles. Roll can build up because nothing resets z.
		transform.rotation = Quaternion.Euler(targetEulerAngles + transform.rotation.eulerAngles);
	}
}
