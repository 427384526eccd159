/*
 * Each LateUpdate turns this object to face its target, first adopting the PersonInput singleton's
 * transform when none is set and FollowPlayer is on.
 */
using UnityEngine;

using GALMEZA.Survival.Person;
using GALMEZA.Portable.Singletons;

public enum LookType { Global, Local }

/// <summary>
/// Rotate object face to face to target
/// </summary>
public class LookAt : MonoBehaviour
{
	[SerializeField]
	private Transform _targetTransform;

	public Transform TargetTargetTransform
	{
		get
		{
			return _targetTransform;
		}
		set
		{
			_targetTransform = value;
		}
	}

	public OffsetType _offset;
	public bool FollowPlayer;

	/// <summary>
	/// Look at direction
	/// </summary>
	[SerializeField]
	private Vector3 _lookAxis = Vector3.forward;
	/// <summary>
	/// Up axis.
	/// </summary>
	[SerializeField]
	private Vector3 _upAxis = Vector3.up;
	[SerializeField]
	private Vector3 Plane = Vector3.one;

	public float Speed = 10;

	void LateUpdate()
	{
		if (!TargetTargetTransform)
		{
			if (FollowPlayer && SingletonMonoBehaviour<PersonInput>.HasInstance)
				_targetTransform = SingletonMonoBehaviour<PersonInput>.Instance.transform;
			return;
		}
		UpdateLook();
	}

	public void UpdateLook()
	{
		if (!_targetTransform) return;

		// Plane scales the offset on each axis; (1, 0, 1) drops the height, so the object only
		// turns about the vertical.
		var diff = Vector3.Scale(_targetTransform.position - transform.position, Plane);

		if (_offset == OffsetType.Global)
			transform.rotation = Quaternion.LookRotation(diff, _upAxis);

		// Local takes the up axis rotated by this object's current rotation, where Global uses
		// _upAxis as given in world space.
		if (_offset == OffsetType.Local)
			transform.rotation = Quaternion.LookRotation(diff, transform.rotation * _upAxis);
	}
}
