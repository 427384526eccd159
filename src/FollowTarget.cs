/*
 * Each LateUpdate moves and turns this object toward a target transform without physics, blending
 * each axis by its own factor. UpdatePosition removes the current offset from this object's
 * position, lerps that point toward the target, then adds the offset back in the frame OffsetType
 * picks; UpdateRotation blends Euler angles the same way. With no target and FollowPlayer set, the
 * PersonInput singleton's transform is adopted.
 */
using UnityEngine;

using GALMEZA.Survival.Person;
using GALMEZA.Portable.Singletons;

/// <summary>
/// Moving object by godgiven fingers without physics.
/// </summary>
public class FollowTarget : MonoBehaviour
{
	[SerializeField]
	private Transform _transform;

	public Transform TargetTransform
	{
		get
		{
			return _transform;
		}
		set
		{
			_transform = value;
		}
	}

	[Header("Position")]
	public OffsetType OffsetType;
	public Vector3 Offset;

	[Header("Rotation")]
	public Vector3 RotationOffset;
	public bool FollowPlayer;
	[Space(10)]
	public Vector3 PositionSyncSpeed = Vector3.one / 2;
	public Vector3 RotationSyncSpeed = Vector3.one / 2;

	void LateUpdate()
	{
		if (!TargetTransform)
		{
			if (FollowPlayer && SingletonMonoBehaviour<PersonInput>.HasInstance)
				_transform = SingletonMonoBehaviour<PersonInput>.Instance.transform;
			// Returns even after adopting a target, so following starts on the next frame.
			return;
		}

		// A zero speed vector turns the position step off, and likewise for rotation below.
		if (PositionSyncSpeed.sqrMagnitude > 0)
			UpdatePosition();

		if (RotationSyncSpeed.sqrMagnitude > 0)
			UpdateRotation();
	}

	public void UpdatePosition()
	{
		// CalculatePosition(Vector3.zero) returns just the offset, so this is the point without
		// offset that is being followed.
		var pos = transform.position - CalculatePosition(Vector3.zero);
		if (PositionSyncSpeed == Vector3.one)
			pos = TargetTransform.position;
		else
		{
			// Factors are per-frame lerp weights: x at 0 with target 10 and factor 0.5 becomes 5,
			// then 7.5, then 8.75.
			pos.x = Mathf.Lerp(pos.x, TargetTransform.position.x, PositionSyncSpeed.x);
			pos.y = Mathf.Lerp(pos.y, TargetTransform.position.y, PositionSyncSpeed.y);
			pos.z = Mathf.Lerp(pos.z, TargetTransform.position.z, PositionSyncSpeed.z);
		}
		switch (OffsetType)
		{
			case OffsetType.Global:
				pos += Offset;
				break;
			case OffsetType.Local:
				// Local uses this object's current rotation, so the offset turns as the object
				// turns.
				pos += transform.TransformDirection(Offset);
				break;
			case OffsetType.TargetLocal:
				pos += TargetTransform.TransformDirection(Offset);
				break;
			default:
				throw new System.ArgumentOutOfRangeException();
		}

		transform.position = pos;
	}

	public void UpdateRotation()
	{
		if (RotationSyncSpeed == Vector3.zero) return;
		if (RotationSyncSpeed == Vector3.one)
		{
			transform.rotation = Quaternion.Euler(TargetTransform.rotation.eulerAngles + RotationOffset);
		}
		else
		{
			// LerpAngle takes the shorter way around 360 degrees on each axis.
			var rot = Quaternion.Euler(
				Mathf.LerpAngle(transform.rotation.eulerAngles.x, TargetTransform.rotation.eulerAngles.x + RotationOffset.x, RotationSyncSpeed.x),
				Mathf.LerpAngle(transform.rotation.eulerAngles.y, TargetTransform.rotation.eulerAngles.y + RotationOffset.y, RotationSyncSpeed.y),
				Mathf.LerpAngle(transform.rotation.eulerAngles.z, TargetTransform.rotation.eulerAngles.z + RotationOffset.z, RotationSyncSpeed.z)
				);

			transform.rotation = rot;
		}
	}

	/*
   * Culc vector with ofset
   */
	public Vector3 CalculatePosition(Vector3 current)
	{
		switch (OffsetType)
		{
			case OffsetType.Global:
				current += Offset;
				break;
			case OffsetType.Local:
				current += transform.TransformDirection(Offset);
				break;
			case OffsetType.TargetLocal:
				current += TargetTransform.TransformDirection(Offset);
				break;
			default:
				throw new System.ArgumentOutOfRangeException();
		}
		return current;
	}
}
