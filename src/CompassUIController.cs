/*
 * Moves a compass strip sideways to follow the player's heading. On each player-update event it
 * reads the target root's y angle and adds the offset's y. It folds angles above 180 into the
 * negative range. It then sets the local x to the negated angle times multiplier, keeping the y
 * and z captured in Start.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Person;
using UnityEngine;

public class CompassUIController : MonoBehaviour {
    private Transform targetTransform;
    private RectTransform rectTransform;

    private Vector3 defaultPosition;

    [SerializeField]
    private Vector3 offset;
    [SerializeField]
    private float multiplier = 1.6f;
    private void Start() {
        rectTransform = GetComponent<RectTransform>();
        defaultPosition = rectTransform.localPosition;
    }

    private void OnEnable() {
        PlayerStats.OnPlayerUpdate += PlayerUpdate;
    }

    private void OnDisable() {
        PlayerStats.OnPlayerUpdate -= PlayerUpdate;
    }

    private void PlayerUpdate() {
        // The first update only caches the target and leaves the strip where it is.
        if (targetTransform == null) {
            targetTransform = SingletonMonoBehaviour<PersonInput>.Instance._controller._targetManager._targetRoot;
            return;
        }

        float rotationAngle = SingletonMonoBehaviour<PersonInput>.Instance._controller._targetManager._targetRoot.eulerAngles.y;
        rotationAngle += offset.y;
        // For example 270 becomes -90, giving x = 90 × 1.6 = 144.
        if (rotationAngle > 180) {
            rotationAngle = rotationAngle - 360;
        }

        defaultPosition.x = -rotationAngle * multiplier;
        rectTransform.localPosition = defaultPosition;
    }
}
