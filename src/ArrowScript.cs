using System;
using GALMEZA.Portable.Pool;
using UnityEngine;

/// <summary>
/// A flying projectile: an arrow or bolt launched at an already chosen target, or a fishing cork
/// thrown in an arc until it lands on one of the given layers. speed is in units per second and
/// gravity in units per second squared.
/// </summary>
public class ArrowScript : FishingCork
{
    [SerializeField] private float _lifeTime = 10f;

    private Vector3 _velocity;
    private Transform _target;
    private Vector3 _targetPoint;
    private int _layerMask;
    private Action<Transform> _onHit;
    private bool _isFlying;
    private float _flyTime;

    public void Initialize(float speed, float gravity)
    {
        this.speed = speed;
        this.gravity = gravity;
    }

    /// <summary>
    /// Flies straight to targetPoint, local to target, sticks there and reports the target. With
    /// no target it falls away along its forward axis and reports null. The arrow is returned to
    /// the pool after its life time either way.
    /// </summary>
    public void LaunchTo(Component target, Vector3 targetPoint, Action<Transform> onHit)
    {
        _target = target ? target.transform : null;
        _targetPoint = targetPoint;
        _layerMask = 0;
        Launch(transform.forward, onHit);
        SmartPool.Instance.Despawn(gameObject, _lifeTime);
    }

    /// <summary>
    /// Throws in an arc; catchHandler gets the transform it lands on, or null when nothing on
    /// the layers is hit within the life time.
    /// </summary>
    public void StartThrow(Vector3 direction, int layer, Action<Transform> catchHandler)
    {
        _target = null;
        _layerMask = layer;
        Launch(direction, catchHandler);
    }

    /// <summary>
    /// Stretches the line between the two points.
    /// </summary>
    public void LineSetActive(Vector3 from, Vector3 to)
    {
        _line.enabled = true;
        _line.positionCount = 2;
        _line.SetPositions(new[] { from, to });
    }

    private void Launch(Vector3 direction, Action<Transform> onHit)
    {
        _onHit = onHit;
        _velocity = direction.normalized * speed;
        _flyTime = 0f;
        _isFlying = true;
        Debug.Log("[ArrowScript] Launch " + name);
    }

    private void Update()
    {
        if (!_isFlying)
        {
            return;
        }

        _flyTime += Time.deltaTime;

        if (_target)
        {
            FlyToTarget();
            return;
        }

        _velocity -= Vector3.up * gravity * Time.deltaTime;
        var step = _velocity * Time.deltaTime;

        RaycastHit hit;
        if (_layerMask != 0 && Physics.Raycast(new Ray(transform.position, step), out hit, step.magnitude, _layerMask))
        {
            transform.position = hit.point;
            Land(hit.transform);
            return;
        }

        transform.position += step;

        if (_flyTime > _lifeTime)
        {
            Land(null);
        }
    }

    private void FlyToTarget()
    {
        var point = _target.TransformPoint(_targetPoint);
        var offset = point - transform.position;
        var step = speed * Time.deltaTime;

        if (offset.magnitude <= step)
        {
            transform.position = point;
            transform.SetParent(_target);
            Land(_target);
            return;
        }

        transform.rotation = Quaternion.LookRotation(offset, Vector3.up);
        transform.position += offset.normalized * step;
    }

    private void Land(Transform landedOn)
    {
        _isFlying = false;
        var onHit = _onHit;
        _onHit = null;
        onHit?.Invoke(landedOn);
    }
}
